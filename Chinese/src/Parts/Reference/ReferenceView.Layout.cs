/*
 * Builds the reference view's visual tree in code: a two-row grid whose second row holds a grouped
 * list, with platform-dependent shadows, a separator, a centered waiting indicator and a hidden
 * vertical divider layered over it. InitializeComponent first creates each control as a local. It
 * then registers each control in the view's name scope and copies it into the matching field. The
 * item and list-header templates get loader objects, and the group header template comes from
 * CreateKeyHeaderTemplate. Colors and shadow settings are bound as dynamic resources, so they
 * follow changes to those resource keys without rebuilding the tree.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Internals;


namespace Chinese.Parts.Reference
{
	public partial class ReferenceView : CustomContentView
	{
		/// <summary>
		/// These fields stay null until InitializeComponent runs; it assigns each one after the
		/// control of the same name is registered.
		/// </summary>
		Grid GridMain;
		Grid GridReference;
		CustomListView listViewReference;
		SeparatorView MainSeparator;
		WaitingIndicator ActivityIndicator;
		VerticalSeparatorView SeparatorDivider;

		void InitializeComponent ()
		{
			// Created before the templates because the item template loader captures this
			// dictionary in its parentValues; it becomes the view's Resources afterwards.
			var resources = new ResourceDictionary ();

			var GridMain = new Grid {
				ColumnSpacing = 0,
				RowSpacing = 0,
			};
			var GridReference = new Grid {
				VerticalOptions = LayoutOptions.Fill,
				IsClippedToBounds = false,
				RowSpacing = 0,
				ColumnSpacing = 0,
				Margin = new Thickness (0, 0, 0, 0),
			};
			var listViewReference = new CustomListView ();
			var MainSeparator = new SeparatorView ();
			var ActivityIndicator = new WaitingIndicator ();
			var SeparatorDivider = new VerticalSeparatorView ();

			// Reuses a name scope already attached to this view, or creates and attaches a new
			// one.
			INameScope nameScope = NameScope.GetNameScope (this) ?? new NameScope ();
			NameScope.SetNameScope (this, nameScope);
			nameScope.RegisterName ("GridMain", GridMain);
			// StyleId falls back to the registered name only when nothing has set it, so an
			// existing StyleId is kept.
			if (GridMain.StyleId == null)
				GridMain.StyleId = "GridMain";
			nameScope.RegisterName ("GridReference", GridReference);
			if (GridReference.StyleId == null)
				GridReference.StyleId = "GridReference";
			nameScope.RegisterName ("listViewReference", listViewReference);
			if (listViewReference.StyleId == null)
				listViewReference.StyleId = "listViewReference";
			nameScope.RegisterName ("MainSeparator", MainSeparator);
			if (MainSeparator.StyleId == null)
				MainSeparator.StyleId = "MainSeparator";
			nameScope.RegisterName ("ActivityIndicator", ActivityIndicator);
			if (ActivityIndicator.StyleId == null)
				ActivityIndicator.StyleId = "ActivityIndicator";
			nameScope.RegisterName ("SeparatorDivider", SeparatorDivider);
			if (SeparatorDivider.StyleId == null)
				SeparatorDivider.StyleId = "SeparatorDivider";
			// The locals shadow the fields of the same names, so the explicit this is what copies
			// each control into its field.
			this.GridMain = GridMain;
			this.GridReference = GridReference;
			this.listViewReference = listViewReference;
			this.MainSeparator = MainSeparator;
			this.ActivityIndicator = ActivityIndicator;
			this.SeparatorDivider = SeparatorDivider;

			// Replacing LoadTemplate hands content creation to the loader, which receives the
			// template itself, the resource dictionary and this view.
			var itemTemplate = new DataTemplate ();
			((IDataTemplate)itemTemplate).LoadTemplate = new ItemTemplateLoader {
				parentValues = new object [] { itemTemplate, resources, this },
				root = this,
			}.LoadDataTemplate;
			var groupHeaderTemplate = CreateKeyHeaderTemplate ();
			// The header loader receives the list, both grids and the view, so its header can
			// reach those elements.
			var headerTemplate = new DataTemplate ();
			((IDataTemplate)headerTemplate).LoadTemplate = new SearchHeaderTemplateLoader {
				parentValues = new object [] { headerTemplate, listViewReference, GridReference, GridMain, this },
				root = this,
			}.LoadDataTemplate;

			Resources = resources;
			// Both templates are also stored under resource keys, besides being set directly on
			// the list below.
			resources.Add ("heightConverter", new GroupHeightConverter ());
			resources.Add ("ItemTemplate", itemTemplate);
			resources.Add ("GroupHeaderTemplate", groupHeaderTemplate);

			SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
			IsClippedToBounds = true;

			GridMain.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
			// Row 0 sizes to its content (Auto) and row 1 takes the remaining space. Row 0 holds
			// only the overlays: the top shadow placeholder, the separator and the start of the
			// indicator.
			GridMain.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
			GridMain.RowDefinitions.Add (new RowDefinition ());

			Grid.SetRow (GridReference, 1);
			GridReference.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");

			Grid.SetRow (listViewReference, 0);
			listViewReference.ItemTemplate = itemTemplate;
			listViewReference.GroupHeaderTemplate = groupHeaderTemplate;
			// Selection is disabled, so item taps arrive through ListView_ItemTapped rather than
			// through a selected item.
			listViewReference.SelectionMode = Syncfusion.ListView.XForms.SelectionMode.None;
			listViewReference.VerticalOptions = LayoutOptions.Fill;
			listViewReference.HorizontalOptions = LayoutOptions.FillAndExpand;
			// Each row's height is fitted to its templated content instead of being a fixed
			// height.
			listViewReference.AutoFitMode = Syncfusion.ListView.XForms.AutoFitMode.Height;
			listViewReference.IsStickyGroupHeader = false;
			listViewReference.ItemTapped += ListView_ItemTapped;
			listViewReference.ItemSpacing = new Thickness (0);
			listViewReference.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
			listViewReference.Margin = new Thickness (0, 0, 0, 0);
			listViewReference.AllowGroupExpandCollapse = false;
			listViewReference.SelectionChanged += Handle_SelectionChanged;
			listViewReference.HeaderTemplate = headerTemplate;
			GridReference.Children.Add (listViewReference);
			GridMain.Children.Add (GridReference);

			// A top margin of -20 equal to the height of 20 lifts the frame entirely above row 0's
			// top edge, so only its shadow falls onto the view.
			var topShadowFrame = new ShadowFrame {
				HasShadow = true,
				HeightRequest = 20,
				Margin = new Thickness (0, -20, 0, 0),
				Padding = new Thickness (0),
				VerticalOptions = LayoutOptions.Start,
				HorizontalOptions = LayoutOptions.Fill,
			};
			Grid.SetRow (topShadowFrame, 0);
			topShadowFrame.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
			// Visibility follows MainSeparator. On iOS, the only platform that uses this frame,
			// that separator is set invisible further down, so this frame is hidden there too.
			topShadowFrame.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsVisible", source: MainSeparator));
			topShadowFrame.SetDynamicResource (ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
			topShadowFrame.SetDynamicResource (ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
			topShadowFrame.SetDynamicResource (ShadowFrame.ShadowColorProperty, "groupShadowColor");
			// The implicit conversion to View picks the entry for the running platform; Android
			// gets an empty zero-height grid instead of a shadow.
			var topShadow = new OnPlatform<View> ();
			topShadow.Platforms.Add (new On { Platform = new List<string> { "iOS" }, Value = topShadowFrame });
			topShadow.Platforms.Add (new On {
				Platform = new List<string> { "Android" },
				Value = new Grid { HeightRequest = 0, VerticalOptions = LayoutOptions.End },
			});
			GridMain.Children.Add (topShadow);

			Grid.SetRow (MainSeparator, 0);
			MainSeparator.VerticalOptions = LayoutOptions.Start;
			MainSeparator.SetValue (SeparatorView.IsLightProperty, true);
			var separatorVisible = new OnPlatform<bool> ();
			separatorVisible.Platforms.Add (new On { Platform = new List<string> { "iOS" }, Value = false });
			separatorVisible.Platforms.Add (new On { Platform = new List<string> { "Android" }, Value = true });
			// Converts to false on iOS and true on Android.
			MainSeparator.IsVisible = separatorVisible;
			GridMain.Children.Add (MainSeparator);

			Grid.SetRow (ActivityIndicator, 0);
			// Spanning both rows and centering places the indicator in the middle of the whole
			// view; it starts visible.
			Grid.SetRowSpan (ActivityIndicator, 2);
			Grid.SetColumnSpan (ActivityIndicator, 1);
			ActivityIndicator.VerticalOptions = LayoutOptions.Center;
			ActivityIndicator.HorizontalOptions = LayoutOptions.Center;
			ActivityIndicator.SetDynamicResource (WaitingIndicator.ColorProperty, "listViewItemBackgroundColor");
			ActivityIndicator.IsVisible = true;
			GridMain.Children.Add (ActivityIndicator);

			// A bottom margin of -10 matching the height of 10 pushes the frame just below row 1's
			// bottom edge.
			var bottomShadowFrame = new ShadowFrame {
				HasShadow = true,
				HeightRequest = 10,
				Margin = new Thickness (0, 0, 0, -10),
				Padding = new Thickness (0),
				VerticalOptions = LayoutOptions.End,
				HorizontalOptions = LayoutOptions.Fill,
			};
			Grid.SetRow (bottomShadowFrame, 1);
			// A vertical distance of -5 moves the shadow up toward the list.
			bottomShadowFrame.SetValue (ShadowFrame.ShadowDistanceYProperty, -5f);
			bottomShadowFrame.SetDynamicResource (VisualElement.BackgroundColorProperty, "backgroundColor");
			bottomShadowFrame.SetDynamicResource (ShadowFrame.ShadowOpacityProperty, "groupShadowOpacity");
			bottomShadowFrame.SetDynamicResource (ShadowFrame.ShadowRadiusProperty, "groupShadowRadius");
			bottomShadowFrame.SetDynamicResource (ShadowFrame.ShadowColorProperty, "groupShadowColor");
			var bottomShadow = new OnPlatform<View> ();
			bottomShadow.Platforms.Add (new On { Platform = new List<string> { "iOS" }, Value = bottomShadowFrame });
			bottomShadow.Platforms.Add (new On {
				Platform = new List<string> { "Android" },
				Value = new Grid { HeightRequest = 0, VerticalOptions = LayoutOptions.End },
			});
			GridMain.Children.Add (bottomShadow);

			// Starts hidden; it spans both rows and is pinned to the right edge.
			SeparatorDivider.IsVisible = false;
			Grid.SetRowSpan (SeparatorDivider, 2);
			SeparatorDivider.HorizontalOptions = LayoutOptions.End;
			GridMain.Children.Add (SeparatorDivider);

			// Content is assigned last, once every child is added.
			Content = GridMain;
		}
	}
}
