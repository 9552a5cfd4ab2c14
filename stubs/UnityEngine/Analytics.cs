// Stand-in for the analytics service (not rebuilt): each event is logged and recorded.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public enum AcquisitionType
    {
        Soft
    }

    public static class AnalyticsEvent
    {
        internal static readonly List<string> events = new List<string>();

        /// <summary>
        /// Events here only go to the events list and the log and always give Ok, unlike Unity,
        /// which sends them to its analytics service.
        /// </summary>
        static AnalyticsResult Record(string e)
        {
            events.Add(e);
            Debug.Log("Analytics: " + e);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult AdStart(bool rewarded)
        {
            return Record("AdStart rewarded=" + rewarded);
        }

        public static AnalyticsResult AdComplete(bool rewarded)
        {
            return Record("AdComplete rewarded=" + rewarded);
        }

        public static AnalyticsResult ItemAcquired(AcquisitionType currencyType, string transactionContext, float amount, string itemId, string itemType)
        {
            return Record("ItemAcquired " + currencyType + " " + transactionContext + " " + amount + " " + itemId + " " + itemType);
        }
    }
}
