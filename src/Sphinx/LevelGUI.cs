/*
 * Shows the level header: the unit number, lesson label and value, level coins, and a question
 * counter. InitLevelTexts must run first, since it stores the question total that
 * UpdateCurrentQuestionNumberText prints.
 */
using UnityEngine;
using TMPro;
using Zenject;
using DG.Tweening;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class LevelGUI : MonoBehaviour
    {
        public TextMeshProUGUI unitValueTxt;
        public TextMeshProUGUI lessonTitleTxt;
        public TextMeshProUGUI lessonValueTxt;
        public GameObject levelCoinsParent;
        public TextMeshProUGUI levelCoinsValueTxt;
        public TextMeshProUGUI questionNumberTxt;

        public TimerGUI timerGUI;

        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public string questionNumberSeparator;
        }

        int totalQuestions;

        Localization localization;

        [Inject]
        public void Construct(Settings settings, TimerGUI timerGUI, Localization localization)
        {
            // Settings and timer are always replaced by the injected ones.
            this.settings = settings;
            this.timerGUI = timerGUI;
            this.localization = localization;
        }

        public void InitLevelTexts(LevelData levelData)
        {
            totalQuestions = levelData.questions.Count;

            unitValueTxt.UpdateText(levelData.unitId.ToString());
            // An empty lessons string marks a bonus level: the labels become the bonus and
            // challenge texts instead of the lessons label and the lessons value.
            lessonTitleTxt.UpdateText(levelData.lessons.IsNullOrEmpty() ? localization.Txt("bonus") : localization.Txt("lessons"));
            lessonValueTxt.UpdateText(levelData.lessons.IsNullOrEmpty() ? localization.Txt("challenge") : levelData.lessons);

            // Coins show only when the type string equals the name of LevelType.standard, and the
            // count restarts at 0.
            ShowLevelCoins(levelData.type == LevelType.standard.ToString());
            UpdateLevelCoins(0);
        }

        public void UpdateCurrentQuestionNumberText(int currentQuestionNumber)
        {
            // With separator "/" and 10 questions, question 3 reads "3/10".
            questionNumberTxt.UpdateText(currentQuestionNumber + settings.questionNumberSeparator + totalQuestions);
        }

        public void ShowLevelCoins(bool enable)
        {
            levelCoinsParent.SetActive(enable);
        }

        public void UpdateLevelCoins(int value)
        {
            levelCoinsValueTxt.text = value.ToString();
        }
    }
}
