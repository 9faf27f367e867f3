/*
 * Turns horizontal and vertical flick gestures into a Direction and sends it to swipeReceiver as
 * SwipeReceived. A pointer press records the start position, and the flick that ends reads the end
 * position from the same first pointer. The sign of the difference along the flick's axis picks
 * the direction. direction stays readable until both flicks are idle while active, and then Update
 * resets it to none.
 */
using UnityEngine;
using TouchScript;
using TouchScript.Gestures;
using TouchScript.Pointers;


namespace RalroLix.Helpers
{
	public class SwipeController : MonoBehaviour
	{
		public FlickGesture flickGestureHorizontal;
		public FlickGesture flickGestureVertical;
		public bool active;
		public bool debugOn;
		public Component swipeReceiver;
		[HideInInspector]
		public Direction direction;
		private Vector2 pointerStartPos;
		private Vector2 pointerEndPos;

		private void OnEnable()
		{
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed += this.pointersPressedHandler;
			}
			flickGestureHorizontal.StateChanged += this.flickHorizontalgestureStateChangedHandler;
			flickGestureVertical.StateChanged += this.flickVerticalGestureStateChangedHandler;
		}

		private void Update()
		{
			// Skipped when inactive, so direction then keeps its last value.
			if (active && TouchManager.Instance != null && flickGestureHorizontal != null && flickGestureVertical != null)
			{
				if (flickGestureHorizontal.State == Gesture.GestureState.Idle &&
					flickGestureVertical.State == Gesture.GestureState.Idle)
				{
					direction = Direction.none;
				}
			}
		}

		private void pointersPressedHandler(object sender, PointerEventArgs e)
		{
			foreach (Pointer pointer in e.Pointers)
			{
				if (debugOn)
				{
					Debug.Log(pointer.Id + " touched down at " + pointer.Position);
				}
			}
			// The start is taken from the first active pointer of TouchManager, not from the
			// pointers of this event.
			pointerStartPos = TouchManager.Instance.Pointers[0].Position;
		}

		private void flickHorizontalgestureStateChangedHandler(object sender, GestureStateChangeEventArgs e)
		{
			if (e.State == Gesture.GestureState.Ended)
			{
				pointerEndPos = TouchManager.Instance.Pointers[0].Position;
				// For example, a start x of 100 and an end x of 40 give -60, which maps to left,
				// and equal x values give none.
				float delta = pointerEndPos.x - pointerStartPos.x;
				direction = EnumExtensions.DirectionFromDelta(Orientation.horizontal, delta);
				swipeReceiver.SendMessage("SwipeReceived", direction);
				// Cleared so that a later flick without a new press measures from zero.
				pointerStartPos = pointerEndPos = Vector2.zero;
				if (debugOn){
					Debug.Log("HorizontalFlick, " + direction.ToString() + " Delta: " + delta.ToString());
				}
			}
		}
		private void flickVerticalGestureStateChangedHandler(object sender, GestureStateChangeEventArgs e)
		{
			if (e.State == Gesture.GestureState.Ended)
			{
				pointerEndPos = TouchManager.Instance.Pointers[0].Position;
				// Same as the horizontal case, but on y: a positive delta maps to up.
				float delta = pointerEndPos.y - pointerStartPos.y;
				direction = EnumExtensions.DirectionFromDelta(Orientation.vertical, delta);
				swipeReceiver.SendMessage("SwipeReceived", direction);
				pointerStartPos = pointerEndPos = Vector2.zero;
				if (debugOn){
					Debug.Log("VerticalFlick, " + direction.ToString() + " Delta: " + delta.ToString());
				}
			}
		}
		private void OnDisable()
		{
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed -= pointersPressedHandler;
			}
			flickGestureHorizontal.StateChanged -= this.flickHorizontalgestureStateChangedHandler;
			flickGestureVertical.StateChanged -= this.flickVerticalGestureStateChangedHandler;
		}
	}
}
