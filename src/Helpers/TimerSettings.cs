using System;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Level timer switch and default duration in seconds.
    /// </summary>
    [Serializable]
    public class TimerSettings
    {
        public bool timerOn;
        public int timerDuration;
    }
}
