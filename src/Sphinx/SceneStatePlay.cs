/*
 * Runs one quiz level as a scene state. Entering either starts a fresh level, which resets the
 * background, timer and question set and shows the first question, or only shows the play panel
 * again. Each round follows the same path: the player's choice arrives as a SelectAnswer event and
 * the finished feedback as AnswerFeedbackCompleted. NextQuestionSeq then shows the next question
 * or, when none remains or time is up, starts EndGameSeq, which records the outcome and switches
 * to results. The flags newGame, timeUp, perfectLevel, useTimeHelp and isAnimating on the shared
 * game manager carry state between these steps and into the results.
 */
using RalroLix.Helpers;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UniRx;
using DG.Tweening;
using System.Collections.Generic;
using System;
using Zenject;

namespace RalroLix.Sphinx
    {
    public class SceneStatePlay : SceneStateAny
        {

        #region <<---- Scene Settings ---->>
        //local variables
        Transform settingsButton, timerPopUpPoint;

        [System.Serializable]
        public class Settings
            {
            public bool debugOn;
            //menu items
            public string mainPanel;
            public string playButton, optionsButton, popUpPoint;
            /// <summary>
            /// endGameDelay is the wait in seconds between the end animation and the switch to the
            /// results state.
            /// </summary>
            public float firstQuestionDelay, endGameDelay;
            }

        //injected variables
        Settings settings;
        Timer timer;
        ContentManager contentManager;
        GameManager gameManager;
        PlayerGUI playerGUI;
        TimerGUI timerGUI;
        PlayManager playManager;
        AudioManager audioManager;
        BackgroundManager backgroundManager;
        PopUpManager popUpManager;

        /// <summary>
        /// timerPopUpPoint is bound by the id timerPopUpPoint and serves as the parent for time
        /// bonus pop-ups.
        /// </summary>
        [Inject]
        public SceneStatePlay(Settings settings, Timer timer, ContentManager contentManager, GameManager gameManager, PlayerGUI playerGUI, TimerGUI timerGUI, AudioManager audioManager, PlayManager playManager, BackgroundManager backgroundManager, PopUpManager popUpManager, [Inject(Id = "timerPopUpPoint")] RectTransform timerPopUpPoint)
            {
            this.settings = settings;
            this.timer = timer;
            this.contentManager = contentManager;
            this.gameManager = gameManager;
            this.playerGUI = playerGUI;
            this.timerGUI = timerGUI;
            this.audioManager = audioManager;
            this.playManager = playManager;
            this.backgroundManager = backgroundManager;
            this.popUpManager = popUpManager;
            this.timerPopUpPoint = timerPopUpPoint;
            }
        #endregion

        #region <<---- Scene Functions ---->>
        public override void OnStateEnter()
            {
            base.OnStateEnter();
            stateManager.SwitchState(GameState.inGame);
            InitMainPanelItems();

            // newGame is true for a fresh level; otherwise the level in progress is kept and only
            // its panel is shown.
            if (gameManager.gameSession.newGame)
                StartNewGame();
            else
                playManager.ShowPlayPanel(true);
            }

        void StartNewGame()
            {
            // Clearing newGame first means that re-entering this state resumes the level instead
            // of restarting it. Setting isAnimating blocks the options button until
            // NextQuestionSeq shows the first question.
            gameManager.gameSession.newGame = false;
            gameManager.isAnimating = true;
            backgroundManager.ResetBackground(contentManager.levelData.contentId, true);
            CheckMusic();
            StartPlaying();
            }

        void CheckMusic()
            {
            // Starts music only when it is enabled and not already playing, so a running track is
            // not restarted.
            if (helpersSettings.soundSettings.musicOn && !audioManager.musicSource.isPlaying)
                audioManager.PlayMusicAndAmbience();
            }

        void StartPlaying()
            {
            // The timer starts before the level is set up, and the first question is shown with no
            // delay.
            RestartTimer();
            playManager.InitNewLevel(contentManager.levelData, gameManager.gameSession.levelType == LevelType.standard);
            NextQuestion(0);
            }

        void RestartTimer()
            {
            //timer
            int timerDuration = gameManager.gameSession.difficultySet != null ? gameManager.gameSession.difficultySet.time : helpersSettings.timerSettings.timerDuration;
            // The duration is in seconds and totalTime gets it times 1000, so 60 becomes 60000,
            // while the timer display gets the plain 60. A null difficulty set falls back to the
            // default timerDuration.
            timer.totalTime = timerDuration * 1000;
            timer.Reset();
            timer.Activate(helpersSettings.timerSettings.timerOn);
            timer.StartTimer();
            timerGUI.Init(timerDuration);
            }


        void NextQuestion(float delay)
            {
            MainThreadDispatcher.StartCoroutine(NextQuestionSeq(delay));
            }

        /// <summary>
        /// The time-up check runs after the delay, so a timer that expires while answer feedback
        /// plays still ends the level as a loss before another question is shown. Both that
        /// feedback and TimeUp lead here then; only the first ends the level, because EndGameSeq
        /// sets newGame before its first wait.
        /// </summary>
        IEnumerator NextQuestionSeq(float delay)
            {
            yield return new WaitForSeconds(delay);

            if (settings.debugOn && contentManager.IsLastItem())
                Debug.Log("LAST ITEM");

            //return late if timer counter ends in G mode
            if (gameManager.gameSession.timeUp)
                {
                if (!gameManager.gameSession.newGame)
                    MainThreadDispatcher.StartCoroutine(EndGameSeq(settings.endGameDelay, CompleteCondition.lose));
                }
            else
                {
                // get next question
                QuestionData qd = contentManager.SelectNextItem();

                // A null question means the set is exhausted, which ends the level as a win.
                if (qd != null)
                    {
                    playManager.ShowNextQuestion(qd, contentManager.questionCounter);
                    playManager.AddCharacterAnimation(CharEmote.talk.ToString(), 2);
                    // Clearing isAnimating here re-allows the options button once a question is on
                    // screen.
                    gameManager.isAnimating = false;
                    playManager.SetInteraction(true);
                    }
                else
                    {
                    Debug.Log("Out of questions");
                    playManager.SetInteraction(false);
                    MainThreadDispatcher.StartCoroutine(EndGameSeq(settings.endGameDelay, CompleteCondition.win));
                    }
                }
            }

        public override void PlayerEvents(string eventDescription, params object[] values)
            {
            if (settings.debugOn)
                Debug.Log(eventDescription + " " + (values != null && values.Length > 0 && values[0] != null ? values[0].ToString() : string.Empty));

            // Values are cast by position. SelectAnswer and AnswerFeedbackCompleted expect an
            // AnswerItem first, and ActivateHelperOption expects a HelperGUI then a HelperOption;
            // any other type throws InvalidCastException. Unknown event names are only logged.
            switch (eventDescription)
                {
                case "SelectAnswer":
                    SelectAnswer((AnswerItem)values[0]);
                    break;

                case "AnswerFeedbackCompleted":
                    AnswerFeedbackCompleted((AnswerItem)values[0]);
                    break;

                case "ActivateHelperOption":
                    ActivateHelperOption((HelperGUI)values[0], (HelperOption)values[1]);
                    break;

                default:
                    Debug.LogWarning("PlayerEvent: " + eventDescription + " not exist");
                    break;
                }
            }

        void SelectAnswer(AnswerItem answerItem)
            {
            //block interaction until next question
            playManager.SetInteraction(false);

            //stop timer after the answer of last question is given
            if (contentManager.IsLastItem())
                timer.Stop();

            // Because the timer is stopped on the last question, that answer applies no timer
            // bonus or penalty below.
            bool isCorrect = answerItem.isCorrect;

            // A wrong answer clears perfectLevel; nothing in this state sets it back to true.
            if(isCorrect)
                gameManager.CorrectAnswer();
            else
                {
                gameManager.WrongAnswer();
                gameManager.gameSession.perfectLevel = false;
                }
            
            //play animation
            playManager.PlayCharacterAnimation(answerItem.isCorrect ? CharEmote.yes.ToString() : CharEmote.no.ToString(), 1);

            //update timer
            if (!contentManager.IsLastItem())
                AdjustTimer(isCorrect);

            //update level coins
            if (gameManager.gameSession.levelType == LevelType.standard)
                {
                // Coins change only in standard levels, matching the standard flag passed to
                // InitNewLevel.
                AdjustCoins(isCorrect);
                }

            audioManager.PlayEffectClip(0, "click", true);
            audioManager.PlayEffectClip(0.1f, isCorrect ? "correct" : "wrong", true);
            }


        /// <summary>
        /// The answer item is ignored; every finished feedback leads to the next question after a
        /// one-second wait.
        /// </summary>
        void AnswerFeedbackCompleted(AnswerItem answerItem)
            {
            //wait a little bit after each question
            NextQuestion(1);
            }


        void AdjustTimer(bool isCorrect)
            {
            // The bonus or penalty is stored as text in the reward set's misc field and parsed
            // here; text that is not an integer throws FormatException. The same value goes to the
            // timer and to the pop-up.
            int value = int.Parse(isCorrect ? gameManager.settings.ReturnRewardSet("correctTimerBonus").misc : gameManager.settings.ReturnRewardSet("wrongTimerPenalty").misc);
            timer.AdjustTimer(value, settings.debugOn);

            CollectiblePopUp popUp = popUpManager.CreatePopUpAndReturn(timerPopUpPoint, CollectibleType.Time, value);
            // The pop-up is reparented under the timer point with worldPositionStays false and
            // then centred on it.
            popUp.transform.SetParent(timerPopUpPoint, false);
            popUp.transform.localPosition = Vector2.zero;
            }


        void AdjustCoins(bool isCorrect)
            {
            gameManager.AddReward(RewardType.coins, isCorrect ? gameManager.settings.ReturnRewardSet("correctCoinBonus").coins : gameManager.settings.ReturnRewardSet("wrongCoinsPenalty").coins);
            // The coin display reads the running total from the report after AddReward.
            playManager.UpdateLevelCoins(gameManager.report.coins);
            }


        /// <summary>
        /// Looks up a reward set by name, adds it to the game manager's totals and refreshes the
        /// score display. For timerMatch, the score and coins come from the timer text: 12 gives a
        /// score of 120 and 12 coins. Text that is not an integer throws FormatException.
        /// </summary>
        void AddReward(string description, string popUpPosition)
            {
            RewardSet rewardSet = gameManager.settings.ReturnRewardSet(description);

            if (rewardSet != null)
                {
                if (description == "timerMatch")
                    {
                    int timerValue = int.Parse(timerGUI.timerValue.text);
                    rewardSet.score = timerValue * 10;
                    rewardSet.coins = timerValue;
                    }

                if (settings.debugOn)
                    Debug.Log(rewardSet.ToString());

                gameManager.AddRewardSet(rewardSet);

                //update score
                playerGUI.UpdateScoresValues(gameManager.gameSession.score, gameManager.report.coins, gameManager.report.gems);

                }
            else
                    Debug.LogWarning("RewardSet: " + description + " not found");
            }

        /// <summary>
        /// Works like AddReward but takes the reward set directly; a null set is only logged.
        /// </summary>
        void AddBonusReward(RewardSet rewardSet, Transform popUpTransform)
            {
            if (rewardSet != null)
                {
                if(settings.debugOn)
                    Debug.Log(rewardSet.ToString());

                gameManager.AddRewardSet(rewardSet);

                //update score
                playerGUI.UpdateScoresValues(gameManager.gameSession.score, gameManager.report.coins, gameManager.report.gems);
                }
            else
                Debug.LogWarning("RewardSet not found");
            }



        void ActivateHelperOption(HelperGUI helperGUI, HelperOption helperOption)
            {
            // Using any helper rules out a perfect level.
            gameManager.gameSession.perfectLevel = false;

            // The dionysus option is handled here as extra time; every other option goes to the
            // play manager.
            if (helperOption.settings.description == "dionysus")
                {
                ApplyTimerHelp(helperOption);
                playManager.HideHelperPanel();
                }

            else
                {
                playManager.ApplyHelperOption(helperGUI, helperOption);
                }
            }

        void ApplyTimerHelp(HelperOption helperOption)
            {
            // useTimeHelp later costs half the level's coins on the results screen.
            gameManager.gameSession.useTimeHelp = true;

            // The percentage is cut to an int before multiplying, and integer division truncates.
            // A timerDuration of 60 with 25.7 percent gives 60 * 25 / 100 = 15.
            int value = helpersSettings.timerSettings.timerDuration * (int)helperOption.settings.ReturnHelperOptionVariableFloat("timeBonusPercent").value / 100;

            timer.AdjustTimer(value, settings.debugOn);
            }


        public override void TimeUp()
            {
            base.TimeUp();

            Debug.Log("Time Up");

            // timeUp makes NextQuestionSeq end the level as a loss, and perfectLevel is cleared
            // along with it.
            gameManager.gameSession.timeUp = true;
            gameManager.gameSession.perfectLevel = false;

            // Interaction is switched off first, so no answer can arrive after time is up.
            playManager.SetInteraction(false);

            playManager.AnswerFeedbackCompleted(null);
            }


        public IEnumerator EndGameSeq(float delay, CompleteCondition completeCondition)
            {
            gameManager.isAnimating = true;
            // newGame is set before the wait, so the next OnStateEnter starts a fresh level.
            gameManager.gameSession.newGame = true;

            // Stored as the enum's name; the results state compares it with
            // CompleteCondition.win.ToString().
            gameManager.report.completeCondition = completeCondition.ToString();

            playManager.PlayCharacterAnimation(completeCondition == CompleteCondition.lose ? CharEmote.no.ToString()  : CharEmote.wings.ToString(), 1);
            playManager.SetIdleCharacterAnimation(false);

            yield return new WaitForSeconds(delay);

            gameManager.isAnimating = false;
            playManager.ShowPlayPanel(false);
            // Interaction is turned back on after the panel hides, so the next level does not
            // start locked.
            playManager.SetInteraction(true);

            ChangeSceneState(SceneStates.results);
            }


        public void OptionsButtonClicked()
            {
            // isAnimating is true from the start of a new level until its first question shows,
            // and again through the end sequence until results.
            if (gameManager.isAnimating)
                {
                Debug.Log("Wait for the animation to complete to open the Settings panel");
                return;//play feedback
                }

            ChangeSceneState(SceneStates.options);
            }

        public void ExitToClientScene()
            {
            // The active scene is always unloaded; assets are unloaded and the game exits only
            // when runAlone is set.
            SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());

            //Exit Game
            if (gameSettings.gameManagerSettings.runAlone)
                {
                Resources.UnloadUnusedAssets();
                menuManager.ExitGame();
                }
            }

        void InitMainPanelItems()
            {
            // The button is looked up once and cached for later entries.
            if (settingsButton == null)
                {
                settingsButton = menuManager.ReturnMenuPanelItemComponent<Transform>(settingsButton, settings.mainPanel, settings.optionsButton);
                }
            }

        public override void OnStateExit(SceneStates newState)
            {
            base.OnStateExit(newState);
            menuManager.DeActivatePanel(settings.mainPanel);
            }


        protected override MenuEvent ReturnMenuEventMethod(string description)
            {
            Debug.Log(description + " menu event");

            // Only the options button maps to a handler; other names return null, as do the other
            // lookups below.
            if(description == settings.optionsButton)
                return OptionsButtonClicked;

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
