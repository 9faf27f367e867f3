/*
 * Presents one level's play screen: it resets the level GUI for a new level, shows each question
 * with its answers and helper options, and forwards player actions to the scene state manager as
 * named events. ShowNextQuestion remembers the current question so later helper requests can show
 * its image. The sphinx character's reactions go to its animator as trigger events, and an image
 * object blocks input while it is active.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Zenject;
using TMPro;
using UnityEngine.UI;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class PlayManager : MonoBehaviour
    {

        [Serializable]

        public class Settings
        {
            public bool debugOn;
            
        }

        public MenuPanel playPanel;
        /// <summary>
        /// Interaction is blocked while this object is active.
        /// </summary>
        public Image interactionBlocker;
        

        public CharacterAnimator sphinxAnimator;
        public Transform timerParticleTarget;

        QuestionData currentQuestionData;
        /// <summary>
        /// Public for the inspector, but Construct overwrites it with the injected instance.
        /// </summary>
        public QuestionGUI questionGUI;
        AnswerGUI answerGUI;
        LevelGUI levelGUI;

        SceneStateManager sceneStateManager;
        GameManager gameManager;
        HelperManager helperManager;

        public Settings settings = new Settings();

        [Inject]
        public void Construct(Settings settings, QuestionGUI questionGUI, AnswerGUI answerGUI, LevelGUI levelGUI, SceneStateManager sceneStateManager, GameManager gameManager, HelperManager helperManager)
        {
            this.settings = settings;
            this.questionGUI = questionGUI;
            this.answerGUI = answerGUI;
            this.levelGUI = levelGUI;
            this.sceneStateManager = sceneStateManager;
            this.gameManager = gameManager;
            this.helperManager = helperManager;
        }

        /// <summary>
        /// Sets texts and helpers, hides the question scroll and the answers at once, then shows
        /// the panel with idle animations on, so the first question appears on a clear screen.
        /// </summary>
        public void InitNewLevel(LevelData levelData, bool enableHelpers)
        {
            UpdateLevelTexts(levelData);
            EnableHelpers(enableHelpers);
            questionGUI.ToggleScrollImmediate(false);
            answerGUI.DeActivateAnswerItems();
            ShowPlayPanel(true);
            SetIdleCharacterAnimation(true);
        }

        public void ShowPlayPanel(bool enable)
        {
            playPanel.gameObject.SetActive(enable);
        }

        public void UpdateLevelTexts(LevelData levelData)
        {
            levelGUI.InitLevelTexts(levelData);
        }

        public void EnableHelpers(bool enable)
        {
           helperManager.EnableHelpers(enable);
        }

        public void ShowNextQuestion(QuestionData questionData, int curQuestionNumber)
        {
            currentQuestionData = questionData;

            questionGUI.ShowNextQuestion(true, questionData.questionText, curQuestionNumber);
            answerGUI.UpdateAnswers(questionData.answers);
            answerGUI.ShowAnswerItems(true);

            levelGUI.UpdateCurrentQuestionNumberText(curQuestionNumber);

            // Helper options and the helper image are only refreshed for standard levels; other
            // level types keep whatever helper state they already had.
            if (gameManager.gameSession.levelType == LevelType.standard)
            {
                helperManager.ShowRemainingHelperOptions(true);
                helperManager.UpdateImageOption(questionData.helperImage);
            }
        }

        public void SetInteraction(bool enable)
        {
            interactionBlocker.gameObject.SetActive(!enable);
        }

        public void SelectAnswer(AnswerItem answerItem)
        {
            // The chosen answer item is the payload of the "SelectAnswer" event.
            sceneStateManager.PlayerEvents("SelectAnswer", answerItem);
        }

        public void ClearCharacterAnimation()
        {
            sphinxAnimator.ClearAnimation();
        }

        public void AddCharacterAnimation(string trigger, int repeats)
        {
            // Hands the trigger to AddTriggerAnimationEvent, whereas PlayCharacterAnimation uses
            // PlayTriggerAnimationEvent.
            sphinxAnimator.AddTriggerAnimationEvent(new TriggerAnimationEvent(trigger, repeats));
        }

        public void PlayCharacterAnimation(string trigger, int repeats)
        {
            sphinxAnimator.PlayTriggerAnimationEvent(new TriggerAnimationEvent(trigger, repeats));
        }

        public void SetIdleCharacterAnimation(bool enable)
        {
            // Changes the animator's own setting rather than starting or stopping an animation
            // directly.
            sphinxAnimator.settings.useIdleAnimations = enable;
        }

        public void AnswerFeedbackCompleted(AnswerItem answerItem)
        {
            // The question and answers are hidden and the helper panel closed before the event is
            // raised, so the next state starts from an empty board.
            questionGUI.ShowNextQuestion(false, null, 0);
            answerGUI.ShowAnswerItems(false);
            helperManager.HideInformationPanel();
            sceneStateManager.PlayerEvents("AnswerFeedbackCompleted", answerItem);
        }

        public void ApplyHelperOption(HelperGUI helperGUI, HelperOption helperOption)
        {
            answerGUI.ApplyHelperOption(helperGUI, helperOption);
            // Every applied helper option also queues one "look" reaction from the character.
            AddCharacterAnimation("look", 1);
        }

        public void ShowHelperPanelInformation(HelperGUI helperGUI, HelperOption helperOption, AnswerItem answerItem)
        {
            helperManager.ShowInformationPanelMessage(helperGUI, helperOption, answerItem);
        }

        public void HideHelperPanel()
        {
            helperManager.HideInformationPanel();
        }

        public void ShowHelperPanelImage(HelperGUI helperGUI, HelperOption helperOption)
        {
            // Uses the question stored by ShowNextQuestion, so that method must have run first.
            helperManager.ShowInformationPanelImage(helperGUI, helperOption, currentQuestionData.helperImage);
        }

        public void UpdateLevelCoins(int coins)
        {
            levelGUI.UpdateLevelCoins(coins);
        }

        public void TimeUp()
        {
            // Time running out is reported straight to the scene state manager.
            sceneStateManager.TimeUp();
        }
    }
}
