/*
 * Runs the team login screen. On entry it switches the game state to intro and starts music if
 * none is playing, but shows the login UI only once StartState has run. StartState is reached
 * through the menu event named by settings.introCompleted. With the login manager enabled, it
 * fills a dropdown with stored team names and keeps the selected entry and the login manager's
 * active user in step. A separate panel adds teams, with its confirm button gated by name length.
 * Logging in saves the selection, loads that user's data and moves to intro; without the login
 * manager, StartState moves there directly. An exit confirmation panel can quit the game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroLix.Helpers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace RalroLix.Sphinx
{
    public class SceneStateLogin : SceneStateAny
    {
        #region Main Panel
        /// <summary>
        /// Resolved once in InitMainPanelItems; these come from the main panel, while the add team
        /// items below come from addTeamPanel.
        /// </summary>
        private CustomDropdownList loginDropDownList;
        private Button loginButton;
        private Button addTeamButton;
        private Button exitButton;
        #endregion

        #region Add Team Panel
        private Button addTeamNameButton;
        private TMP_InputField newTeamInputField;
        private Button backButton;
        #endregion

        /// <summary>
        /// False until StartState first runs; after that, every later entry shows the login panel
        /// at once.
        /// </summary>
        bool introCompleted;

        [Serializable]
        public class Settings
        {
            public bool debugOn;

            /// <summary>
            /// A menu event name, not a flag; a matching event calls StartState.
            /// </summary>
            public string introCompleted;

            #region Main Panel
            public string mainPanel;
            public string loginDropDownList;
            public string loginButton;
            public string addTeamButton;
            public string exitButton;
            #endregion

            #region Add Team Panel
            public string addTeamPanel;
            public string newTeamInputField;
            public string addTeamNameButton;
            public string backButton;
            #endregion

            /// <summary>
            /// The trimmed new name must be strictly longer than this value for the confirm button
            /// to be enabled.
            /// </summary>
            public int newTeamNameMinLength;

            #region Exit Game Panel
            public string confirmExitGamePanel;
            public string yesButton;
            public string noButton;
            #endregion
        }

        private Settings settings;
        private AudioManager audioManager;
        private GameManager gameManager;
        private LoginManager loginManager;

        [Inject]
        public SceneStateLogin(Settings settings, AudioManager audioManager, GameManager gameManager, LoginManager loginManager)
        {
            this.settings = settings;
            this.audioManager = audioManager;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
        }

        public override void OnStateEnter()
        {
            stateManager.SwitchState(GameState.intro);

            // Music is started only when nothing is playing, so music running from another state
            // continues.
            if (!audioManager.musicSource.isPlaying)
            {
                audioManager.SelectAndStartMusic(false, 0);
            }

            // On the first entry nothing is shown here; the screen waits for the introCompleted
            // menu event.
            if (introCompleted)
            {
                StartState();
            }
        }

        public void StartState()
        {
            introCompleted = true;

            if (gameSettings.gameManagerSettings.useLoginManager)
            {
                InitMainPanelItems();
                ShowLoginPanel();
            }
            else
            {
                // Without the login manager there is no team to choose, so the state moves
                // straight to intro.
                ChangeSceneState(SceneStates.intro);
            }
        }

        #region Main Panel
        private void ShowLoginPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, true, false);

            SetButtonList(new List<Button> { loginButton, addTeamButton, exitButton });

            ActivateButton(exitButton, true);
            ActivateButton(loginButton, true);
            ActivateButton(addTeamButton, true);

            // Init runs before every population, so the dropdown lists the current users,
            // including one just added.
            loginManager.Init();

            // The active user index is passed in; PopulateDropDownList turns it into a list
            // position.
            PopulateDropDownList(loginDropDownList, loginManager.ReturnActiveUserIndex());
        }

        /// <summary>
        /// Empty names are skipped, so list positions can differ from user indexes whenever a
        /// stored name is empty; the selected user index is turned into its list position here.
        /// </summary>
        public void PopulateDropDownList(CustomDropdownList dropDownList, int selectedIndex)
        {
            List<CustomDropdownItem.Settings> items = new List<CustomDropdownItem.Settings>();

            // ReturnUserNames is called again below, so the skipping here and the counting there
            // rely on both calls returning the same names.
            foreach (string user in loginManager.ReturnUserNames())
            {
                if (!Tools.IsNullOrEmpty(user))
                {
                    items.Add(new CustomDropdownItem.Settings(user));
                }
            }

            dropDownList.ClearItems();
            dropDownList.AddItems(items);

            // Example: with names ["A", "", "C"] and active user index 2, Take(2) yields "A" and
            // "", only "A" is non-empty, so list position 1 is chosen, which shows "C".
            TeamSelect(loginManager.ReturnUserNames().Take(selectedIndex).Count(user => !Tools.IsNullOrEmpty(user)));
        }

        /// <summary>
        /// Also reached from dropdown events through ReturnMenuEventIntMethod, again with a list
        /// position. It does nothing until the dropdown has been resolved.
        /// </summary>
        public void TeamSelect(int teamNameIndex)
        {
            if (loginDropDownList != null)
            {
                loginDropDownList.SelectItem(teamNameIndex);
                // The name is read back from the dropdown after selecting, so the active user
                // matches what is shown.
                string teamName = loginDropDownList.selectedItem.settings.text;

                if (settings.debugOn)
                {
                    Debug.Log("Selected team: " + teamName);
                }

                // teamNameIndex is a list position; names are unique, so the name gives the user index.
                loginManager.SetActiveUser(Array.IndexOf(loginManager.ReturnUserNames(), teamName), teamName);
            }
        }

        /// <summary>
        /// Clearing the input also disables the confirm button through CheckInputText.
        /// </summary>
        public void AddTeamButtonClicked()
        {
            menuManager.ActivatePanel(settings.addTeamPanel, true, false);

            ClearInputField();
        }
        #endregion

        #region Add Team Panel
        private void ClearInputField()
        {
            newTeamInputField.text = string.Empty;
            CheckInputText();
        }

        private void CheckInputText()
        {
            // Example: with a minimum of 2, "  ab " trims to length 2, which is not greater than
            // 2, so the button stays disabled; "abc" enables it.
            addTeamNameButton.interactable = newTeamInputField.text.Trim().Length > settings.newTeamNameMinLength;
        }

        public void AddTeamNameButtonClicked()
        {
            // On success the selection is saved and the main panel is rebuilt, which repopulates
            // the dropdown. If AddUser returns false, the input is cleared and the add team panel
            // stays open.
            if (loginManager.AddUser(newTeamInputField.text.Trim()))
            {
                loginManager.SaveActiveUserSelection();
                ShowLoginPanel();
            }
            else
            {
                ClearInputField();
            }
        }

        /// <summary>
        /// Returns to the main panel without clearing the input; AddTeamButtonClicked clears it the
        /// next time the panel opens.
        /// </summary>
        public void BackButtonClicked()
        {
            menuManager.ActivatePanel(settings.mainPanel, true, false);
        }
        #endregion

        public void LoginButtonClicked()
        {
            // Login needs a non-empty active user name. The selection is saved before that user's
            // data is loaded and the state moves to intro.
            if (!string.IsNullOrEmpty(loginManager.ReturnActiveUserName()))
            {
                loginManager.SaveActiveUserSelection();
                loginManager.LoadActiveUserData();

                ChangeSceneState(SceneStates.intro);
            }
            else
            {
                Debug.LogWarning("Selected team empty");
            }
        }

        #region Exit Game Panel
        public void ExitButtonClicked()
        {
            // The bool arguments are the reverse of those used for the main and add team panels.
            menuManager.ActivatePanel(settings.confirmExitGamePanel, false, true);
        }

        public void YesButtonClicked()
        {
            menuManager.ClosePanel(settings.confirmExitGamePanel);
            // All buttons are deactivated before the exit request.
            ActivateButtons(false);

            ExitToClientScene();
        }

        public void NoButtonClicked()
        {
            menuManager.ClosePanel(settings.confirmExitGamePanel);
            menuManager.SetActivePanel(settings.mainPanel);
        }
        #endregion

        public void ExitToClientScene()
        {
            // Only quits when runAlone is set; otherwise this method does nothing.
            if (gameSettings.gameManagerSettings.runAlone)
            {
                menuManager.ExitGame();
            }
        }

        #region Category Panel Methods
        /// <summary>
        /// Each item is looked up only while its field is still null, so the lookups run once per
        /// instance.
        /// </summary>
        private void InitMainPanelItems()
        {
            if (loginButton == null)
            {
                loginButton = menuManager.ReturnMenuPanelItemComponent<Button>(loginButton, settings.mainPanel, settings.loginButton);
            }

            if (addTeamButton == null)
            {
                addTeamButton = menuManager.ReturnMenuPanelItemComponent<Button>(addTeamButton, settings.mainPanel, settings.addTeamButton);
            }

            if (exitButton == null)
            {
                exitButton = menuManager.ReturnMenuPanelItemComponent<Button>(exitButton, settings.mainPanel, settings.exitButton);
            }

            if (loginDropDownList == null)
            {
                loginDropDownList = menuManager.ReturnMenuPanelItemComponent<CustomDropdownList>(loginDropDownList, settings.mainPanel, settings.loginDropDownList);
            }

            if (newTeamInputField == null)
            {
                newTeamInputField = menuManager.ReturnMenuPanelItemComponent<TMP_InputField>(newTeamInputField, settings.addTeamPanel, settings.newTeamInputField);
            }

            if (addTeamNameButton == null)
            {
                addTeamNameButton = menuManager.ReturnMenuPanelItemComponent<Button>(addTeamNameButton, settings.addTeamPanel, settings.addTeamNameButton);
            }

            if (backButton == null)
            {
                backButton = menuManager.ReturnMenuPanelItemComponent<Button>(backButton, settings.addTeamPanel, settings.backButton);
            }
        }
        #endregion

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
            // The main panel is deactivated after the base exit logic runs.
            menuManager.DeActivatePanel(settings.mainPanel);
        }

        /// <summary>
        /// Adds nothing; it only forwards to the base handler.
        /// </summary>
        public override void GenericEvent(string description)
        {
            base.GenericEvent(description);
        }

        #region Menu Buttons
        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            if (settings.debugOn)
            {
                Debug.Log(description + " menu event");
            }

            // Descriptions are matched against the configured names in order, and the first match
            // wins. backButton here is the add team panel's back button; anything unmatched
            // returns null.
            return description == settings.introCompleted ? new MenuEvent(StartState) :
                   description == settings.loginButton ? new MenuEvent(LoginButtonClicked) :
                   description == settings.addTeamButton ? new MenuEvent(AddTeamButtonClicked) :
                   description == settings.exitButton ? new MenuEvent(ExitButtonClicked) :
                   description == settings.addTeamNameButton ? new MenuEvent(AddTeamNameButtonClicked) :
                   description == settings.yesButton ? new MenuEvent(YesButtonClicked) :
                   description == settings.noButton ? new MenuEvent(NoButtonClicked) :
                   description == settings.backButton ? new MenuEvent(BackButtonClicked) : null;
        }

        protected override MenuEventString ReturnMenuEventStringMethod(string description)
        {
            // String and index events are not handled on this screen.
            return null;
        }

        protected override MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            if (settings.debugOn)
            {
                Debug.Log("Selected: " + parameter + " from DDList");
            }

            // The parameter is only logged; every int event goes to TeamSelect, which receives it
            // as a dropdown position.
            return new MenuEventInt(TeamSelect);
        }

        public override void InputFieldValueChanged(string description)
        {
            // The description is ignored, so every input field change re-checks the new team name
            // length.
            CheckInputText();
        }
        #endregion
    }
}
