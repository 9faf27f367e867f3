// Stand-in for TouchScript (touch input): the touch manager, pointers and gestures, with methods a device driver calls to raise their events.
using System;
using System.Collections.Generic;
using TouchScript.Gestures;
using TouchScript.Pointers;
using UnityEngine;

namespace TouchScript
{
    public interface ITouchManager
    {
        event EventHandler<PointerEventArgs> PointersPressed;
        IList<Pointer> Pointers { get; }
    }

    public sealed class TouchManager : MonoBehaviour
    {
        /// <summary>
        /// A plain object here, whereas TouchScript's TouchManagerInstance is a component.
        /// </summary>
        static TouchManagerInstance instance = new TouchManagerInstance();
        public static ITouchManager Instance { get { return instance; } }
        internal static void ResetInstance() { instance = new TouchManagerInstance(); }
    }

    public sealed class TouchManagerInstance : ITouchManager
    {
        readonly List<Pointer> pointers = new List<Pointer>();
        public event EventHandler<PointerEventArgs> PointersPressed;
        public IList<Pointer> Pointers { get { return pointers.AsReadOnly(); } }

        public void PressPointers(IList<Pointer> pressed)
        {
            pointers.AddRange(pressed);
            PointersPressed?.Invoke(this, new PointerEventArgs(pressed));
        }

        public void ReleasePointers(IList<Pointer> released)
        {
            foreach (Pointer p in released) pointers.Remove(p);
        }
    }

    public class PointerEventArgs : EventArgs
    {
        public IList<Pointer> Pointers { get; private set; }
        public PointerEventArgs(IList<Pointer> pointers) { Pointers = pointers; }
    }
}

namespace TouchScript.Pointers
{
    public class Pointer
    {
        public int Id { get; private set; }
        public Vector2 Position { get; set; }
        public Pointer(int id, Vector2 position) { Id = id; Position = position; }
    }
}

namespace TouchScript.Gestures
{
    public class Gesture : MonoBehaviour
    {
        public enum GestureState { Idle, Possible, Began, Changed, Ended, Cancelled, Failed, Recognized = Ended }

        public event EventHandler<GestureStateChangeEventArgs> StateChanged;
        public GestureState State { get; private set; }

        /// <summary>
        /// Any caller can set any state here, and StateChanged fires on every call; in TouchScript,
        /// state changes come from the gesture's own recognition.
        /// </summary>
        public void SetState(GestureState value)
        {
            GestureState previous = State;
            State = value;
            StateChanged?.Invoke(this, new GestureStateChangeEventArgs(value, previous));
        }
    }

    public class GestureStateChangeEventArgs : EventArgs
    {
        public Gesture.GestureState State { get; private set; }
        public Gesture.GestureState PreviousState { get; private set; }
        public GestureStateChangeEventArgs(Gesture.GestureState state, Gesture.GestureState previousState) { State = state; PreviousState = previousState; }
    }

    public class FlickGesture : Gesture { }
}

namespace TouchScript.Gestures.TransformGestures
{
    public class ScreenTransformGesture : Gesture
    {
        public event EventHandler<EventArgs> Transformed;
        public Vector3 DeltaPosition { get; private set; }
        public Vector2 ScreenPosition { get; private set; }

        public void Transform(Vector2 screenPosition, Vector3 deltaPosition)
        {
            ScreenPosition = screenPosition;
            DeltaPosition = deltaPosition;
            Transformed?.Invoke(this, EventArgs.Empty);
        }
    }
}
