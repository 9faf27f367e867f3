/*
 * Shows the results of the level that just ended and saves its outcome. OnStateEnter reads the
 * report and session left by the play state and works out whether the level was won. It then
 * applies the end-of-level coin bonuses and penalties to the report, adds the coins to the user's
 * data and saves it, and plays music and a clip that match the outcome. After that, the OK button
 * fades in a background on a win or returns to level selection on a loss, and the ToLevelSelection
 * and CompletedCollectionForFirstTime events switch to the next state. The order matters: the coin
 * total is final only after UpdateResults, which SaveReport then stores.
 */
using RalroLix.Helpers;
using System;
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;
using TMPro;
using UniRx;
using Newtonsoft.Json;
using Zenject;

namespace RalroLix.Sphinx
    {
    public class SceneStateResults : SceneStateAny
        {
        #region <<---- Scene Settings ---->>
        //Local variables
        Button replayButton, okButton;
        /// <summary>
        /// Set on each entry from the report's completeCondition, and read by SaveReport,
        /// PlayFinishSfx and OkButtonClicked.
        /// </summary>
        bool win;

        [System.Serializable]
        public class Settings
            {
            public bool debugOn;
            //menu items
            public string mainPanel;
            public string replayButton, okButton;
            }

        //injected variables
        Settings settings;
        AudioManager audioManager;
        ResultsGUI resultsGUI;
        GameManager gameManager;
        LoginManager loginManager;
        ContentManager contentManager;
        BackgroundManager backgroundManager;
        Localization localization;
        #endregion

        #region <<---- General ---->>
        [Inject]
        public SceneStateResults(Settings settings, AudioManager audioManager, ResultsGUI resultsGUI, GameManager gameManager, LoginManager loginManager, ContentManager contentManager, BackgroundManager backgroundManager, Localization localization)
            {
            this.settings = settings;
            this.audioManager = audioManager;
            this.resultsGUI = resultsGUI;
            this.gameManager = gameManager;
            this.loginManager = loginManager;
            this.contentManager = contentManager;
            this.backgroundManager = backgroundManager;
            this.localization = localization;
            }
        #endregion

        #region <<---- Main Functions ---->>
        public override void OnStateEnter()
            {
            stateManager.SwitchState(GameState.results);
            InitMainPanelItems();
            // The button list uses the buttons that InitMainPanelItems has just looked up.
            SetButtonList(new List<Button>() { replayButton, okButton });

            win = gameManager.report.completeCondition == CompleteCondition.win.ToString();

            //set visual items
            ShowMainPanel();
            UpdateResults();
            SaveReport();

            //Activate Buttons
            ActivateButtons(true);

            PlayResultMusic();
            PlayFinishSfx();
            }

        public void ShowMainPanel()
            {
            menuManager.ActivatePanel(settings.mainPanel, false, true);
            }

        void UpdateResults()
            {
            resultsGUI.DisableExtraResults();
            resultsGUI.UpdateStandardResults(gameManager.report, gameManager.gameSession);

            // All coin adjustments apply only to standard levels; other levels show just the
            // standard result lines.
            if (gameManager.gameSession.levelType == LevelType.standard)
                {
                resultsGUI.UpdateExtraResultLineValue("coinsCollected", gameManager.report.coins);

                if (gameManager.gameSession.perfectLevel)
                    {
                    // A perfect level shows and adds the perfectLevelBonus coins.
                    resultsGUI.UpdateExtraResultLineValue(Stats.perfectBonusCoins.ToString(), gameSettings.gameManagerSettings.ReturnRewardSet("perfectLevelBonus").coins);
                    gameManager.AddReward(RewardType.coins, gameManager.settings.ReturnRewardSet("perfectLevelBonus").coins);
                    }

                //if has used help then be penalized with 50% of coins 
                if (gameManager.gameSession.useTimeHelp)
                    {
                    // The penalty is half the coins so far, rounded toward zero by integer
                    // division and then negated, so 45 coins give -22. It is applied later, after
                    // the difficulty change.
                    gameManager.gameSession.coinsPenalty = -(gameManager.report.coins / 2);
                    resultsGUI.UpdateExtraResultLineValue(Stats.helpPenaltyCoins.ToString(), gameManager.gameSession.coinsPenalty);
                    }

                // Standard levels assume a difficulty set, and a null one throws here. Only
                // non-medium difficulties relabel the line, using the key formed from the
                // description plus -difficulty-report.
                if (gameManager.gameSession.difficultySet.description != LevelDifficulty.medium.ToString())
                    {
                    resultsGUI.UpdateExtraResultLineLabel("difficultyCoins", localization.Txt(gameManager.gameSession.difficultySet.description + "-difficulty-report"));
                    }

                if (gameManager.gameSession.difficultySet.scorePercentage != 0)
                    {
                    // The sign follows scorePercentage and the size is rounded up. With 45 coins,
                    // -20 percent gives -9, and 15 percent gives 6.75, which rounds to +7. The
                    // result is added to report.coins directly.
                    int scoreChange = (gameManager.gameSession.difficultySet.scorePercentage > 0 ? 1 : -1) * Mathf.CeilToInt(gameManager.report.coins * Mathf.Abs(gameManager.gameSession.difficultySet.scorePercentage) / 100f);
                    resultsGUI.UpdateExtraResultLineValue(Stats.difficultyCoins.ToString(), scoreChange);
                    gameManager.report.coins += scoreChange;
                    }

                if (gameManager.gameSession.useTimeHelp)
                    {
                    // The help penalty, computed from the coins before the difficulty change, is
                    // applied through AddReward.
                    gameManager.AddReward(RewardType.coins, gameManager.gameSession.coinsPenalty);
                    }

                // Clamping keeps the total between 0 and 9999999, so penalties cannot leave it
                // negative.
                gameManager.report.coins = Mathf.Clamp(gameManager.report.coins, 0, 9999999);
                resultsGUI.UpdateExtraResultLineValue("coinsEarned", gameManager.report.coins);
                }
            }

        void SaveReport()
            {
            //Generate the report
            Report report = gameManager.report;
                // The report is wrapped in a RootReport and logged as JSON through Newtonsoft.
                RootReport rootReport = new RootReport(report);

            //Print the report in the console
            string jsonReport = JsonConvert.SerializeObject(rootReport);
            Debug.Log("Report:\n" + jsonReport);

            // Uses the report's coins after the clamp in UpdateResults.
            loginManager.activeUserData.coins += report.coins;

            //set event to update background if the level just completed was the last of collection
            if (win && loginManager.activeUserData.LastLevelForCompletion() && loginManager.activeUserData.ReturnLevelById(report.lessonId).status == LevelStatus.incomplete.ToString())
                {
                // The flag is raised only on a win of the level that completes the collection, and
                // only while that level is still stored as incomplete. That status is read before
                // UpdateUserDataLevels records this report.
                backgroundManager.completedCollectionForFirstTime = true;
                }

            loginManager.UpdateUserDataLevels(report, gameManager.gameSession.perfectLevel);

            // The user data is saved after the level update, so both the coins and the level
            // status are stored.
            loginManager.SaveUserSavedData(loginManager.activeUserData);
            }

        /// <summary>
        /// The clip is named after a LevelStatus: completedPerfect, completed or incomplete.
        /// </summary>
        void PlayFinishSfx()
            {
            //play sfx
            audioManager.PlayEffectClip(0,
                        win ? (gameManager.gameSession.perfectLevel ? LevelStatus.completedPerfect.ToString() : LevelStatus.completed.ToString()) : LevelStatus.incomplete.ToString(),
                        true);
            }

        void PlayResultMusic()
            {
            //play music
            if (audioManager.soundSettings.musicOn)
                {
                // Music index 2 plays for a perfect win, 1 for a win and 3 for a loss; leaving the
                // state uses 0.
                audioManager.SelectAndStartMusic(false,
                    (gameManager.report.completeCondition == CompleteCondition.win.ToString() ?
                        (gameManager.gameSession.perfectLevel ?
                        2 :
                        1) :
                    3)
                    );
                }
            }

        void OkButtonClicked()
            {
            // On a win the background fade starts and this method leaves the state unchanged; on a
            // loss it goes straight to level selection.
            menuManager.DeActivatePanel(settings.mainPanel);

            //if a new background
            if (win)
                {
                backgroundManager.FadeInBackground();
                }
            else
                ToLevelSelection();
            }

        /// <summary>
        /// Both events switch state: ToLevelSelection goes to level selection and
        /// CompletedCollectionForFirstTime to the collection. Other names are only logged.
        /// </summary>
        public override void PlayerEvents(string eventDescription, params object[] values)
            {
            if (settings.debugOn)
                Debug.Log(eventDescription + (values != null && values.Length > 0 ? values[0].ToString() : string.Empty));

            switch (eventDescription)
                {
                case "ToLevelSelection":
                    ToLevelSelection();
                    break;

                case "CompletedCollectionForFirstTime":
                    CompletedCollectionForFirstTime();
                    break;

                default:
                    Debug.LogWarning("PlayerEvent: " + eventDescription + " not exist");
                    break;
                }
            }


        void ToLevelSelection()
            {
            if (audioManager.soundSettings.musicOn)
                {
                //fade music
                audioManager.SelectAndStartMusic(false, 0);
                }

            ChangeSceneState(SceneStates.levelSelection);
            }



        void CompletedCollectionForFirstTime()
            {
            //fade out results sfx/music
            if (audioManager.soundSettings.musicOn)
                {
                //fade music
                audioManager.SelectAndStartMusic(false, 0);
                }

            ChangeSceneState(SceneStates.collection);
            }


        public override void OnStateExit(SceneStates newState)
            {
            //call base for any changes
            base.OnStateExit(newState);
            }
        #endregion

        #region <<---- Local Functions ---->>
        void InitMainPanelItems()
            {
            // Each button is looked up once and cached across entries.
            if (replayButton == null)
                {
                replayButton = menuManager.ReturnMenuPanelItemComponent<Button>(replayButton, settings.mainPanel, settings.replayButton);
                }

            if (okButton == null)
                {
                okButton = menuManager.ReturnMenuPanelItemComponent<Button>(okButton, settings.mainPanel, settings.okButton);
                }
            }
        #endregion

        #region <<.... Menu Methods ....>>
        protected override MenuEvent ReturnMenuEventMethod(string description)
            {
            Debug.Log(description + " menu event");

            // Only the OK button maps to a handler; the replay button and every other lookup below
            // return null.
            if (description == settings.okButton)
                return OkButtonClicked;

            return null;
            }

        protected override MenuEventString ReturnMenuEventStringMethod(string description)
            {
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
        #endregion
        }
    }
