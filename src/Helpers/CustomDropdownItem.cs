/*
 * Init sets up the entry. It stores the settings and adds a Button and a TextMeshProUGUI to the
 * item's own GameObject, showing settings.text. The button and label fields stay null until Init
 * has run.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace RalroLix.Helpers
{
    /// <summary>
    /// One entry of a CustomDropdownList: a button showing the entry's text.
    /// </summary>
    public class CustomDropdownItem : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public string text;

            public Settings(string text)
            {
                this.text = text;
            }
        }

        public Settings settings;
        public Button button;
        public TextMeshProUGUI label;

        public void Init(Settings settings)
        {
            this.settings = settings;
            button = gameObject.AddComponent<Button>();
            label = gameObject.AddComponent<TextMeshProUGUI>();
            label.text = settings.text;
        }
    }
}
