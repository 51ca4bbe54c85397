/*
 * Enumerates content page kinds, with None first so it is the default value.
 */
using System.Collections.Generic;

namespace Chinese
{
    public enum ContentPageTypes
    {
        None,
        Dictionary,
        Writing,
        Table,
        Definition,
        Lists,
        ChineseTitle,
        ListContent,
        Search,
    }
}
