namespace Chinese.Parts.CharacterDrawing.Views
	{
	/// <summary>
	/// Page showing the details of a dictionary word
	/// </summary>
	public partial class WordDetailsView : MainContentPage
		{
		}
	}
