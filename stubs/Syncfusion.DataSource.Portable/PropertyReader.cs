// Part of the stand-in for Syncfusion.DataSource.Portable: reads a record's property by name
// (dotted paths allowed) and compares keys for sorting.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace Syncfusion.DataSource
{
    /// <summary>
    /// Reads a public instance property, or if there is none a public field, by reflection along a
    /// dotted path, giving null when a name is not found or a step is null; KeyComparer orders such
    /// keys for sorting.
    /// </summary>
    internal static class PropertyReader
    {
        public static object Read(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return null;
            }
            var value = item;
            foreach (var name in path.Split('.'))
            {
                if (value == null)
                {
                    return null;
                }
                var property = value.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                if (property != null)
                {
                    value = property.GetValue(value);
                    continue;
                }
                var field = value.GetType().GetField(name, BindingFlags.Public | BindingFlags.Instance);
                if (field == null)
                {
                    return null;
                }
                value = field.GetValue(value);
            }
            return value;
        }
    }

    /// <summary>Compares keys of any type: nulls first, like types by their own order, else as text.</summary>
    internal sealed class KeyComparer : IComparer<object>
    {
        public static readonly KeyComparer Instance = new KeyComparer();

        public int Compare(object x, object y)
        {
            if (x == null || y == null)
            {
                return x == null ? (y == null ? 0 : -1) : 1;
            }
            if (x is string a && y is string b)
            {
                return string.Compare(a, b, StringComparison.CurrentCulture);
            }
            if (x.GetType() == y.GetType() && x is IComparable comparable)
            {
                return comparable.CompareTo(y);
            }
            return string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
        }
    }
}
