/*
 * Runs the pause/options screen. On entry it runs the base enter logic and resolves the exit
 * button, which is hidden when the session is a new game. It then shows the main panel and the
 * version from the game info files, and finally sets the game state to paused. Resume saves the
 * music and effects volumes to the settings file, then returns to intro for a new game or to play
 * otherwise. Exit opens a confirmation panel. Yes saves, marks the session as a new game, hides
 * the play panel, re-enables play interaction and goes to level selection.
 */
using System;
using RalroLix.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace RalroLix.Sphinx
{
    public class SceneStateOptions : SceneStateAny
    {
        #region Main Panel
        /// <summary>
        /// Resolved once; its visibility is reset on every entry in InitMainPanelItems.
        /// </summary>
        private Button exitButton;
        #endregion

        [Serializable]
        public class Settings
        {
            #region Main Panel
            public string mainPanel;
            
            public string sfxToggle;
            public string musicToggle;
            public string resumeButton;
            public string exitButton;
            public string versionTxt;
            #endregion

            #region Exit Level Panel
            public string confirmExitLevelPanel;
            public string yesButton;
            public string noButton;
            #endregion
        }

        private Settings settings;
        private AudioManager audioManager;
        private GameManager gameManager;
        private GameInfo gameInfo;
        private PlayManager playManager;
        private OptionsGUI optionsGUI;
        private SaveUtillity saveUtillity;
        private GameSavedSettings gameSavedSettings;

        /// <summary>
        /// Dependencies arrive through this injected method rather than a constructor.
        /// </summary>
        [Inject]
        public void Construct(Settings settings, AudioManager audioManager, GameManager gameManager, GameInfo gameInfo, PlayManager playManager, OptionsGUI optionsGUI, SaveUtillity saveUtillity, GameSavedSettings gameSavedSettings)
        {
            this.settings = settings;
            this.audioManager = audioManager;
            this.gameManager = gameManager;
            this.gameInfo = gameInfo;
            this.playManager = playManager;
            this.optionsGUI = optionsGUI;
            this.saveUtillity = saveUtillity;
            this.gameSavedSettings = gameSavedSettings;
        }

        public override void OnStateEnter()
        {
            base.OnStateEnter();

            InitMainPanelItems();
            ShowMainPanel();
            UpdateGameVersion();

            // The paused game state is set last, after the panel and version text are in place.
            stateManager.SwitchState(GameState.paused);
        }

        #region Main Panel
        public void ShowMainPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, false, true);
        }

        private void UpdateGameVersion()
        {
            // Info files are reloaded on every entry; the version text is updated only when
            // loading succeeded.
            gameInfo.LoadInfoFiles();

            if (gameInfo.HasLoaded())
            {
                optionsGUI.UpdateVersionTxt(gameInfo.entries["version"]);
            }
        }


        public void ResumeButtonClicked()
        {
            SaveChanges();

            // A new game has no level in progress, so resuming returns to intro instead of play.
            ChangeSceneState(gameManager.gameSession.newGame ? SceneStates.intro : SceneStates.play);
        }

        public void ExitButtonClicked()
        {
            menuManager.ActivatePanel(settings.confirmExitLevelPanel, false, true);
        }
        #endregion

        #region Exit Level Panel
        public void YesButtonClicked()
        {
            // Volumes are saved before the level is abandoned, so sound changes made here persist
            // either way.
            SaveChanges();

            menuManager.ClosePanel(settings.confirmExitLevelPanel);
            // Marking the session new also makes Resume go to intro, and hides the exit button on
            // the next visit.
            gameManager.gameSession.newGame = true;
            gameManager.isAnimating = false;

            playManager.ShowPlayPanel(false);

            // Play interaction is re-enabled, so the next level does not start with input blocked.
            playManager.SetInteraction(true);

            ChangeSceneState(SceneStates.levelSelection);
        }

        private void SaveChanges()
        {
            // The current volumes are written under the keys "music-volume" and "sfx-volume". All
            // settings dictionaries are then saved, with the game manager's debug flag passed
            // through.
            gameSavedSettings.UpdateSetting("music-volume", helpersSettings.soundSettings.musicVolume);
            gameSavedSettings.UpdateSetting("sfx-volume", helpersSettings.soundSettings.effectsVolume);

            saveUtillity.Save(gameSavedSettings.settingsDictionaries, SaveFileType.settings, gameSettings.gameManagerSettings.debugOn);
        }

        public void NoButtonClicked()
        {
            // The confirmation closes and the options panel becomes active again; no state change
            // happens.
            menuManager.ClosePanel(settings.confirmExitLevelPanel);
            menuManager.SetActivePanel(settings.mainPanel);
        }
        #endregion

        private void InitMainPanelItems()
        {
            if (exitButton == null)
            {
                exitButton = menuManager.ReturnMenuPanelItemComponent<Button>(exitButton, settings.mainPanel, settings.exitButton);
            }

            // The exit button is visible only while a game is in progress, not when the session is
            // new.
            exitButton.gameObject.SetActive(!gameManager.gameSession.newGame);
        }

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
            // The main panel is deactivated after the base exit logic runs.
            menuManager.DeActivatePanel(settings.mainPanel);
        }

        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            // This state's Settings has no debug flag, so every menu event is logged.
            Debug.Log(description + " menu event");

            // Matched against the configured names in order; anything unmatched returns null.
            return description == settings.resumeButton ? new MenuEvent(ResumeButtonClicked) :
                   description == settings.yesButton ? new MenuEvent(YesButtonClicked) :
                   description == settings.noButton ? new MenuEvent(NoButtonClicked) :
                   description == settings.exitButton ? new MenuEvent(ExitButtonClicked) : null;
        }

        protected override MenuEventString ReturnMenuEventStringMethod(string description)
        {
            // String, index and int events are not handled on this screen, so these return null.
            return null;
        }

        protected override MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            return null;
        }
    }
}
