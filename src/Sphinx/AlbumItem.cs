/*
 * One album slot that shows either an empty frame with progress text or a filled picture with its
 * localized title. Init stores the background, lets SetStatus toggle the slot and content images
 * for the chosen state, and fills whichever side is visible. Show later activates the object and
 * fades in the text or image that matches the stored state, so Init or SetStatus has to run first.
 */
using DG.Tweening;
using RalroLix.Helpers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Zenject;

namespace RalroLix.Sphinx
    {
    public class AlbumItem : MonoBehaviour
        {
        #region <<---- General Settings ---->>
        //scene items
        public Image slotImage;
        public TextMeshProUGUI slotText;
        public Image contentImage;
        public TextMeshProUGUI contentText;
        public Sprite slotSprite;

        //local variables
       [HideInInspector]
        public BackgroundItem backgroundItem;
        /// <summary>
        /// Decides which graphic Show fades in; only SetStatus sets it.
        /// </summary>
        AlbumItemState currentState;

        //injected variables
        Localization localization;
        #endregion

        #region <<---- Scene Functions ---->>
        //injected variables
        [Inject]
        public void Construct(Localization localization)
            {
            this.localization = localization;
            }


        public void Init(LevelData levelData, BackgroundItem backgroundItem, AlbumItemState albumItemState)
            {
            this.backgroundItem = backgroundItem;

            SetStatus(albumItemState);

            if (albumItemState == AlbumItemState.filled)
                {
                contentText.UpdateText(localization.Txt(backgroundItem.titleKey));
                contentImage.UpdateSprite(backgroundItem.sprite);
                }
            else
                {
                // Without level data, both unit and lessons become 0.
                UpdateSlotText((levelData != null ? levelData.unitId.ToString() : "0"), levelData != null ? levelData.lessons.ToString() : "0");
                }
            }


        public void SetStatus(AlbumItemState albumItemState)
            {
            currentState = albumItemState;

            slotImage.gameObject.SetActive(currentState == AlbumItemState.empty);
            contentImage.gameObject.SetActive(currentState == AlbumItemState.filled);

            // Forces the canvas layout to rebuild right away after the images are toggled.
            Canvas.ForceUpdateCanvases();
            }


        public void UpdateSlotText(string unit, string lessons)
            {
            // A null or empty lessons string picks the complete-bonus text instead of
            // complete-levels. Either format string receives unit and lessons as arguments 0 and
            // 1.
            if (slotText != null)
                slotText.UpdateText(string.Format(Tools.IsNullOrEmpty(lessons) ? localization.Txt("complete-bonus") : localization.Txt("complete-levels"), unit, lessons));
            }


        public void Show(bool enable, float itemShowDuration = 0.3f)
            {
            // Hiding only deactivates the object; no fade-out is played.
            gameObject.SetActive(enable);

            if (enable)
                {
                if (currentState == AlbumItemState.empty)
                    slotText.CrossFadeAlphaFixed(1, itemShowDuration, true);
                else if (currentState == AlbumItemState.filled)
                    contentImage.CrossFadeAlphaFixed(1, itemShowDuration, true);
                }
            }

        #endregion

        #region <<---- Local Functions ---->>
        public override string ToString()
            {
            // Needs Init to have set backgroundItem first.
            return backgroundItem.id.ToString();
            }
        #endregion
        }
    }
