using System;
using System.Collections.Generic;
using System.Linq;

namespace Chinese
{
    public static class HttpUtility
    {
        // Returns a dictionary where the key is a URL param and the value
        // is a list of all values corresponding to that
        public static Dictionary<string, List<string>> ParseQueryString(this Uri uri, bool decode = true)
        {
            if (uri == null) { throw new ArgumentNullException("uri"); }
            // An empty query or a bare "?" yields an empty dictionary, never null.
            if (uri.Query.Length == 0 || (uri.Query.Length == 1 && uri.Query[0] == '?'))
            {
                return new Dictionary<string, List<string>>();
            }

            var query = uri.Query;
            if (query[0] == '?') { query = query.Substring(1); }
            // Keys are upper-cased, so "a=1&A=2" gives "A" → ["1", "2"]. A pair without "=" gets
            // the value "true", and in "a=b=c" only "b" is kept. Only values are unescaped, never
            // keys.
            var result = query
                .Split('&')
                .Select(p => p.Split('='))
                .Select(p => p.Length == 1 ? (key: p[0], value: "true") : (key: p[0], value: p[1]))
                .GroupBy(p => p.key.ToUpperInvariant())
                .ToDictionary(g => g.Key, g =>
                {
                    IEnumerable<string> values = g.Select(p => p.value);
                    if (decode) { values = values.Select(Uri.UnescapeDataString); }
                    return values.ToList();
                });

            return result;
        }

        // Finds the first string corresponding to a key in a dictionary, or returns null
        // if the dictionary has no corresponding pair
        public static string GetFirst(this Dictionary<string, List<string>> qParams, string key)
        {
            var values = qParams.Get(key);
            if (values == null)
            {
                return null;
            }

            return values.FirstOrDefault();
        }

        // Returns a list of strings corresponding to the given key in a dictionary
        public static List<string> Get(this Dictionary<string, List<string>> qParams, string key)
        {
            // The key is upper-cased to match ParseQueryString. A null dictionary, a null key or
            // an absent key all give null, not an empty list.
            if (qParams == null || key == null || !qParams.ContainsKey(key.ToUpperInvariant()))
            {
                return null;
            }

            return qParams[key.ToUpperInvariant()];
        }
    }
}
