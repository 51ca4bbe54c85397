/*
 * A ScrollView that only carries a scrolling flag and a callback for other code to set.
 */
using System;
using Xamarin.Forms;

namespace Chinese
{
	public class CustomScrollView : ScrollView
	{
		public bool IsScrolling { get; set; }
		public System.Action ScrollEnabled { get; set; }
	}
}
