using System;
using System.Collections;
using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// A scroll that opens and closes its content. Toggle waits the delay plus the open or close
    /// duration, then reports the open state by name to callbackTarget (this GameObject when
    /// unset). Hiding the scroll stops that wait; the toggle finishes at once when it shows again,
    /// unless ToggleImmediate has set the scroll meanwhile.
    /// </summary>
    public class ScrollGUI : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public float startDelay;
            public float duration;
        }

        public Settings settings = new Settings();
        public GameObject content;
        public GameObject callbackTarget;
        public bool isOpen;

        IEnumerator toggleSeq;

        void OnEnable()
        {
            if (toggleSeq != null)
            {
                StartCoroutine(toggleSeq);
            }
        }

        public void ToggleImmediate(bool open)
        {
            toggleSeq = null;
            isOpen = open;

            if (content != null)
            {
                content.SetActive(open);
            }
        }

        public void Toggle(float delay, bool open, string callbackMethod = null)
        {
            toggleSeq = ToggleSeq(delay, open, callbackMethod);
            StartCoroutine(toggleSeq);
        }

        IEnumerator ToggleSeq(float delay, bool open, string callbackMethod)
        {
            yield return new WaitForSeconds(delay + settings.duration);

            ToggleImmediate(open);

            if (settings.debugOn)
            {
                Debug.Log("Scroll " + name + " open: " + isOpen);
            }

            if (callbackMethod != null)
            {
                (callbackTarget != null ? callbackTarget : gameObject).SendMessage(callbackMethod, isOpen);
            }
        }
    }
}
