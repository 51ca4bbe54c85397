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

    /// <summary>
    /// Languages of the interface. The settings screen's language tabs follow this order, and
    /// English, the first, is what an unset value means.
    /// </summary>
    public enum Languages
    {
        English = 0,
        French = 1,
        Automatic = 2,
    }

    public enum Theme
    {
        Undefined = 0,
        Light = 1,
        Dark = 2,
    }

    public enum Subscriptions
    {
        Free = 0,
        Monthly = 1,
        SixMonthly = 2,
        Yearly = 3,
    }

    public enum TutorialParts
    {
        Welcome = 0,
        IntroductionWriting = 1,
        StudyLists = 2,
        StudyListView = 3,
        DictionarySearch = 4,
        DictionaryTranslations = 5,
    }

    public enum ReturnKeyTypes
    {
        Default = 0,
        Done = 1,
        Go = 2,
        Next = 3,
        Search = 4,
        Send = 5,
    }

    /// <summary>
    /// Reference tables. None (0) is no table; a grammar view groups the numbered classifier and
    /// pronoun tables under Classifiers and Pronouns.
    /// </summary>
    public enum ReferenceType
    {
        None = 0,
        Pinyin = 1,
        HSK = 2,
        Examples = 3,
        Numbers = 4,
        Classifiers = 5,
        Classifiers1 = 6,
        Classifiers2 = 7,
        Classifiers3 = 8,
        Classifiers4 = 9,
        Classifiers5 = 10,
        Classifiers6 = 11,
        Locatifs = 12,
        DirectionalVerbs = 13,
        Pronouns = 14,
        PronounsPersonal = 15,
        PronounsPossessive = 16,
        PronounsClassical = 17,
        PronounsDemonstrative = 18,
        PronounsInterrogative = 19,
        PronounsIndefinite = 20,
        GrammaticalWords = 21,
        Adverbs = 22,
    }

    /// <summary>
    /// Which studies a writing or revision session takes.
    /// </summary>
    public enum StudyElement
    {
        All = 0,
        Current = 1,
        Today = 2,
        List = 3,
    }

    /// <summary>
    /// Kind of a study entry. The first commit names the type without its values; nothing reads it
    /// beyond keeping the highest when entries are merged.
    /// </summary>
    public enum WordType
    {
        None = 0,
    }

    /// <summary>
    /// Kind of practice; the value is the level step a right or wrong answer moves a study by.
    /// </summary>
    public enum Mode
    {
        Draw = 1,
    }
}
