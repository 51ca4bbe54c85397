// Stand-in for Syncfusion's collection extension methods (Syncfusion.DataSource.Portable), which
// no registry here serves.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.DataSource.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>Casts every element of an untyped collection to T.</summary>
        public static List<T> ToList<T>(this IEnumerable source)
        {
            return source.Cast<T>().ToList();
        }
    }
}

namespace Syncfusion.Data.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }
    }
}
