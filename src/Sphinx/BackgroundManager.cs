/*
 * Shows a background picture with a title and a scrollable description, fades it from gray to
 * color, then reveals the back and collection buttons. ResetBackground runs first: it looks up a
 * BackgroundItem by id, fills in the sprite and texts, and puts the image into the gray state at
 * the in-game alpha. FadeInBackground then runs the timed reveal. The gray level is one float
 * property on this object's own copy of the starting material, read and written through
 * GetGrayValue and SetGrayValue. The inGame flag stored by ResetBackground decides whether the
 * description appears and where the back button leads.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RalroLix.Helpers;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using TMPro;

namespace RalroLix.Sphinx
{
    public class BackgroundManager : MonoBehaviour
    {
        public Image backgroundImage;
        public TextMeshProUGUI titleTxt;
        public Image descriptionPanel;
        public TextMeshProUGUI descriptionTxt;
        public GameObject collectionButton;
        public GameObject backButton;
        public ScrollGUI scrollGUI;
        public List<BackgroundItem> backgroundItems = new List<BackgroundItem>();
        public Settings settings = new Settings();

        /// <summary>
        /// Read only by BackButtonClicked, and only when inGame is true, to pick which player event
        /// is sent.
        /// </summary>
        public bool completedCollectionForFirstTime = false;
        /// <summary>
        /// Set on every ResetBackground call; FadeBackground and BackButtonClicked read it later.
        /// </summary>
        bool inGame = false;
        /// <summary>
        /// Holds the result of the last lookup, or null when the id was not found; FadeBackground
        /// reads its fxItem.
        /// </summary>
        BackgroundItem activeBackgroundItem = null;
        /// <summary>
        /// Material copy made in InitMaterial, so gray changes affect this image only and not the
        /// shared startingMaterial asset.
        /// </summary>
        Material tempMaterial = null;

        SceneStateManager sceneStateManager;
        AnimHelper animHelper;
        Localization localization;
        FxManager fxManager;
        MenuManager menuManager;

        /// <summary>
        /// Inspector-tuned timings and names. The fade length follows from the step value and step
        /// delay, and the button delay is added on top of the description timing.
        /// </summary>
        [Serializable] 
        public class Settings
        {
            public bool debugOn = false;
            public string spriteBaseName;
            public string materialPropertyName;
            public float ingameColorAlpha = 0f;
            public float fadeBackgroundDelay = 0f;
            public float fadeColorStepValue = 0f;
            public float fadeColorStepDelay = 0f;
            public float fadeColorEndDelay = 0f;
            public bool showDescriptionOnWin = false;
            public float descriptionAlpha = 0f;
            public float fadeDescriptionDuration = 0f;
            public float ButtonShowDelay = 0f;
            public float fadeOutAudioFxStep = 0f;

            public Material startingMaterial = null;
            public string collectionPanel;
        }

        /// <summary>
        /// Runs at injection time and builds the material at once, so backgroundImage and
        /// settings.startingMaterial must already be assigned when the container injects this
        /// component.
        /// </summary>
        [Inject]
        public void Construct(SceneStateManager sceneStateManager, AnimHelper animHelper, Localization localization, FxManager fxManager, MenuManager menuManager)
        {
            this.sceneStateManager = sceneStateManager;
            this.animHelper = animHelper;
            this.localization = localization;
            this.fxManager = fxManager;
            this.menuManager = menuManager;
            InitMaterial();
        }

        void InitMaterial()
        {
            tempMaterial = new Material(settings.startingMaterial);
            backgroundImage.material = tempMaterial;
        }

        /// <summary>
        /// Puts the view into a known start state: it activates the object, hides all parts, loads
        /// the item's content and resets the gray value and alpha before showing the background
        /// again.
        /// </summary>
        public void ResetBackground(int id, bool inGame = true)
        {
            this.inGame = inGame;

            gameObject.SetActive(true);

            ShowBackground(false);
            ShowTitleText(false);
            ShowDescription(false);
            HideButtons();            

            // For an unknown id the item is null and a warning is logged; the sprite and texts
            // keep whatever the previous item set.
            activeBackgroundItem = ReturnBackgroundById(id);

            if (activeBackgroundItem != null)
            {
                UpdateBackgroundSprite(activeBackgroundItem.sprite);
                UpdateTitleText(localization.Txt(activeBackgroundItem.titleKey));
                UpdateDescriptionText(localization.Txt(activeBackgroundItem.descriptionKey));
            }
            else
            {
                Debug.LogWarning("BackgroundItem with id: " + id + " missing");
            }

            // Jumps straight to full gray with no fade, so the next FadeInBackground always starts
            // from 1.0.
            SetBackgroundColorStateImmediate(ColorState.gray);
            SetBackgroundAlpha(settings.ingameColorAlpha);

            ShowBackground(true);
        }

        public void ShowBackground(bool enable)
        {
            if (backgroundImage != null) backgroundImage.gameObject.SetActive(enable);
        }

        public void ShowTitleText(bool enable)
        {
            if (titleTxt != null) titleTxt.gameObject.SetActive(enable);
        }

        public void ShowDescription(bool enable)
        {
            scrollGUI.ToggleImmediate(enable);
            descriptionTxt.gameObject.SetActive(enable);
        }

        public void UpdateBackgroundSprite(Sprite sprite)
        {
            Tools.UpdateSprite(backgroundImage, sprite);
        }

        /// <summary>
        /// Gray = 1.0f, Colored = 0.0f
        /// </summary>
        public void SetBackgroundColorStateImmediate(ColorState colorState)
        {
            SetGrayValue((colorState == ColorState.gray) ? 1.0f : 0.0f);
        }

        public void SetBackgroundAlpha(float alpha)
        {
            backgroundImage.color = Tools.SetColorAlpha(backgroundImage.color, alpha);
        }

        public void FadeInBackground()
        {
            StartCoroutine(FadeBackground(settings.fadeBackgroundDelay));
        }

        /// <summary>
        /// Runs on this MonoBehaviour, so deactivating the object stops the wait. The sprite and
        /// text fades are handed to MainThreadDispatcher and go on regardless.
        /// </summary>
        IEnumerator FadeBackground(float startDelay)
        {
            yield return new WaitForSeconds(startDelay);

            FadeBackgroundSprite(ColorState.colored);

            // This is the time one full gray-to-color pass takes, for example a step of 0.05 with
            // a step delay of 0.02 gives 20 steps times 0.02 = 0.4 seconds.
            float fadeColorDuration = (1.0f / settings.fadeColorStepValue) * settings.fadeColorStepDelay;

            float titleFadeDelay = 0.0f;
            FadeGraphicWithDelay(titleFadeDelay, titleTxt, 1.0f, fadeColorDuration, false);

            float colorFadeDelay = 0.1f;
            animHelper.FadeImage(backgroundImage, 0.0f, colorFadeDelay, true, 1.0f);

            // The effect plays only when the item names one; an empty or null fxItem skips it.
            if (!Tools.IsNullOrEmpty(activeBackgroundItem.fxItem))
            {
                fxManager.PlayFx(activeBackgroundItem.fxItem);
            }

            float descriptionStartDelay = fadeColorDuration + settings.fadeColorEndDelay;
            // The description always shows outside the game, and inside the game only when
            // showDescriptionOnWin is set.
            bool showDescription = settings.showDescriptionOnWin || !inGame;

            if (showDescription)
            {
                scrollGUI.Toggle(descriptionStartDelay, true);

                FadeGraphicWithDelay(descriptionStartDelay, descriptionTxt, 1.0f, settings.fadeDescriptionDuration, false);
            }

            // Buttons wait for the color fade, the end delay, the description fade when shown, and
            // the button delay, e.g. 0.4 + 0.5 + 1.0 + 0.3 = 2.2 seconds; without the description
            // it is 1.2.
            float totalDelay = descriptionStartDelay + ((showDescription) ? settings.fadeDescriptionDuration : 0.0f) + settings.ButtonShowDelay;

            ShowButtonsDelayed(totalDelay, true, inGame);
        }


        /// <summary>
        /// Started on MainThreadDispatcher, not on this component, so it keeps running when this
        /// object is disabled.
        /// </summary>
        public void FadeBackgroundSprite(ColorState colorState)
        {
            MainThreadDispatcher.StartCoroutine(FadeBackgroundSpriteSeq(colorState));
        }

        /// <summary>
        /// 1.0f = Gray, 0.0f = Colored
        /// </summary>
        IEnumerator FadeBackgroundSpriteSeq(ColorState colorState)
        {
            // Each step moves the value by fadeColorStepValue and waits fadeColorStepDelay. A loop
            // stops on the first value past its bound, so it can overshoot, e.g. step 0.3 from 1.0
            // ends near -0.2.
            if (colorState == ColorState.gray)
            {
                while (GetGrayValue() < 1.0f)
                {
                    SetGrayValue(GetGrayValue() + settings.fadeColorStepValue);

                    yield return new WaitForSeconds(settings.fadeColorStepDelay);
                }
            }
            else
            {
                while (GetGrayValue() > 0.0f)
                {
                    SetGrayValue(GetGrayValue() - settings.fadeColorStepValue);

                    yield return new WaitForSeconds(settings.fadeColorStepDelay);
                }
            }
        }

        public void UpdateTitleText(string txt)
        {
            Tools.UpdateText(titleTxt, txt);
        }

        public void UpdateDescriptionText(string txt)
        {
            Tools.UpdateText(descriptionTxt, txt);
        }

        public void FadeGraphicWithDelay(float delay, Graphic graphic, float alpha, float duration, bool ignoreTimeScale)
        {
            MainThreadDispatcher.StartCoroutine(FadeGraphicSeq(delay, graphic, alpha, duration, ignoreTimeScale));
        }

        /// <summary>
        /// Once the delay has passed, the object is set active only for a positive target alpha, so
        /// fading to 0 hides it at once before the cross-fade is applied.
        /// </summary>
        IEnumerator FadeGraphicSeq(float delay, Graphic graphic, float alpha, float duration, bool ignoreTimeScale)
        {
            yield return new WaitForSeconds(delay);

            graphic.gameObject.SetActive(alpha > 0.0f);
            graphic.CrossFadeAlphaFixed(alpha, duration, ignoreTimeScale);
        }

        void HideButtons()
        {
            backButton.SetActive(false);
            collectionButton.SetActive(false);
        }

        void ShowButtonsDelayed(float delay, bool enable, bool inGame)
        {
            // This object and the string ShowButtonCompleted are passed along with both buttons;
            // the enable flag is forwarded, while the inGame parameter is not used here.
            animHelper.ActivateGameObjectsDelayed(delay, 0.0f, enable, gameObject, "ShowButtonCompleted", backButton, collectionButton);
        }

        public void ShowButtonCompleted()
        {
            
        }

        /// <summary>
        /// Clears effects and hides the view before switching the scene state to the collection.
        /// </summary>
        public void CollectionButtonClicked()
        {
            DisableBackground();

            sceneStateManager.ChangeState(SceneStates.collection);
        }

        public void BackButtonClicked()
        {
            DisableBackground();

            menuManager.PlayDefaultUIButtonSound();

            // In game the event name depends on completedCollectionForFirstTime; outside the game
            // the collection panel is activated instead.
            if (inGame)
            {
                sceneStateManager.PlayerEvents((completedCollectionForFirstTime) ? "CompletedCollectionForFirstTime" : "ToLevelSelection");
            }
            else
            {
                menuManager.ActivatePanel(settings.collectionPanel, false, true);
            }
        }

        public void DisableBackground()
        {
            fxManager.ClearFx();

            ShowBackground(false);
            HideButtons();
        }

        /// <summary>
        /// Reads the property named by settings.materialPropertyName on the image's material, which
        /// is the copy set by InitMaterial.
        /// </summary>
        float GetGrayValue()
        {
            return backgroundImage.material.GetFloat(settings.materialPropertyName);
        }

        void SetGrayValue(float value)
        {
            backgroundImage.material.SetFloat(settings.materialPropertyName, value);
        }

        /// <summary>
        /// Returns the first item in list order whose id matches, so among duplicate ids only the
        /// earliest counts; it returns null when none matches.
        /// </summary>
        public BackgroundItem ReturnBackgroundById(int id)
        {
            return (from item in backgroundItems 
                    where item.id == id 
                    select item).FirstOrDefault();
        }   
    }

    [Serializable] 
    public class BackgroundItem
    {
        public int id;
        public string titleKey;
        public string descriptionKey;
        public Sprite sprite;
        public string fxItem;
    }
}
