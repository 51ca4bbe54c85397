/*
 * Enumerates four tab values, followed by a final None entry.
 */
using System.Collections.Generic;

namespace Chinese
{
    public enum AppTab
    {
        Dictionary,
        Writing,
        Reference,
        Parameters,
        None
    }
}
