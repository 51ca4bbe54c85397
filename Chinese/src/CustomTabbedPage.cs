/*
 * Tabbed page that subclasses style by calling SetCustomTabbedPage. That method binds bar and page
 * backgrounds to the backgroundColor resource and, on Android, sets tab colors and pins tabs to
 * the bottom with swiping and smooth scrolling off. On Android tablets each size allocation also
 * calls App.Instance.ResetMDP.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Chinese
{
	public class CustomTabbedPage : Xamarin.Forms.TabbedPage
	{
		public bool ShowShadow { get; set; } = true;
		public double TabBarHeight { get; set; }
		public Action Action { get; set; }
		public Action SetBarTintColor { get; set; }
		public Action<bool> DisableTabBar { get; set; }
		public List<string> Badges { get; set; }
		protected void SetCustomTabbedPage()
		{
			if (Device.RuntimePlatform == "iOS")
			{
				BarBackgroundColor = Utils.BackgroundTintColor;
				BackgroundColor = Utils.BackgroundTintColor;
				// The direct assignments above give a value at once; these bindings then replace
				// it with the backgroundColor resource and track its changes.
				SetDynamicResource(BarBackgroundColorProperty, "backgroundColor");
				SetDynamicResource(BackgroundColorProperty, "backgroundColor");
			}
			else
			{
				BarBackgroundColor = Utils.BackgroundTintColor;
				BackgroundColor = Utils.BackgroundTintColor;
				SetDynamicResource(BarBackgroundColorProperty, "backgroundColor");
				SetDynamicResource(BackgroundColorProperty, "backgroundColor");
				SelectedTabColor = Utils.TintColor;
				// Chosen once from the current theme, so a later theme switch leaves this color as
				// it was.
				UnselectedTabColor = App.IsDarkTheme ? (Color)Xamarin.Forms.Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
				On<Xamarin.Forms.PlatformConfiguration.Android>().SetIsSmoothScrollEnabled(false);
				On<Xamarin.Forms.PlatformConfiguration.Android>().SetIsSwipePagingEnabled(false);
				On<Xamarin.Forms.PlatformConfiguration.Android>().SetToolbarPlacement(ToolbarPlacement.Bottom);
			}
		}
		/// <summary>
		/// Runs after base layout on every size change, such as rotation, so ResetMDP can be called
		/// many times.
		/// </summary>
		protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
			if (Device.Idiom == TargetIdiom.Tablet && Utils.Device.OS == Utils.TargetPlatform.Android)
			{
				App.Instance.ResetMDP();
			}
		}
	}
}
