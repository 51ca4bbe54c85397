/*
 * Gives the view a parameterless constructor that loads its XAML-defined layout.
 */
using System;
using System.Collections.Generic;
using Chinese.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Dictionary
{
	public partial class DictionaryView : CustomContentView
	{
		public DictionaryView()
		{
			// Creates the named child elements, so nothing may use them before this call.
			InitializeComponent();
		}
	}
}
