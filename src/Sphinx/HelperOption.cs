/*
 * One lifeline button. Its Settings hold the description used to dispatch the lifeline,
 * localization keys for its label and confirmation text, and named number and text-key variables
 * looked up by description. The enable flag decides whether the button exists on screen and is
 * cleared once the option is used, while available decides whether it can be pressed. Each change
 * rewrites the whole UI, and a click is forwarded to the parent group.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using UnityEngine.UI;
using TMPro;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class HelperOption : MonoBehaviour
    {
        public Button button;
        public TextMeshProUGUI labelTxt;
        public HelperGUI parentGUI;

        [System.Serializable]
        public class Settings
        {
            public string description;
            public string titleTxtKey;
            public string confirmationTxtKey;

            public bool enable;
            public bool available;
            public List<HelperOptionVariableFloat> helperOptionVariableFloats = new List<HelperOptionVariableFloat>();
            public List<HelperOptionVariableString> helperOptionVariableTextKeys = new List<HelperOptionVariableString>();

            /// <summary>
            /// Returns the first variable with that description, or null, so callers reading .value
            /// need the variable to exist.
            /// </summary>
            public HelperOptionVariableFloat ReturnHelperOptionVariableFloat(string description)
            {
                return helperOptionVariableFloats.FirstOrDefault(variable => variable.description == description);
            }

            public HelperOptionVariableString ReturnHelperOptionVariableTextKey(string description)
            {
                return helperOptionVariableTextKeys.FirstOrDefault(variable => variable.description == description);
            }
        }

        [System.Serializable]
        public class HelperOptionVariableFloat
        {
            public string description;
            public float value;
        }

        [System.Serializable]
        public class HelperOptionVariableString
        {
            public string description;
            public string value;
        }

        public Settings settings = new Settings();

        Localization localization;

        [Inject]
        public void Construct(Localization localization)
        {
            this.localization = localization;
        }

        public void ShowButton(bool enable)
        {
            settings.enable = enable;
            // Every setter refreshes the whole UI rather than only the field it changed.
            UpdateUI();
        }

        public void SetAvailable(bool enable)
        {
            settings.available = enable;
            UpdateUI();
        }

        public void UpdateUI()
        {
            // The enable flag drives the GameObject itself, so a used option vanishes rather than
            // greying out.
            this.gameObject.SetActive(settings.enable);

            if (labelTxt != null)
            {
                // The label is localized again on every refresh, so a language change shows after
                // the next state change.
                labelTxt.UpdateText(localization.Txt(settings.titleTxtKey));
            }

            if (button != null)
            {
                button.interactable = settings.available;
            }
        }

        public void ButtonTriggered()
        {
            parentGUI.HelperOptionTriggered(this);
        }
    }
}
