using System;

namespace BRASATEC
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// "h:mm:ss" with the whole hours not wrapped at a day, e.g. 26:03:09.
        /// </summary>
        public static string ToHourlyTimeString(this TimeSpan ts)
        {
            return string.Format("{0}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
        }
    }
}
