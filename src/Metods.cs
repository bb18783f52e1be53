/*
 * Formats a duration in hours as days, hours and minutes with one-letter unit suffixes, so 30.5
 * hours becomes "1д 06ч 30м".
 */
using System;

namespace MiriDor.Calendar
{
    public class Metods
    {
        public static string GetStringDuration(decimal durationInHours)
        {
            return GetStringDuration((double)durationInHours);
        }
        public static string GetStringDuration(double durationInHours)
        {
            TimeSpan time = TimeSpan.FromHours(durationInHours);
            return time.ToString(@"d\д\ hh\ч\ mm\м");
        }
    }
}
