using System;

namespace RalroLix.Helpers
{
    /// <summary>
    /// An animator trigger and how many times it plays in a row.
    /// </summary>
    [Serializable]
    public class TriggerAnimationEvent
    {
        public string trigger;
        public int repeats;

        public TriggerAnimationEvent(string trigger, int repeats)
        {
            this.trigger = trigger;
            this.repeats = repeats;
        }
    }
}
