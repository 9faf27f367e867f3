using System;
using RalroLix.Sphinx;
using UnityEngine;
using Zenject;

namespace RalroLix.Helpers
{
    /// <summary>
    /// Level countdown in milliseconds of game time. It runs only while timerOn, activated and
    /// started, and not while the game is paused; at zero it stops and reports time-up to the play manager.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public bool timerOn;
        public int totalTime;

        bool active;
        bool running;
        float remainingTime;

        PlayManager playManager;
        StateManager stateManager;

        [Inject]
        public void Construct(PlayManager playManager, StateManager stateManager)
        {
            this.playManager = playManager;
            this.stateManager = stateManager;
        }

        void Update()
        {
            if (!timerOn || !active || !running || stateManager.Paused()) return;

            remainingTime -= Time.deltaTime * 1000f;

            if (remainingTime <= 0f)
            {
                remainingTime = 0f;
                running = false;
                playManager.TimeUp();
            }
        }

        public void Reset()
        {
            running = false;
            remainingTime = totalTime;
        }

        public void Activate(bool enable)
        {
            active = enable;
        }

        public void StartTimer()
        {
            running = true;
        }

        public void Stop()
        {
            running = false;
        }

        /// <summary>
        /// Negative seconds take time away; the remaining time never goes below zero.
        /// </summary>
        public void AdjustTimer(int seconds, bool debugOn)
        {
            remainingTime = Math.Max(0f, remainingTime + seconds * 1000f);

            if (debugOn)
            {
                Debug.Log("Timer adjusted by " + seconds + "s, remaining ms: " + (int)remainingTime);
            }
        }

        public int ReturnRemainingTime()
        {
            return (int)remainingTime;
        }
    }
}
