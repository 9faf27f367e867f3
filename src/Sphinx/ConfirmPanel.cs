/*
 * A panel that either asks the player to confirm a helper option with yes and no buttons, or shows
 * the outcome as text or an image with an optional ok button. UpdateContent stores the option that
 * YesButtonTriggered later hands to the owning HelperGUI, and NoButtonTriggered closes the panel
 * and forgets it. Text and image share the panel, and each update switches which of the two is
 * visible.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class ConfirmPanel : MonoBehaviour
    {
        public TextMeshProUGUI messageTxt;
        public Image infoImage;
        public Button yesButton;
        public Button noButton;
        public Button okButton;
        public HelperGUI helperGUI;

        [HideInInspector]
        public HelperOption currentHelperOption;

        Localization localization;
        AudioManager audioManager;

        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
        }

        [Inject]
        public void Construct(Localization localization, AudioManager audioManager)
        {
            this.localization = localization;
            this.audioManager = audioManager;
        }

        public void UpdateContent(HelperOption helperOption)
        {
            currentHelperOption = helperOption;

            UpdateMessage(localization.Txt(helperOption.settings.confirmationTxtKey));
        }

        public void ShowPanel(bool enable)
        {
            if (settings.debugOn)
            {
                Debug.Log("Show Confirmation panel: " + enable);
            }

            this.gameObject.SetActive(enable);
        }

        public void ShowConfirmButtons(bool enable)
        {
            // Requires yesButton and noButton to be assigned.
            yesButton.gameObject.SetActive(enable);
            noButton.gameObject.SetActive(enable);
        }

        void SetInfoType(bool isText)
        {
            // Text and image exclude each other: when both are assigned, exactly one is active
            // after each call.
            if (messageTxt != null)
            {
                messageTxt.gameObject.SetActive(isText);
            }

            if (infoImage != null)
            {
                infoImage.gameObject.SetActive(!isText);
            }
        }

        public void UpdateMessage(string txt)
        {
            SetInfoType(true);

            if (messageTxt != null)
            {
                messageTxt.UpdateText(txt);
            }
        }

        public void UpdateImage(Sprite sprite)
        {
            SetInfoType(false);

            if (infoImage != null)
            {
                infoImage.sprite = sprite;
            }
        }

        public void ShowOkButton(bool enable)
        {
            if (okButton != null)
            {
                okButton.gameObject.SetActive(enable);
            }
        }

        public void YesButtonTriggered()
        {
            if (settings.debugOn)
            {
                Debug.Log("Accept confirmation");
            }

            audioManager.PlayEffectClip(0f, "click", true);

            // The click sound plays before activation, and this method itself leaves the panel
            // open.
            helperGUI.HelperOptionActivated(currentHelperOption);
        }

        public void NoButtonTriggered()
        {
            if (settings.debugOn)
            {
                Debug.Log("Cancel confirmation");
            }

            audioManager.PlayEffectClip(0f, "click", true);

            ShowPanel(false);

            // Cleared after closing so that a later yes cannot act on a cancelled option.
            currentHelperOption = null;
        }

        public bool IsOpen()
        {
            // Open means that the panel's own GameObject is active; HelperManager uses this to
            // close the panels of other groups.
            return this.gameObject.activeSelf;
        }
    }
}
