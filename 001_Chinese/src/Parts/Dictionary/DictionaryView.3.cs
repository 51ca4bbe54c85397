namespace Chinese.Parts.Dictionary
{
    public partial class DictionaryView : CustomContentView
    {
    }
}
