/*
 * Steps through queued animation events on each Update, holding each for triggerDuration times its
 * repeats and exposing its trigger string in currentTrigger. AddTriggerAnimationEvent only queues
 * an event. PlayTriggerAnimationEvent starts one at once and leaves the queue for afterwards.
 * ClearAnimation drops both the queue and the current event. When the current event ends with
 * nothing queued, currentTrigger becomes idleTrigger or null, depending on useIdleAnimations.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Plays trigger events one after another, each for triggerDuration seconds per repeat. With
    /// nothing queued it falls back to the idle trigger when idle animations are on.
    /// </summary>
    public class CharacterAnimator : MonoBehaviour
    {
        [Serializable]
        public class Settings
        {
            public bool debugOn;
            public bool useIdleAnimations;
            public string idleTrigger = "idle";
            public float triggerDuration = 1.0f;
        }

        public Settings settings = new Settings();
        public string currentTrigger;

        Queue<TriggerAnimationEvent> triggerEvents = new Queue<TriggerAnimationEvent>();
        TriggerAnimationEvent currentEvent;
        float playTime;

        void Update()
        {
            playTime += Time.deltaTime;

            // With triggerDuration 1.0 and repeats 3, the event holds until playTime reaches 3
            // seconds. With repeats 0, it ends on the next Update.
            if (currentEvent != null && playTime < settings.triggerDuration * currentEvent.repeats) return;

            if (triggerEvents.Count > 0)
            {
                Play(triggerEvents.Dequeue());
            }
            else
            {
                currentEvent = null;
                currentTrigger = settings.useIdleAnimations ? settings.idleTrigger : null;
            }
        }

        public void ClearAnimation()
        {
            triggerEvents.Clear();
            currentEvent = null;
            currentTrigger = null;
        }

        public void AddTriggerAnimationEvent(TriggerAnimationEvent triggerEvent)
        {
            triggerEvents.Enqueue(triggerEvent);
        }

        public void PlayTriggerAnimationEvent(TriggerAnimationEvent triggerEvent)
        {
            Play(triggerEvent);
        }

        void Play(TriggerAnimationEvent triggerEvent)
        {
            currentEvent = triggerEvent;
            currentTrigger = triggerEvent.trigger;
            // The timer restarts for each event, whether it came from the queue or was played
            // directly.
            playTime = 0.0f;

            if (settings.debugOn)
            {
                Debug.Log("Animation trigger: " + currentTrigger + " x" + currentEvent.repeats);
            }
        }
    }
}
