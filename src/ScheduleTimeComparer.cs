/*
 * Compares ScheduleTime values by their Time member alone. The static Compare gives an ordering,
 * and Equals with GetHashCode serve sets and dictionaries. Other members, such as ShowSeconds,
 * play no part.
 */
using MiriDor.Calendar.Types;
using System.Collections.Generic;

namespace MiriDor.Calendar
{
    public class ScheduleTimeComparer : IEqualityComparer<ScheduleTime>
    {
        public static int Compare(ScheduleTime x, ScheduleTime y)
        {
            if (x.Time < y.Time)
            {
                return -1;
            }
            if (x.Time > y.Time)
            {
                return 1;
            }
            return 0;
        }
        public bool Equals(ScheduleTime x, ScheduleTime y)
        {
            return x.Time == y.Time;
        }
        public int GetHashCode(ScheduleTime obj)
        {
            return obj.Time.GetHashCode();
        }
    }
}
