/*
 * Relays UI events from buttons, input fields, dropdowns and toggles to the injected
 * SceneStateManager, playing MenuManager's default button sound first. Most handlers skip both the
 * sound and the relay when no SceneStateManager was injected, so they do nothing in a scene
 * without one. CloseMenuPanel goes straight to MenuManager, and TimeUp calls SceneStateManager
 * with no check.
 */
using UnityEngine;
using Zenject;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    public class MenuEvents : MonoBehaviour
    {
        MenuManager menuManager;
        SceneStateManager sceneStateManager;

        [Inject]
        public void Construct(MenuManager menuManager, SceneStateManager sceneStateManager)
        {
            this.menuManager = menuManager;
            this.sceneStateManager = sceneStateManager;
        }

        /// <summary>
        /// Forwards the description without playing the button sound, unlike ButtonClicked.
        /// </summary>
        public void GenericEvent(string description)
        {
            if (sceneStateManager != null)
            {
                sceneStateManager.ButtonClicked(description);
            }
        }
        
        public void ButtonClicked(string description)
        {
            // The guard tests only sceneStateManager, so menuManager must be injected too whenever
            // a SceneStateManager is present.
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.ButtonClicked(description);
            }
        }

        public void ButtonClickedParameterString(string description)
        {
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.ButtonClickedParameterString(description);
            }
        }

        public void ButtonClickedParameterInt(int parameter)
        {
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.ButtonClickedParameterInt(parameter);
            }
        }

        public void InputFieldValueChanged(string description)
        {
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.InputFieldValueChanged(description);
            }
        }

        public void DropDownListItem(int value)
        {
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.DropDownListItem(value);
            }
        }

        /// <summary>
        /// Does not depend on a SceneStateManager, so it works in scenes that only provide
        /// MenuManager. The description names the panel to deactivate.
        /// </summary>
        public void CloseMenuPanel(string description)
        {
            menuManager.PlayDefaultUIButtonSound();
            menuManager.DeActivatePanel(description);                       
        }

        public void ToggleChanged(bool value)
        {
            if (sceneStateManager != null)
            {
                menuManager.PlayDefaultUIButtonSound();
                sceneStateManager.ToggleChanged(value);
            }
        }

        /// <summary>
        /// Has no null check and plays no sound, so a SceneStateManager must be injected before
        /// this is called.
        /// </summary>
        public void TimeUp()
        {
            sceneStateManager.TimeUp();
        }
    }
}
