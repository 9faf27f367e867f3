/*
 * Declares every call a scene state must handle: Update and FixedUpdate for frames, entry and exit
 * hooks where exit receives the next state, a list of state arguments, and handlers for generic,
 * button, input field, index, player, letter, toggle and time-up events.
 */
using System.Collections.Generic;

namespace RalroLix.Sphinx
{
    /// <summary>
    /// What SceneStateManager forwards to the active scene state.
    /// </summary>
    public interface ISceneState
    {
        void Update();
        void FixedUpdate();
        void OnStateEnter();
        void OnStateExit(SceneStates newState);
        void StateArguments(List<object> arguments);
        void GenericEvent(string description);
        void ButtonClicked(string description);
        void ButtonClickedString(string parameter);
        void ButtonClickedInt(int parameter);
        void InputFieldValueChanged(string description);
        void IndexValueChanged(int index);
        void PlayerEvents(string eventDescription, params object[] values);
        void LetterButtonClicked(string txt);
        void ToggleChanged(bool value);
        void TimeUp();
    }
}
