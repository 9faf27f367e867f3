/*
 * Serializable holder for a finished run's tallies, which copies values in from another Results
 * and hands back itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RalroLix.Helpers;
using UnityEngine;
using Zenject;

namespace RalroLix.Sphinx
{
    [Serializable]
    public class Results
    {
        public CompleteCondition completeCondition;
        public int coins = 0;
        public int correct = 0;
        public int wrong = 0;
        public List<int> durations = new List<int>();

        public Results()
        {
            
        }

        [Inject]
        void Construct()
        {
            
        }

        /// <summary>
        /// The durations list is copied with ToList, so later changes to either list leave the
        /// other unaffected.
        /// </summary>
        public void SendValues(Results results)
        {
            this.completeCondition = results.completeCondition;
            this.coins = results.coins;
            this.correct = results.correct;
            this.wrong = results.wrong;

            this.durations = results.durations.ToList();
        }

        /// <summary>
        /// Returns this same object, not a copy, so callers that modify it change this instance.
        /// </summary>
        public Results RetrieveValues()
        {
            return this;
        }
    }
}
