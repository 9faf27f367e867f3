/*
 * Serializable report entries: a ReportItem holds its result, duration and list of Attempts for
 * one item.
 */
using System;
using System.Collections.Generic;
using RalroLix.Helpers;

namespace RalroLix.Sphinx
{
    [Serializable]
    public class ReportItem : ToStringSerializedJson, IReportItem
    {
        public int itemId;
        public string result;
        public int duration;
        public List<Attempt> attempts = new List<Attempt>();

        public ReportItem()
        {

        }

        public ReportItem(int itemId)
        {
            this.itemId = itemId;
        }

        /// <summary>
        /// Exposes only itemId through IReportItem; result, duration and attempts are not included.
        /// </summary>
        public object[] ReturnValues()
        {
            return new object[] { itemId };
        }
    }

    [Serializable]
    public class Attempt : ToStringSerializedJson
    {
        public string answer;
        public string status;

        public Attempt()
        {

        }

        public Attempt(string answer, string status)
        {
            this.answer = answer;
            this.status = status;
        }
    }
}
