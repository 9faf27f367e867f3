/*
 * One group of helper options with its own confirmation panel. A click on an option arrives
 * through HelperOptionTriggered, which closes the panels of other groups via HelperManager and
 * asks for confirmation. A yes from ConfirmPanel returns as HelperOptionActivated, which hides the
 * option's button and hands the option to HelperManager. HelperManager also switches the whole
 * group on and off and toggles which unused options can be pressed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class HelperGUI : MonoBehaviour
    {
        public HelperManager helperManager;
        public List<HelperOption> helperOptions = new List<HelperOption>();
        public ConfirmPanel confirmPanel;

        public Settings settings = new Settings();

        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool initAtStart;
            public string description;
            public string titleTxt;
            /// <summary>
            /// Mirrors the group's active state; HelperManager touches only groups with this flag
            /// set.
            /// </summary>
            public bool enable;
            public bool available;
        }

        protected AudioManager audioManager;

        [Inject]
        public void Construct(AudioManager audioManager)
        {
            this.audioManager = audioManager;
        }

        public void Enable(bool enable)
        {
            settings.enable = enable;

            gameObject.SetActive(enable);

            // Enabling shows every option button again, used ones included, and starts with the
            // panel closed.
            if (enable)
            {
                InitOptions();
                confirmPanel.ShowPanel(false);
            }
        }

        public void InitOptions()
        {
            foreach (HelperOption item in helperOptions)
            {
                if (item != null)
                {
                    item.ShowButton(true);
                }
            }
        }

        public void HelperOptionTriggered(HelperOption helperOption)
        {
            audioManager.PlayEffectClip(0f, "click", true);

            // Runs before the panel is filled, so that only one group's confirmation is open at a
            // time.
            helperManager.DisableOtherConfirmations(this, helperOption);

            if (settings.debugOn)
            {
                Debug.Log("Request Confirmation for HelperOption: " + helperOption.settings.description);
            }

            confirmPanel.UpdateContent(helperOption);
            confirmPanel.ShowConfirmButtons(true);
            confirmPanel.ShowPanel(true);
        }

        public void HelperOptionActivated(HelperOption helperOption)
        {
            if (settings.debugOn)
            {
                Debug.Log("Activate HelperOption: " + helperOption.settings.description);
            }

            // Hiding clears the option's enable flag, which marks it used for
            // ShowRemainingHelperOptions until the next Enable(true) shows it again.
            helperOption.ShowButton(false);

            helperManager.ActivateHelperOption(this, helperOption);
        }

        public void ShowRemainingHelperOptions(bool enable)
        {
            foreach (HelperOption item in helperOptions)
            {
                // Only unused options change availability; used options stay hidden.
                if (item != null && item.settings.enable)
                {
                    item.SetAvailable(enable);
                }
            }
        }

        void CheckReferences()
        {
            if (confirmPanel == null)
            {
                confirmPanel = GetComponentInChildren<ConfirmPanel>();
            }

            if (helperOptions == null)
            {
                // Rebuilt from child components only when the list is null.
                helperOptions = Tools.ChildListMonoBehaviour<HelperOption>(transform);
            }
        }

        public HelperOption ReturnHelperOption(string description)
        {
            // Null when no option has that description.
            return helperOptions.FirstOrDefault(item => item.settings.description == description);
        }
    }
}
