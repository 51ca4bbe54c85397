namespace Chinese
{
    /// <summary>
    /// Values are pinned explicitly, so a stored or serialized number keeps its meaning if members
    /// are reordered or added.
    /// </summary>
    public enum DeviceOrientation
    {
        Portrait = 0,
        Landscape = 1,
    }

    public enum DictionaryListType
    {
        /// <summary>
        /// None is zero, so an unset field defaults to no list.
        /// </summary>
        None = 0,
        History = 1,
        Favorites = 2,
    }

    public enum DrawingListType
    {
        None = 0,
        All = 1,
        Current = 2,
        Known = 3,
        Difficult = 4,
        Errors = 5,
        List = 6,
        Today = 7,
        Favorites = 8,
    }

    public enum ExclusionSorting
    {
        ExcludedFirst = 0,
        ExcludedLast = 1,
        Alphabetically = 2,
    }

    public enum ExportType
    {
        None = 0,
        Items = 1,
        Characters = 2,
        WritingSheet = 3,
    }
}
