/*
 * Result record for a finished lesson, holding level and lesson ids, start and finish times, score
 * counts and per-item entries. RootReport wraps any IReport under one field. Both date fields go
 * through DateTimeConverter when Json.NET handles them.
 */
using System;
using System.Collections.Generic;
using RalroLix;
using UnityEngine;
using Zenject;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RalroLix.Helpers
{
    [Serializable]
    public class Report : IReport
    {
        public int level;
        public int lessonId;
        [JsonConverter(typeof(DateTimeConverter))]
        public DateTime startDateTime;
        [JsonConverter(typeof(DateTimeConverter))]
        public DateTime finishDateTime;
        public string completeCondition;                            
        public string completedDifficulty;
        public int coins;
        public int gems;
        public int correct;
        public int wrong;
        public int totalDuration;
        /// <summary>
        /// Starts at 3 unless set otherwise, e.g. by the copy constructor.
        /// </summary>
        public int stars = 3;
        public List<IReportItem> items = new List<IReportItem>();

        public Report(){}
        /// <summary>
        /// Copies only stars, completeCondition, coins, correct, wrong and totalDuration; every
        /// other field keeps its default, including an empty items list.
        /// </summary>
        public Report( Report results )
        {
            stars = results . stars;
            completeCondition = results.completeCondition;
            coins = results . coins;
            correct = results . correct;
            wrong = results . wrong;
            totalDuration = results . totalDuration;
        }

    }

    [Serializable]
    public class RootReport
    {
        public IReport report;

        public RootReport () {}
        public RootReport ( IReport report )
        {
            this . report = report;
        }
    }
}
