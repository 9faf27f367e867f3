/*
 * Provides the shared base for scene states. Zenject fills the common services through Construct.
 * Each UI-facing entry point asks the subclass, through one of four abstract lookup methods, for a
 * delegate that matches the incoming name or number, and invokes it only when one is returned. A
 * subclass that returns null for a key turns that event into a no-op. The lifecycle hooks and
 * extra events are empty virtuals for subclasses to override. The button helpers toggle the
 * interactability of a stored list so a state can lock its buttons during a transition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
using RalroLix.Helpers;
using Zenject;

namespace RalroLix.Sphinx
{
    public abstract class SceneStateAny : ISceneState
    {
        /// <summary>
        /// Set by StateArguments; nothing in this class reads it, so its meaning depends on the
        /// subclass and on whoever calls StateArguments.
        /// </summary>
        protected List<object> arguments;
        protected SceneStateManager sceneStateManager;
        protected MenuManager menuManager;
        protected StateManager stateManager;
        protected HelpersSettings helpersSettings;
        protected GameSettings gameSettings;

        /// <summary>
        /// The three delegate types match the three handler shapes a subclass can return: no
        /// argument, one string, or one int.
        /// </summary>
        protected delegate void MenuEvent();
        protected MenuEvent menuEvent;

        protected delegate void MenuEventString(string description);
        protected MenuEventString menuEventString;

        protected delegate void MenuEventInt(int index);
        protected MenuEventInt menuEventInt;

        protected StateFlow stateFlow;

        protected List<Button> buttons;

        /// <summary>
        /// This method runs only after the object has been constructed, so these base fields are
        /// still null inside a subclass constructor; use them from OnStateEnter or later.
        /// </summary>
        [Inject]
        private void Construct
            (MenuManager menuManager,
            SceneStateManager sceneStateManager,
            StateManager stateManager,
            GameSettings gameSettings,
            HelpersSettings helpersSettings)
        {
            this.menuManager = menuManager;
            this.sceneStateManager = sceneStateManager;
            this.stateManager = stateManager;
            this.gameSettings = gameSettings;
            this.helpersSettings = helpersSettings;
        }

        public virtual void Update()
        {

        }

        public virtual void FixedUpdate()
        {

        }

        public virtual void OnStateEnter()
        {

        }

        public virtual void OnStateExit(SceneStates newState)
        {

        }

        public virtual void PlayerEvents(string eventDescription, params object[] values)
        {

        }

        public virtual void GenericEvent(string description)
        {
            // The lookup result is stored in the shared menuEvent field and called at once; a null
            // result means the subclass has no handler for this name, and the event is ignored.
            menuEvent = ReturnMenuEventMethod(description);

            if (menuEvent != null)
            {
                menuEvent();
            }
        }

        public virtual void ButtonClicked(string description)
        {
            // Same dispatch as GenericEvent, so button names and generic event names share one key
            // space in ReturnMenuEventMethod.
            menuEvent = ReturnMenuEventMethod(description);

            if (menuEvent != null)
            {
                menuEvent();
            }
        }

        public virtual void ButtonClickedString(string parameter)
        {
            // The parameter is used twice: as the lookup key and as the argument passed to the
            // handler it selects.
            menuEventString = ReturnMenuEventStringMethod(parameter);

            if (menuEventString != null)
            {
                menuEventString(parameter);
            }
        }

        public virtual void ButtonClickedInt(int parameter)
        {
            // The int follows the same pattern: it picks the handler and is then passed to it.
            menuEventInt = ReturnMenuEventIntMethod(parameter);

            if (menuEventInt != null)
            {
                menuEventInt(parameter);
            }
        }

        public virtual void InputFieldValueChanged(string description)
        {
            menuEvent = ReturnMenuEventMethod(description);

            if (menuEvent != null)
            {
                menuEvent();
            }
        }

        public virtual void IndexValueChanged(int index)
        {
            // Unlike ButtonClickedInt, the index only selects the handler; the chosen MenuEvent is
            // called with no arguments.
            menuEvent = ReturnMenuEventIndexMethod(index);

            if (menuEvent != null)
            {
                menuEvent();
            }

        }

        public void StateArguments(List<object> arguments)
        {
            // Keeps the caller's list reference, not a copy.
            this.arguments = arguments;
        }

        public virtual void ChangeSceneState(SceneStates sceneState)
        {
            // Forwards to the SceneStateManager set in Construct.
            sceneStateManager.ChangeState(sceneState);
        }

        #region Additional Events

        public virtual void LetterButtonClicked(string txt)
        {

        }

        public virtual void ToggleChanged(bool value)
        {
        }

        public virtual void TimeUp()
        {

        }

        /// <summary>
        /// Each subclass maps its configured names to handlers here; returning null marks the name
        /// as unhandled.
        /// </summary>
        protected abstract SceneStateAny.MenuEvent ReturnMenuEventMethod(string description);

        protected abstract SceneStateAny.MenuEventString ReturnMenuEventStringMethod(string description);

        protected abstract SceneStateAny.MenuEvent ReturnMenuEventIndexMethod(int index);

        protected abstract SceneStateAny.MenuEventInt ReturnMenuEventIntMethod(int parameter);


        public virtual void SetButtonList(List<Button> buttonList)
        {
            // ToList makes a separate list, so later changes to the caller's list don't change
            // which buttons ActivateButtons touches; a null argument throws.
            buttons = buttonList.ToList();
        }

        public virtual void ActivateButtons(bool enable)
        {
            // Does nothing until SetButtonList has run, and skips null entries.
            if (buttons != null)
            {
                foreach (Button item in buttons)
                {
                    if (item != null)
                    {
                        item.interactable = enable;
                    }
                }
            }
        }

        public virtual void ActivateButton(Button button, bool enable)
        {
            if (button != null)
            {
                button.interactable = enable;
            }
        }

        #endregion
    }
}
