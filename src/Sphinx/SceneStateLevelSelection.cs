/*
 * Runs the level selection screen. On entry it switches the game state to menu, resolves the team
 * name text, coins text and back button inside the main panel, and loads every level. It then
 * passes the levels and the active user's data to the level manager. Clicking a level loads its
 * data, trims its question list to the configured total, resets the game manager, and records the
 * level id and type. Standard levels then open the difficulty panel, and other levels go straight
 * to the play state. PlayerEvents handles the two difficulty panel events: choosing a difficulty
 * stores it and starts play, while closing the panel clears it.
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
    public class SceneStateLevelSelection : SceneStateAny
    {

        #region Background Category Panel

        /// <summary>
        /// Resolved once by InitMainPanelItems and reused on later entries; it is the only button
        /// passed to SetButtonList on this screen.
        /// </summary>
        private Button backButton;

        #region Team Name
        private TextMeshProUGUI teamNameTxt;
        #endregion

        #region Coins
        private TextMeshProUGUI coinsTxt;
        #endregion
        #endregion

        #region Difficulty Selection Panel
        /// <summary>
        /// Injected by the id "difficultySelectionPanel" rather than looked up in the menu; its
        /// button texts are rebuilt each time it is shown.
        /// </summary>
        private ButtonSelectionPanel difficultySelectionPanel;
        #endregion

        /// <summary>
        /// The string fields are names used to find panels and items through the menu manager, and
        /// to match menu event descriptions in ReturnMenuEventMethod.
        /// </summary>
        [Serializable]
        public class Settings
        {
            /// <summary>
            /// Gates the Debug.Log calls for clicks, player events and menu events.
            /// </summary>
            public bool debugOn;

            #region Background Category Panel
            public string mainPanel;
            public string teamNameTxt;
            public string coinsTxt;
            public string backButton;
            public string confirmPanel;
            public string confirmUnlock;
            public string cancelUnlock;
            #endregion

            #region Double Category Panel
            public string collectionButton;
            #endregion

            #region Difficulty Selection Panel
            public string difficultySelectionPanel;
            public string easyButtonText;
            public string mediumButtonText;
            public string hardButtonText;
            #endregion
        }

        private Settings settings;
        private AudioManager audioManager;
        private GameManager gameManager;
        private LoginManager loginManager;
        private ContentManager contentManager;
        private LevelManager levelManager;
        private Localization localization;

        /// <summary>
        /// Only stores dependencies; the UI components are resolved later, on entry, by
        /// InitMainPanelItems.
        /// </summary>
        [Inject]
        public SceneStateLevelSelection(Settings settings, AudioManager audioManager, GameManager gameManager, LoginManager loginManager, ContentManager contentManager, LevelManager levelManager, [Inject(Id = "difficultySelectionPanel")] ButtonSelectionPanel difficultySelectionPanel, Localization localization)
        {
            this.settings = settings;
            this.audioManager = audioManager;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.levelManager = levelManager;
            this.difficultySelectionPanel = difficultySelectionPanel;
            this.localization = localization;
        }

        public override void OnStateEnter()
        {
            // InitMainPanelItems must run before ShowLevelSelectionPanel writes to the texts and
            // activates the back button. LoadAllLevels must also come first, because
            // UpdateLevelsStatus reads contentManager.levelDatas.
            stateManager.SwitchState(GameState.menu);

            InitMainPanelItems();

            contentManager.LoadAllLevels();
            ShowLevelSelectionPanel();

            // Restarts the music only when it is enabled in the sound settings and not already
            // playing.
            CheckMusic();
        }

        #region Background Category Panel
        private void ShowLevelSelectionPanel()
        {
            menuManager.ActivatePanel(settings.mainPanel, true, true);

            UpdateSelectedTeam();
            // Level buttons are not in this list; their clicks arrive through
            // ReturnMenuEventIntMethod instead.
            SetButtonList(new List<Button> { backButton });
            ActivateButton(backButton, true);

            UpdateLevelsStatus();
            levelManager.SetInteraction(true);
        }

        public void UpdateSelectedTeam()
        {
            // When useLoginManager is set, name and coins come from the logged-in user; otherwise
            // they come from defaultUserName and gameManager.userCoins.
            teamNameTxt.text = gameSettings.gameManagerSettings.useLoginManager ? loginManager.ReturnActiveUserName() : gameSettings.gameManagerSettings.defaultUserName;
            coinsTxt.text = gameSettings.gameManagerSettings.useLoginManager ? loginManager.activeUserData.coins.ToString() : gameManager.userCoins.ToString();
        }

        private void UpdateLevelsStatus()
        {
            // The order matters: Init first, then InitLevels with the loaded data, then
            // UpdateLevels with the active user's data, and finally the GUI refresh.
            // activeUserData is passed even when the login manager is not in use.
            levelManager.Init();

            levelManager.InitLevels(contentManager.levelDatas);
            levelManager.UpdateLevels(loginManager.activeUserData);

            levelManager.UpdateLevelGUI();
        }

        /// <summary>
        /// Every int menu event on this state lands here, so the int given is treated as a level
        /// id.
        /// </summary>
        public void LevelButtonClicked(int levelId)
        {
            if (settings.debugOn)
            {
                Debug.Log("Clicked Levelid: " + levelId);
            }

            menuManager.PlayDefaultUIButtonSound();

            LoadContentData(levelId);
        }

        private void LoadContentData(int levelId)
        {
            // A null result only logs a warning: no session values change and the screen stays as
            // it is.
            LevelData levelData = contentManager.LoadLevel(levelId);

            if (levelData != null)
            {
                PrepareContent(levelData);

                gameManager.ResetValues();
                // Written after ResetValues, so the level id and type are set on the freshly reset
                // report and session.
                gameManager.report.lessonId = levelId;
                gameManager.gameSession.levelType = levelData.type.ToEnum<LevelType>();

                // The type is kept as a string in LevelData, so it is compared with the enum name;
                // only standard levels ask for a difficulty.
                if (levelData.type == LevelType.standard.ToString())
                {
                    ShowSelectDifficultyPanel(true);
                }
                else
                {
                    StartLevel();
                }
            }
            else
            {
                Debug.LogWarning("Error loading content levelId: " + levelId);
            }
        }

        private void PrepareContent(LevelData levelData)
        {
            // Example: with 20 questions and totalQuestions 10, min is 10 and 10 < 20, so 10
            // random questions are kept. With 8 questions, min is 8 and 8 < 8 fails, so the list
            // is untouched and remainingItems is not written. A min of 0 (no questions or a total
            // of 0) also skips the trim.
            int minQuestions = Mathf.Min(levelData.questions.Count, gameManager.settings.totalQuestions);

            if (minQuestions > 0 && minQuestions < levelData.questions.Count)
            {
                //take a random sub list of total questions
                levelData.questions = levelData.questions.ReturnRandomSubList(minQuestions, true).ToList();

                //save it as remaining questions
                contentManager.remainingItems = levelData.questions.ToList();
            }
        }

        /// <summary>
        /// Called on every entry, so music stopped elsewhere resumes here if enabled.
        /// </summary>
        private void CheckMusic()
        {
            if (helpersSettings.soundSettings.musicOn && !audioManager.musicSource.isPlaying)
            {
                audioManager.musicSource.Play();
            }
        }

        private void BackButtonClicked()
        {
            ChangeSceneState(SceneStates.intro);
        }
        #endregion

        #region Difficulty Selection Panel
        /// <summary>
        /// Hiding skips the text rebuild; showing always rebuilds it first from the current
        /// difficulty sets.
        /// </summary>
        private void ShowSelectDifficultyPanel(bool enable)
        {
            if (enable)
            {
                InitSelectionButtons();
            }

            difficultySelectionPanel.Show(enable);
        }

        public void InitSelectionButtons()
        {
            List<TextDescription> descriptions = new List<TextDescription>();

            // A button whose description matches no difficulty set gets no entry, so the list can
            // be shorter than the button list.
            foreach (SelectionButtonText button in difficultySelectionPanel.selectionButtons)
            {
                if (button != null)
                {
                    DifficultySet difficultySet = gameManager.settings.ReturnDifficultySet(button.description);

                    if (difficultySet != null)
                    {
                        // The localized template gets the time as {0} and the score text as {1}. A
                        // score of 0 becomes the localized "no", 20 becomes "+20%", and -10
                        // becomes "-10%" because the number keeps its own minus sign.
                        TextDescription textDescription = new TextDescription(difficultySet.description, string.Format(localization.Txt(button.textKey), difficultySet.time, difficultySet.scorePercentage == 0 ? localization.Txt("no") : (difficultySet.scorePercentage > 0 ? "+" : string.Empty) + difficultySet.scorePercentage.ToString() + "%"));
                        descriptions.Add(textDescription);
                    }
                }
            }

            difficultySelectionPanel.InitButtonTexts(descriptions);
        }

        public override void PlayerEvents(string eventDescription, params object[] values)
        {
            if (settings.debugOn)
            {
                // Only the first value is logged, and only when it exists and is not null.
                Debug.Log("PlayerEvent: " + eventDescription + ", " + (values != null && values.Any() && values[0] != null ? values[0].ToString() : string.Empty));
            }

            switch (eventDescription)
            {
                case "difficultyButtonClicked":
                    // The first value is the description of the chosen difficulty set.
                    DifficultyButtonClicked(values[0].ToString());
                    break;
                case "closeDifficultyPanelButtonClicked":
                    CloseDifficultyPanelButtonClicked();
                    break;
                default:
                    Debug.LogWarning("PlayerEvent not exist");
                    break;
            }
        }

        private void DifficultyButtonClicked(string description)
        {
            menuManager.PlayDefaultUIButtonSound();

            // The set is looked up by the description from the clicked button; its description is
            // copied into the report before the panel hides and play starts.
            gameManager.gameSession.difficultySet = gameManager.settings.ReturnDifficultySet(description);
            gameManager.report.completedDifficulty = gameManager.gameSession.difficultySet.description;
            difficultySelectionPanel.Show(false);
            StartLevel();
        }

        private void CloseDifficultyPanelButtonClicked()
        {
            menuManager.PlayDefaultUIButtonSound();

            // Cancelling clears any earlier choice from both session and report and leaves the
            // player on level selection.
            gameManager.gameSession.difficultySet = null;
            gameManager.report.completedDifficulty = null;
            difficultySelectionPanel.Show(false);
        }

        private void StartLevel()
        {
            // Both paths into play pass through here: standard levels after a difficulty is
            // chosen, other levels directly after loading.
            ChangeSceneState(SceneStates.play);
        }
        #endregion
        #region Double Category Panel

        /// <summary>
        /// Reached when the menu event matches settings.collectionButton.
        /// </summary>
        private void CollectionButtonClicked()
        {
            ChangeSceneState(SceneStates.collection);
        }
        #endregion

        #region Category Panel Methods 
        /// <summary>
        /// Each item is looked up in the main panel only while its field is still null, so the
        /// lookups happen once per instance.
        /// </summary>
        private void InitMainPanelItems()
        {
            if (backButton == null)
            {
                backButton = menuManager.ReturnMenuPanelItemComponent<Button>(backButton, settings.mainPanel, settings.backButton);
            }

            if (teamNameTxt == null)
            {
                teamNameTxt = menuManager.ReturnMenuPanelItemComponent<TextMeshProUGUI>(teamNameTxt, settings.mainPanel, settings.teamNameTxt);
            }

            if (coinsTxt == null)
            {
                coinsTxt = menuManager.ReturnMenuPanelItemComponent<TextMeshProUGUI>(coinsTxt, settings.mainPanel, settings.coinsTxt);
            }
        }
        #endregion

        public override void OnStateExit(SceneStates newState)
        {
            base.OnStateExit(newState);
            // The main panel is deactivated after the base exit logic runs.
            menuManager.DeActivatePanel(settings.mainPanel);
        }

        #region Menu Buttons
        protected override MenuEvent ReturnMenuEventMethod(string description)
        {
            if (settings.debugOn)
            {
                Debug.Log(description + " menu event");
            }

            // The description is compared with the configured names; anything unmatched returns
            // null.
            return description == settings.collectionButton ? new MenuEvent(CollectionButtonClicked) :
                   description == settings.backButton ? new MenuEvent(BackButtonClicked) : null;
        }

        protected override MenuEventString ReturnMenuEventStringMethod(string description)
        {
            // No string or index events are handled on this screen, so these return null.
            return null;
        }

        protected override MenuEvent ReturnMenuEventIndexMethod(int index)
        {
            return null;
        }

        protected override MenuEventInt ReturnMenuEventIntMethod(int parameter)
        {
            // The parameter is not inspected; every int event is routed to LevelButtonClicked.
            return new MenuEventInt(LevelButtonClicked);
        }
        #endregion
    }
}
