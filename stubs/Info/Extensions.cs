// Stand-in for the maker's MiriDor.Info library, which no registry serves: only the members
// that MiriDor.Calendar calls.
using System;

namespace MiriDor.Info
{
    public static class Extensions
    {
        /// <summary>True when min &lt;= value &lt;= max.</summary>
        public static bool Between<T>(this T value, T min, T max) where T : IComparable<T>
            => value.CompareTo(min) >= 0 && value.CompareTo(max) <= 0;
    }
}
