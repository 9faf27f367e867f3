/*
 * Runs the intro menu. On entry it switches the game state, resolves the main panel's buttons and
 * team text once, opens the panel, and starts music if it is enabled and not already playing.
 * Button names from Settings map to handlers in ReturnMenuEventMethod. Play goes to level
 * selection and logout goes to login. Options goes to the options state unless an animation is
 * running. Exit opens a confirm panel, and answering yes leaves the game only when it runs
 * standalone. The play and exit buttons are registered in the base button list so they can be
 * locked together when leaving.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;
using Zenject;
using System;

namespace RalroLix.Sphinx
{
    public class SceneStateIntro : SceneStateAny
    {
        private Button playButton;
        private Button logoutButton;
        private Button exitButton;
        private TextMeshProUGUI teamNameTxt;
        private TextMeshProUGUI versionTxt;
        private Settings settings;
        private PlayerGUI playerGUI;
        private AudioManager audioManager;
        private GameManager gameManager;
        private LoginManager loginManager;


        [Inject]
        public SceneStateIntro(
            Settings settings,
            PlayerGUI playerGUI,
            AudioManager audioManager,
            GameManager gameManager,
            LoginManager loginManager
            )
        {
            this.settings = settings;
            this.playerGUI = playerGUI;
            this.audioManager = audioManager;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
        }

        #region Settings

        /// <summary>
        /// Each string names a panel or item; the button names are also the descriptions matched in
        /// ReturnMenuEventMethod.
        /// </summary>
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public string mainPanel;
            public string titleText;
            public string teamNameTxt;
            public string playButton;
            public string logoutButton;
            public string exitButton;
            public string optionsButton;
            public string versionTxt;
            public string testPanel;
            public string helpPanel;
            public string helpButton;
            public string closeHelpButton;
            public string confirmExitGamePanel;
            public string yesButton;
            public string noButton;
        }

        #endregion

        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.intro);
            // Must come before ShowIntroPanel, which uses the resolved buttons and text.
            InitMainPanelItems();
            ShowIntroPanel();
            CheckMusic();
        }

        private void ShowIntroPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, true, true);
            // Only play and exit go into the base list, so ActivateButtons affects these two and
            // never the logout button.
            SetButtonList(new System.Collections.Generic.List<Button> { playButton, exitButton } );
            ActivateButton(exitButton, true);
            ActivateButton(playButton, true);
            // Logout is shown only when the login manager is in use.
            logoutButton.gameObject.SetActive(gameSettings.gameManagerSettings.useLoginManager);
            UpdateSelectedTeam();
        }

        public void UpdateSelectedTeam()
        {
            // With the login manager on, the active user's name is shown; otherwise the configured
            // default name is used.
            teamNameTxt.text = gameSettings.gameManagerSettings.useLoginManager? loginManager.ReturnActiveUserName() : gameSettings.gameManagerSettings.defaultUserName;
            // Forces the canvases to rebuild now rather than later in the frame, so the new name
            // is laid out at once.
            Canvas.ForceUpdateCanvases();
        }

        private void CheckMusic()
        {
            // Playback starts only when music is switched on and the source is idle, so
            // re-entering the intro doesn't restart a track that is already playing.
            if (helpersSettings.soundSettings.musicOn
                    && !audioManager.musicSource.isPlaying
                    )
            {
                audioManager.musicSource.Play();
            }       
        }

        #region MenuEvents

        public void LogoutButtonClicked()
        {
            ChangeSceneState(SceneStates.login);
        }

        public void PlayButtonClicked()
        {
            // Disabling play and exit first stops a second click while the state change runs.
            ActivateButtons(false);
            ChangeSceneState(SceneStates.levelSelection);

        }

        public void OptionsButtonClicked()
        {
            // Refused while an animation runs: the click is only logged and the state stays the
            // same.
            if (gameManager.isAnimating)
            {
                Debug.Log("Wait for the animation to complete to open the Settings panel");
                return;
            }

            ChangeSceneState(SceneStates.options);
        }

        private void HelpButtonClicked()
        {
            menuManager.ActivatePanel(settings.helpPanel, false, true);
        }

        private void CloseHelpButtonClicked()
        {
            menuManager.ClosePanel(settings.helpPanel);
            // Marks the main panel as the active one again after the help panel closes.
            menuManager.SetActivePanel(settings.mainPanel);
        }

        public void ExitButtonClicked()
        {
            menuManager.ActivatePanel(settings.confirmExitGamePanel, false, true);
        }

        public void YesButtonClicked()
        {
            menuManager.ClosePanel(settings.confirmExitGamePanel);
            // Locks play and exit before exiting.
            ActivateButtons(false);
            ExitToClientScene();
        }

        public void NoButtonClicked()
        {
            menuManager.ClosePanel(settings.confirmExitGamePanel);
            menuManager.SetActivePanel(settings.mainPanel);
        }

        public void ExitToClientScene()
        {
            // Only a standalone run exits; otherwise this method does nothing.
            if (gameSettings.gameManagerSettings.runAlone)
            {
                menuManager.ExitGame();
            }
        }

        #endregion


        private void InitMainPanelItems()
        {
            // Looked up only while null, so the search runs on the first entry and later entries
            // reuse the cached reference.
            if (playButton == null)
            {
                playButton = menuManager.ReturnMenuPanelItemComponent<Button>(playButton, settings.mainPanel, settings.playButton);
            }

            if (exitButton == null)
            {
                exitButton = menuManager.ReturnMenuPanelItemComponent<Button>(exitButton, settings.mainPanel, settings.exitButton);
            }

            if (logoutButton == null)
            {
                logoutButton = menuManager.ReturnMenuPanelItemComponent<Button>(logoutButton, settings.mainPanel, settings.logoutButton);
            }

            if (teamNameTxt == null)
            {
                teamNameTxt = menuManager.ReturnMenuPanelItemComponent<TextMeshProUGUI>(teamNameTxt, settings.mainPanel, settings.teamNameTxt);
            }

        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
            // The main panel stays active when the session is a new game and is deactivated
            // otherwise.
            if (!gameManager.gameSession.newGame)
            {
                menuManager.DeActivatePanel(settings.mainPanel);
            }

            // The test panel is deactivated only when the test UI is enabled.
            if (gameSettings.gameManagerSettings.enableTestUI)
            {
                menuManager.DeActivatePanel(settings.testPanel);
            }
        }

        protected override SceneStateAny.MenuEvent ReturnMenuEventMethod(string description)
        {
            if (settings.debugOn)
            {
                Debug.Log(description + " menu event");
            }

            MenuEvent eventMethod = null;

            // Checked in this order, and the first setting equal to the description wins; no match
            // returns null, so the base dispatch ignores the click.
            if (description == settings.playButton)
            {
                eventMethod = PlayButtonClicked;
            }
            else if (description == settings.logoutButton)
            {
                eventMethod = LogoutButtonClicked;
            }
            else if (description == settings.helpButton)
            {
                eventMethod = HelpButtonClicked;
            }
            else if (description == settings.closeHelpButton)
            {
                eventMethod = CloseHelpButtonClicked;
            }
            else if (description == settings.optionsButton)
            {
                eventMethod = OptionsButtonClicked;
            }
            else if (description == settings.yesButton)
            {
                eventMethod = YesButtonClicked;
            }
            else if (description == settings.noButton)
            {
                eventMethod = NoButtonClicked;
            }
            else if (description == settings.exitButton)
            {
                eventMethod = ExitButtonClicked;
            }

            return eventMethod;
        }

        /// <summary>
        /// No string, index or int events exist in this state.
        /// </summary>
        protected override SceneStateAny.MenuEventString ReturnMenuEventStringMethod(string description)
        {
            return null;
        }

        protected override SceneStateAny.MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override SceneStateAny.MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            return null;
        }

    }
}
