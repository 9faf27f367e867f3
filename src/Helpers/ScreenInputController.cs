/*
 * Forwards TouchScript screen-transform gestures, their state changes and pointer presses to
 * inputReceiver by calling named methods through SendMessage. Handlers are attached in OnEnable
 * and removed in OnDisable with the same instances, so a disabled controller forwards nothing.
 */
using UnityEngine;
using TouchScript.Gestures.TransformGestures;
using TouchScript;
using System;

namespace RalroLix.Helpers
{
	public class ScreenInputController : MonoBehaviour
	{
		public ScreenTransformGesture screenTransformGesture;
		public Component inputReceiver;
		public bool active;
		public bool debugOn;

		private void OnEnable()
		{
			screenTransformGesture.Transformed += ScreenTransformedHandler;
			screenTransformGesture.StateChanged += StateChangedHandler;
			// With no TouchManager instance at enable time, pointer presses are not forwarded,
			// even if an instance appears later.
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed += PointersPressedHandler;
			}
		}

		private void ScreenTransformedHandler(object sender, EventArgs e)
		{
			if (debugOn)
			{
				Debug.Log("DeltaPosition: " + this.screenTransformGesture.DeltaPosition);
				Debug.Log("ScreenPosition: " + this.screenTransformGesture.ScreenPosition);
			}
			if (inputReceiver != null)
			{
				// SendMessage calls InputControllerScreenTransformGesture on every component of
				// the receiver's GameObject that defines it, passing the gesture so the receiver
				// can read its deltas.
				this.inputReceiver.SendMessage("InputControllerScreenTransformGesture", screenTransformGesture);
			}
		}

		private void PointersPressedHandler(object sender, PointerEventArgs e)
		{
			if (debugOn)
			{
				foreach (TouchScript.Pointers.Pointer pointer in e.Pointers)
				{
					Debug.Log("Pointer.id: " + pointer.Id + " at " + pointer.Position);
				}
			}
			if (inputReceiver != null)
			{
				this.inputReceiver.SendMessage("InputControllerPointerPressed", e);
			}
		}

		private void StateChangedHandler(object sender, TouchScript.Gestures.GestureStateChangeEventArgs e)
		{
			if (inputReceiver != null)
			{
				this.inputReceiver.SendMessage("InputControllerStateChange", e);
			}
		}

		private void OnDisable()
		{
			screenTransformGesture.Transformed -= ScreenTransformedHandler;
			screenTransformGesture.StateChanged -= StateChangedHandler;
			// Mirrors the subscription check in OnEnable.
			if (TouchManager.Instance != null)
			{
				TouchManager.Instance.PointersPressed -= PointersPressedHandler;
			}
		}
	}
}
