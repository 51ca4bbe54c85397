// Stand-in for P42.Utils' Clamp extension (P42.Utils), which no registry here serves.
using System;

namespace P42.Utils
{
    public static class ComparableExtensions
    {
        /// <summary>
        /// The value limited to [min, max].
        /// </summary>
        public static T Clamp<T>(this T value, T min, T max) where T : IComparable<T>
        {
            if (value.CompareTo(min) < 0)
                return min;
            if (value.CompareTo(max) > 0)
                return max;
            return value;
        }
    }
}
