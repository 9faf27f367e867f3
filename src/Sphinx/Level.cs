/*
 * Defines two serializable text records, SelectionButtonText and TextDescription, and Level, a
 * MonoBehaviour that shows one level entry in a lesson list. Level holds the static LevelData and
 * the player's LevelSavedData. Zenject supplies LevelManager and Localization through Construct.
 * UpdateGUI turns those two records into localized lesson or challenge text, lock visuals and a
 * status sprite. Clicks go back to LevelManager with the Level itself, so the manager decides what
 * a selection does.
 */
using System;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using RalroLix.Helpers;
using UniRx;
using UniRx.Triggers;
using Zenject;
namespace RalroLix.Sphinx
{
    [Serializable]    
    public class SelectionButtonText
    {
        public TextMeshProUGUI textMesh;
        public string description;
        public string textKey;
        public string captionText;
    }

    [Serializable]
    public class TextDescription
    {
        public string description;
        public string text;

        public TextDescription()
        {
        }

        /// <summary>
        /// Stores both values as given, with no null check.
        /// </summary>
        public TextDescription(string description, string text)
        {
            this.description = description;
            this.text = text;
        }
    }

    public class Level : MonoBehaviour
    {
        public LevelData levelData = new LevelData();
        public LevelSavedData levelSavedData = new LevelSavedData();

        public TextMeshProUGUI unitTxt;
        public TextMeshProUGUI lessonTxt;
        public TextMeshProUGUI challengeTxt;
        public Button lessonButton;
        public Image statusImage;
        public Image lockImage;
        public GameObject unlockCoins;
        public LevelManager levelManager;
        public Unit unit;

        /// <summary>
        /// Set only by Construct, and UpdateGUI reads it, so Zenject injection must run before the
        /// GUI is updated.
        /// </summary>
        Localization localization;

        [Inject]
        public void Construct(LevelManager levelManager, Localization localization)
        {
            this.levelManager = levelManager;
            this.localization = localization;            
        }

        /// <summary>
        /// Compares the type string with the LevelType enum name, so the two must match exactly. A
        /// standard level gets the localized lessons label with the lesson count on a new line. Any
        /// other type gets the challenge label plus the unit id, and shows the lock image and coin
        /// object only while the saved data is locked.
        /// </summary>
        public void UpdateGUI()
        {
            // set visible LessonText only if standard lesson
            if (levelData.type == LevelType.standard.ToString())
            {
                lessonTxt.text = localization.Txt("lessons") + "\n" + levelData.lessons;
            }
            else
            {
                challengeTxt.text = localization.Txt("challenge") + " " + levelData.unitId;
                lockImage.gameObject.SetActive(levelSavedData.locked);
                unlockCoins.SetActive(levelSavedData.locked);
            }

            UpdateStatusImage();
        }

        void UpdateStatusImage()
        {
            // The image is shown only for the completed or completedPerfect statuses, as checked
            // by CheckEnum. Its sprite changes only for standard levels, taken from the settings
            // entry for the difficulty the level was completed on. If no entry matches, the
            // current sprite is kept.
            bool showIt = EnumExtensions.CheckEnum<LevelStatus>(levelSavedData.status, LevelStatus.completed, LevelStatus.completedPerfect);
            statusImage.gameObject.SetActive(showIt);
            if (showIt && levelData.type == LevelType.standard.ToString())            
            {
                var set = levelManager.settings.ReturnCompletionSet(levelSavedData.completedDifficulty);
                if (set != null)
                {
                    statusImage.sprite = set.sprite;
                }             
            }
        }

        /// <summary>
        /// Wired to the level's button. It needs levelManager to be injected first.
        /// </summary>
        public void LevelButtonClicked()
        {
            levelManager.LevelButtonClicked(this);
        }
    }
}
