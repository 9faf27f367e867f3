using System;
using System.Linq;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Shows and hides the MenuPanel children by GameObject name and keeps the name of the panel
    /// that has the focus.
    /// </summary>
    public class MenuManager : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public AudioClip defaultUIButtonClip;
        }

        public Settings settings = new Settings();
        public string activePanel;

        AudioManager audioManager;

        [Inject]
        public void Construct(Settings settings, AudioManager audioManager)
        {
            this.settings = settings;
            this.audioManager = audioManager;
        }

        /// <summary>
        /// Main panels pass closeOthers and replace every other panel; overlays open over the
        /// current one. makeActive gives the panel the focus.
        /// </summary>
        public void ActivatePanel(string panelName, bool closeOthers, bool makeActive)
        {
            if (settings.debugOn)
            {
                Debug.Log("ActivatePanel: " + panelName);
            }

            MenuPanel panel = ReturnPanel(panelName);

            if (closeOthers)
            {
                foreach (MenuPanel other in GetComponentsInChildren<MenuPanel>(true))
                {
                    if (other != panel)
                    {
                        other.gameObject.SetActive(false);
                    }
                }
            }

            if (panel != null)
            {
                panel.gameObject.SetActive(true);
            }

            if (makeActive)
            {
                activePanel = panelName;
            }
        }

        public void ClosePanel(string panelName)
        {
            DeActivatePanel(panelName);
        }

        public void DeActivatePanel(string panelName)
        {
            MenuPanel panel = ReturnPanel(panelName);

            if (panel != null)
            {
                panel.gameObject.SetActive(false);
            }

            if (activePanel == panelName)
            {
                activePanel = null;
            }
        }

        public void SetActivePanel(string panelName)
        {
            activePanel = panelName;
        }

        public void CloseActivePanel()
        {
            DeActivatePanel(activePanel);
        }

        public void ExitGame()
        {
            Application.Quit();
        }

        public void PlayDefaultUIButtonSound()
        {
            audioManager.PlayUIClip(settings.defaultUIButtonClip);
        }

        /// <summary>
        /// Returns current when it is set; otherwise T on the GameObject named itemName anywhere
        /// under the panel, inactive objects included, or null.
        /// </summary>
        public T ReturnMenuPanelItemComponent<T>(T current, string panelName, string itemName) where T : Component
        {
            if (current != null) return current;

            MenuPanel panel = ReturnPanel(panelName);

            return panel == null ? null : panel.GetComponentsInChildren<T>(true).FirstOrDefault(item => item.gameObject.name == itemName);
        }

        MenuPanel ReturnPanel(string panelName)
        {
            MenuPanel panel = GetComponentsInChildren<MenuPanel>(true).FirstOrDefault(item => item.gameObject.name == panelName);

            if (panel == null)
            {
                Debug.LogWarning("MenuPanel " + panelName + " not found");
            }

            return panel;
        }
    }
}
