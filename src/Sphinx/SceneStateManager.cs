/*
 * Keeps one handler per scene state in a list indexed by the SceneStates enum, with a single
 * current handler. Zenject calls Construct, then Initialize enters the init state. Tick and
 * FixedTick forward to the current handler, and so does each UI or gameplay event method, but only
 * when a handler is set. ChangeState exits the old handler, telling it the target state, and
 * clears its arguments. It then gives the new handler the arguments queued by SendStateArguments,
 * calls OnStateEnter and empties the queue.
 */
using System.Collections.Generic;
using RalroLix.Helpers;
using Zenject;


namespace RalroLix.Sphinx
{
    public class SceneStateManager : ITickable, IFixedTickable, IInitializable
    {
        [System.Serializable]
        public class Settings
        {
            public bool debugOn;
        }

        /// <summary>
        /// Null until the first ChangeState, which is why every forwarding method checks it.
        /// </summary>
        public ISceneState currentStateHandler;
        List<ISceneState> sceneStates;
        /// <summary>
        /// Queued by SendStateArguments for the next transition only. It is still null when
        /// Initialize makes the first change, unless arguments were sent before.
        /// </summary>
        List<object> arguments;

        /// <summary>
        /// Stays none until Initialize runs.
        /// </summary>
        SceneStates currentState = SceneStates.none;
        public SceneStateManager.Settings settings;

        public SceneStates CurrentState
        {
            get { return currentState; }
            // The setter always runs ChangeState, so assigning the current state again still exits
            // and re-enters it.
            set { ChangeState(value); }
        }

        [Inject]
        public void Construct(Settings settings,
                              SceneStateInit initScene,
                              SceneStateLogin loginScene,
                              SceneStateIntro introScene,
                              SceneStateLevelSelection levelSelectionScene,
                              SceneStatePlay playScene,
                              SceneStateOptions optionsScene,
                              SceneStateResults resultsScene,
                              SceneStateCollection collectionScene)
        {
            this.settings = settings;

            // Each handler's position must equal the int value of its SceneStates member, because
            // ChangeState picks a handler with (int)newState.
            sceneStates = new List<ISceneState>()
            {
              initScene,
              loginScene,
              introScene,
              levelSelectionScene,
              playScene,
              optionsScene,
              resultsScene,
              collectionScene,
            };
        }

        public void Initialize()
        {
            CurrentState = SceneStates.init;
        }

        public void Tick()
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.Update();
            }
        }

        public void FixedTick()
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.FixedUpdate();
            }
        }

        public void ChangeState(SceneStates newState)
        {
            if (currentStateHandler != null)
            {
                if (settings.debugOn)
                {
                    Tools.DebugState(StateFlow.exit, "SceneState", currentState);
                }

                // The old handler exits before currentState changes, so during exit CurrentState
                // still reports the old state.
                currentStateHandler.OnStateExit(newState);
                // The outgoing handler gets an empty list, so it keeps no arguments from its last
                // entry.
                currentStateHandler.StateArguments(new List<object>());
            }

            currentState = newState;
            currentStateHandler = sceneStates[(int)newState];

            // Arguments are handed over before OnStateEnter so the entering state can read them.
            currentStateHandler.StateArguments(arguments);
            if (settings.debugOn)
            {
                Tools.DebugState(StateFlow.enter, "SceneState", currentState);
            }
            currentStateHandler.OnStateEnter();
            // Reset after entry, so queued arguments apply to a single transition.
            arguments = new List<object>();
        }

        public void GenericEvent(string description)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.GenericEvent(description);
            }
        }

        public void ButtonClicked(string description)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.ButtonClicked(description);
            }
        }

        public void ButtonClickedParameterString(string description)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.ButtonClickedString(description);
            }
        }

        public void ButtonClickedParameterInt(int parameter)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.ButtonClickedInt(parameter);
            }
        }

        public void InputFieldValueChanged(string description)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.InputFieldValueChanged(description);
            }
        }

        /// <summary>
        /// Dropdown selections reach the current state as IndexValueChanged.
        /// </summary>
        public void DropDownListItem(int index)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.IndexValueChanged(index);
            }
        }

        public void PlayerEvents(string eventDescription, params object[] values)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.PlayerEvents(eventDescription, values);
            }
        }

        public void LetterButtonClicked(string txt)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.LetterButtonClicked(txt);
            }
        }

        public void ToggleChanged(bool value)
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.ToggleChanged(value);
            }
        }

        public void SendStateArguments(List<object> passArguments)
        {
            // The sending state is always the first element. Example: from play, sending [5]
            // queues [play, 5]. A second call before a change replaces the first.
            arguments = new List<object> { CurrentState };
            arguments.AddRange(passArguments);
        }

        public void TimeUp()
        {
            if (currentStateHandler != null)
            {
                currentStateHandler.TimeUp();
            }
        }
    }
}
