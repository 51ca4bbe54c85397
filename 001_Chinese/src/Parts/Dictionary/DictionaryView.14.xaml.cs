using System;
using System.Collections.Generic;
using Chinese.Elements;
using Chinese.Enums;
using Chinese.Interfaces;
using Chinese.Interfaces.Platform;
using Chinese.Parts.CharChart;
using Chinese.Parts.Search;
using Chinese.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Char = Chinese.Interfaces.Char;

namespace Chinese.Parts.Dictionary
{
	public partial class DictionaryView : CustomContentView
	{
		/// <summary>
		/// Creates the dictionary screen; its layout comes from the paired XAML file rather than
		/// being built in code.
		/// </summary>
		public DictionaryView()
		{
			// Loads that XAML layout, so named elements are only usable after this call.
			InitializeComponent();
		}
	}
}
