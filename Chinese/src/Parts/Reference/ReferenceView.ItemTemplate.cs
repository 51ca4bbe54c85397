/*
 * Builds the visual tree for one list item bound to a Chinese.MenuItem, and returns a root Grid
 * ready to receive that item as its binding context. LoadDataTemplate creates every object first,
 * then sets properties, bindings and theme resource keys, and then nests children bottom-up into
 * their parents. Two alternative layouts are built, one for iOS and one for Android, and an
 * OnPlatform<View> holding both is added as the root's only child. Each markup extension and type
 * converter that needs context gets a service provider from the local CreateServiceProvider
 * function. That function shares the parentValues field and the root's name scope with every call.
 */
using System;
using System.IO;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Chinese;

namespace Chinese.Parts.Reference
{
	public partial class ReferenceView : CustomContentView
	{
		private sealed partial class ItemTemplateLoader
		{
			/// <summary>
			/// Enclosing objects of the template, outermost context for value lookups.
			/// CreateServiceProvider appends them after each element's own ancestor list, so it
			/// must be non-null before LoadDataTemplate runs; reading its Length otherwise throws.
			/// </summary>
			internal object[] parentValues;
			internal ReferenceView root;

			/// <summary>
			/// Returns a new, independent tree on each call, so every list row gets its own views
			/// and bindings. Nothing is bound yet when it returns: the typed bindings resolve only
			/// once the list assigns a MenuItem as the root's BindingContext, which then flows down
			/// to every child.
			/// </summary>
			internal object LoadDataTemplate()
			{
				// Every object is created before any property is set, so the later
				// service-provider calls can list ancestors such as setter_0002 and view_0001
				// before they have been configured or linked into the tree.
				var view_0003 = new global::Xamarin.Forms.RowDefinition();
				var view_0004 = new global::Xamarin.Forms.RowDefinition();
				var view_0006 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0007 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0008 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0009 = new global::Chinese.CustomImage();
				var view_0010 = new global::Xamarin.Forms.Frame();
				var view_0011 = new global::Xamarin.Forms.Label();
				var view_0014 = new global::Xamarin.Forms.ContentView();
				var view_0012 = new global::Chinese.CustomImage();
				var view_0005 = new global::Xamarin.Forms.Grid();
				var view_0015 = new global::Xamarin.Forms.Label();
				var view_0013 = new global::Xamarin.Forms.Grid();
				var view_0016 = new global::Xamarin.Forms.BoxView();
				var view_0017 = new global::Chinese.SeparatorView();
				var control_0003 = new global::Xamarin.Forms.Grid();
				var view_0002 = new global::Chinese.CustomListViewItemFrame();
				var setter_0001 = new global::Xamarin.Forms.On();
				var view_0018 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0019 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0020 = new global::Xamarin.Forms.ColumnDefinition();
				var view_0022 = new global::Chinese.CustomImage();
				var view_0021 = new global::Xamarin.Forms.Frame();
				var view_0023 = new global::Xamarin.Forms.Label();
				var view_0024 = new global::Xamarin.Forms.ContentView();
				var view_0025 = new global::Chinese.CustomImage();
				var view_0026 = new global::Chinese.SeparatorView();
				var view_0027 = new global::Xamarin.Forms.Label();
				var view_0028 = new global::Xamarin.Forms.Grid();
				var control_0001 = new global::Xamarin.Forms.Grid();
				var control_0002 = new global::Xamarin.Forms.On();
				// The platform switch whose two On entries, setter_0001 for iOS and control_0002
				// for Android, each carry a complete row layout. Only the entry matching the
				// running platform supplies the displayed view.
				var setter_0002 = new global::Xamarin.Forms.OnPlatform<global::Xamarin.Forms.View>();
				var view_0001 = new global::Xamarin.Forms.Grid();
				// The name scope is attached to the root before anything else so every later
				// service provider, which captures name_scope_reference, resolves x:Name
				// references against this row's scope rather than a shared one.
				var name_scope_reference = new global::Xamarin.Forms.Internals.NameScope();
				global::Xamarin.Forms.Internals.NameScope.SetNameScope(view_0001, name_scope_reference);

				// A dynamic resource stores only the key on the element; the color is looked up
				// through the element's resource chain and re-applied whenever that dictionary
				// entry changes, so a theme switch repaints existing rows without rebuilding them.
				var valueExtension_0001 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0001.Key = "backgroundColor";
				var resolvedValue_0001 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0001).ProvideValue(CreateServiceProvider(new object[]{view_0001}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, 15, 23));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0001).SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, resolvedValue_0001.Key);
				// Each TypedBinding pairs a compiled getter returning (value, true) with an
				// optional setter and a list of (part selector, property name) handlers. The
				// handler tells the binding which PropertyChanged name on the MenuItem should
				// trigger a re-read; here a change to ItemHeight resizes the row.
				var valueExtension_0002 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0002.Path = "ItemHeight";
				valueExtension_0002.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, double>(source => (source.ItemHeight, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "ItemHeight")});
				// ProvideValue gets no service provider because the TypedBinding already carries
				// everything needed; no type lookup or target inspection is required for a
				// binding.
				var bindObject_0002 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0002).ProvideValue(null);
				view_0001.SetBinding(global::Xamarin.Forms.VisualElement.HeightRequestProperty, bindObject_0002);

				// The iOS branch: its layout is a padded, clipped frame whose corners and outer
				// margin come from the item.
				setter_0001.Platform = new global::System.Collections.Generic.List<string>(1){"iOS"};
				view_0002.IsClippedToBounds = true;
				view_0002.Padding = new global::Xamarin.Forms.Thickness(0.000000);
				// OneWay is set explicitly, so the corner radius only flows from the MenuItem to
				// the frame, never back; the null setter matches that.
				var valueExtension_0003 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0003.Mode = global::Xamarin.Forms.BindingMode.OneWay;
				valueExtension_0003.Path = "CornerRadius";
				valueExtension_0003.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.CornerRadius>(source => (source.CornerRadius, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "CornerRadius")});
				var bindObject_0003 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0003).ProvideValue(null);
				view_0002.SetBinding(global::Xamarin.Forms.PancakeView.PancakeView.CornerRadiusProperty, bindObject_0003);
				// The setter lambda lets the binding write a value back to MenuItem.ItemMargin
				// when the target property's binding mode sends values that way; bindings built
				// with a null setter have no such path.
				var valueExtension_0004 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0004.Path = "ItemMargin";
				valueExtension_0004.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.ItemMargin, true), (source, value) => source.ItemMargin = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "ItemMargin")});
				var bindObject_0004 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0004).ProvideValue(null);
				view_0002.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0004);
				// Two rows with no spacing: the first keeps the default star height and takes
				// whatever the row height leaves, the second is Auto and sizes to the one-unit
				// separator content placed in it later.
				control_0003.RowSpacing = 0.000000;
				control_0003.IsClippedToBounds = true;
				control_0003.RowDefinitions.Add(view_0003);
				view_0004.SetValue(global::Xamarin.Forms.RowDefinition.HeightProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
				control_0003.RowDefinitions.Add(view_0004);
				// Inner content grid for row zero. Its three columns are Auto, star, Auto: icon at
				// the left, title or custom content stretching in the middle, tap indicator at the
				// right. Zero padding, margin and spacing keep the only gaps the ones set on
				// children.
				view_0005.Padding = new global::Xamarin.Forms.Thickness(0.000000, 0.000000, 0.000000, 0.000000);
				var valueExtension_0005 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0005.Path = "BackgroundColor";
				valueExtension_0005.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.BackgroundColor, true), (source, value) => source.BackgroundColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "BackgroundColor")});
				var bindObject_0005 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0005).ProvideValue(null);
				view_0005.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, bindObject_0005);
				view_0005.Margin = new global::Xamarin.Forms.Thickness(0.000000, 0.000000, 0.000000, 0.000000);
				view_0005.RowSpacing = 0.000000;
				view_0005.ColumnSpacing = 0.000000;
				// GridLengthTypeConverter turns "Auto" into an auto-sized GridLength; the middle
				// column, left without a width, stays at the default star size and absorbs the
				// remaining width.
				view_0006.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
				view_0005.ColumnDefinitions.Add(view_0006);
				view_0005.ColumnDefinitions.Add(view_0007);
				view_0008.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
				view_0005.ColumnDefinitions.Add(view_0008);
				// Icon badge frame: 8 units in from the left edge, vertically centred, flat and
				// clipped with rounded corners so the tinted background behind the icon shows as a
				// rounded tile.
				view_0010.Margin = new global::Xamarin.Forms.Thickness(8.000000, 0.000000, 0.000000, 0.000000);
				view_0010.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0006 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0006.Path = "IsIconVisible";
				valueExtension_0006.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsIconVisible, true), (source, value) => source.IsIconVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsIconVisible")});
				var bindObject_0006 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0006).ProvideValue(null);
				// Visibility is bound to IsIconVisible both here and on the image inside, so the
				// frame and its 18-unit image appear and disappear together and the Auto column
				// collapses to zero width when the icon is hidden.
				view_0010.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0006);
				view_0010.Padding = new global::Xamarin.Forms.Thickness(4.000000);
				view_0010.HasShadow = false;
				view_0010.IsClippedToBounds = true;
				view_0010.CornerRadius = 8.000000f;
				var valueExtension_0007 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0007.Path = "IconBackgroundColor";
				valueExtension_0007.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.IconBackgroundColor, true), (source, value) => source.IconBackgroundColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IconBackgroundColor")});
				var bindObject_0007 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0007).ProvideValue(null);
				view_0010.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, bindObject_0007);
				// The border uses the themed separatorColor. The target list starts with the frame
				// itself and walks outward through its grids, the iOS frame, both platform setters
				// and the root, so the value target provider sees the same ancestry the element
				// will have.
				var valueExtension_0008 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0008.Key = "separatorColor";
				var resolvedValue_0008 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0008).ProvideValue(CreateServiceProvider(new object[]{view_0010, view_0005, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.Frame.BorderColorProperty, 30, 246));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0010).SetDynamicResource(global::Xamarin.Forms.Frame.BorderColorProperty, resolvedValue_0008.Key);
				// The image source comes from MenuItem.Icon and is tinted through
				// CustomImage.TintColorProperty with IconColor, so one monochrome asset can take a
				// different color per item.
				var valueExtension_0009 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0009.Path = "Icon";
				valueExtension_0009.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.ImageSource>(source => (source.Icon, true), (source, value) => source.Icon = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Icon")});
				var bindObject_0009 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0009).ProvideValue(null);
				view_0009.SetBinding(global::Xamarin.Forms.Image.SourceProperty, bindObject_0009);
				view_0009.Margin = new global::Xamarin.Forms.Thickness(2.000000);
				view_0009.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0010 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0010.Path = "IconColor";
				valueExtension_0010.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.IconColor, true), (source, value) => source.IconColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IconColor")});
				var bindObject_0010 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0010).ProvideValue(null);
				view_0009.SetBinding(global::Chinese.CustomImage.TintColorProperty, bindObject_0010);
				var valueExtension_0011 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0011.Path = "IsIconVisible";
				valueExtension_0011.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsIconVisible, true), (source, value) => source.IsIconVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsIconVisible")});
				var bindObject_0011 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0011).ProvideValue(null);
				view_0009.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0011);
				// Fixed 18 by 18 request plus the 2-unit margin and the frame's 4-unit padding
				// gives a badge about 30 units square: 18 + 2×2 + 4×2 = 30.
				view_0009.WidthRequest = 18.000000;
				view_0009.HeightRequest = 18.000000;
				// The image becomes the frame's single content and the frame goes into the inner
				// grid with no Grid.Column set, which places it in column zero.
				view_0010.Content = view_0009;
				view_0005.Children.Add(view_0010);
				// Title label in the middle column. Its margin is read from MenuItem.Margin, which
				// is read-only from the binding's side because the setter is null.
				view_0011.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				var valueExtension_0012 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0012.Path = "Margin";
				valueExtension_0012.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.Margin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Margin")});
				var bindObject_0012 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0012).ProvideValue(null);
				view_0011.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0012);
				view_0011.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				var valueExtension_0013 = new global::Xamarin.Forms.Xaml.BindingExtension();
				// OneTime bindings read Title once when the binding context is applied; with null
				// handlers nothing listens for later changes, so a new title on the same MenuItem
				// instance is not shown until the context is set again.
				valueExtension_0013.Mode = global::Xamarin.Forms.BindingMode.OneTime;
				valueExtension_0013.Path = "Title";
				valueExtension_0013.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, string>(source => (source.Title, true), null, null);
				var bindObject_0013 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0013).ProvideValue(null);
				view_0011.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindObject_0013);
				// Long titles are cut at the end with an ellipsis rather than wrapping, so the row
				// height stays controlled by ItemHeight.
				view_0011.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
				var valueExtension_0014 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0014.Key = "defaultTextColor";
				var resolvedValue_0014 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0014).ProvideValue(CreateServiceProvider(new object[]{view_0011, view_0005, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.Label.TextColorProperty, 34, 171));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0011).SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, resolvedValue_0014.Key);
				view_0011.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0015 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0015.Path = "IsTitleVisible";
				valueExtension_0015.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsTitleVisible, true), (source, value) => source.IsTitleVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsTitleVisible")});
				var bindObject_0015 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0015).ProvideValue(null);
				view_0011.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0015);
				// FontSizeConverter turns the named size "Default" into a numeric size; it needs
				// the provider because named sizes are resolved for the target element's type,
				// here a Label.
				var value_0001 = ((global::Xamarin.Forms.IExtendedTypeConverter)new global::Xamarin.Forms.FontSizeConverter()).ConvertFromInvariantString("Default", CreateServiceProvider(new object[]{view_0011, view_0005, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontSizeProperty, 34, 280));
				view_0011.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, value_0001);
				// FontFamily is bound per item, letting each MenuItem choose its own font for the
				// title.
				var valueExtension_0016 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0016.Path = "FontFamily";
				valueExtension_0016.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, string>(source => (source.FontFamily, true), (source, value) => source.FontFamily = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "FontFamily")});
				var bindObject_0016 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0016).ProvideValue(null);
				view_0011.SetBinding(global::Xamarin.Forms.Label.FontFamilyProperty, bindObject_0016);
				view_0005.Children.Add(view_0011);
				// A ContentView sharing column one with the title label. Its content is the
				// MenuItem's own Xaml view, read once; IsXamlVisible and IsTitleVisible decide
				// which of the two shows in that column.
				view_0014.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				var valueExtension_0017 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0017.Path = "Margin";
				valueExtension_0017.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.Margin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Margin")});
				var bindObject_0017 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0017).ProvideValue(null);
				view_0014.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0017);
				var valueExtension_0018 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0018.Mode = global::Xamarin.Forms.BindingMode.OneTime;
				valueExtension_0018.Path = "Xaml";
				// The Xaml binding, like Title, has no handlers, so replacing MenuItem.Xaml after
				// the context is set does not swap the displayed content.
				valueExtension_0018.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.ContentView>(source => (source.Xaml, true), null, null);
				var bindObject_0018 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0018).ProvideValue(null);
				view_0014.SetBinding(global::Xamarin.Forms.ContentView.ContentProperty, bindObject_0018);
				var valueExtension_0019 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0019.Path = "IsXamlVisible";
				valueExtension_0019.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsXamlVisible, true), (source, value) => source.IsXamlVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsXamlVisible")});
				var bindObject_0019 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0019).ProvideValue(null);
				view_0014.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0019);
				view_0005.Children.Add(view_0014);
				// Tap indicator in column two: a 10 by 10 image loaded from the "cantap" image
				// name, tinted with the themed tapButtonColor, and given 4 units left and 8 right
				// so it sits clear of the edge.
				view_0012.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				view_0012.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
				view_0012.SetValue(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("cantap"));
				view_0012.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0012.Margin = new global::Xamarin.Forms.Thickness(4.000000, 0.000000, 8.000000, 0.000000);
				var valueExtension_0020 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0020.Key = "tapButtonColor";
				var resolvedValue_0020 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0020).ProvideValue(CreateServiceProvider(new object[]{view_0012, view_0005, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Chinese.CustomImage.TintColorProperty, 37, 150));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0012).SetDynamicResource(global::Chinese.CustomImage.TintColorProperty, resolvedValue_0020.Key);
				view_0012.HeightRequest = 10.000000;
				view_0012.WidthRequest = 10.000000;
				var valueExtension_0021 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0021.Path = "IsTapIconVisible";
				// IsTapIconVisible has a getter and change handler but a null setter, so the
				// indicator only follows the item and cannot write back to it.
				valueExtension_0021.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsTapIconVisible, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsTapIconVisible")});
				var bindObject_0021 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0021).ProvideValue(null);
				view_0012.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0021);
				view_0005.Children.Add(view_0012);
				// The finished inner grid goes into the outer grid without a row value, which
				// places it in row zero, the star row.
				control_0003.Children.Add(view_0005);
				// Badge grid spanning both outer rows and pinned to the right edge, shown only
				// when IsVisibleLockedFeature is true. Because it is added after the inner grid in
				// the same cell, it draws on top of the tap indicator area rather than pushing
				// content aside.
				view_0013.SetValue(global::Xamarin.Forms.Grid.RowSpanProperty, 2);
				view_0013.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				view_0013.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0013.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
				var valueExtension_0022 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0022.Path = "IsVisibleLockedFeature";
				valueExtension_0022.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsVisibleLockedFeature, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsVisibleLockedFeature")});
				var bindObject_0022 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0022).ProvideValue(null);
				view_0013.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0022);
				var valueExtension_0023 = new global::Xamarin.Forms.Xaml.BindingExtension();
				// The badge position is fine-tuned per item through NotificationMargin.
				valueExtension_0023.Path = "NotificationMargin";
				valueExtension_0023.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.NotificationMargin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "NotificationMargin")});
				var bindObject_0023 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0023).ProvideValue(null);
				view_0013.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0023);
				// The badge text is a single private-use glyph; it renders as intended only with
				// the font family set from the fontSolid resource below.
				var resolvedValue__String = "\uf023";
				view_0015.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0015.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0015.Text = resolvedValue__String;
				// "12" converts to a plain numeric font size of 12; the badge is drawn in a fixed
				// DarkOrange, not a themed color.
				var value_0002 = ((global::Xamarin.Forms.IExtendedTypeConverter)new global::Xamarin.Forms.FontSizeConverter()).ConvertFromInvariantString("12", CreateServiceProvider(new object[]{view_0015, view_0013, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontSizeProperty, 42, 149));
				view_0015.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, value_0002);
				view_0015.TextColor = global::Xamarin.Forms.Color.DarkOrange;
				// The negative top margin of -2 lifts the glyph slightly within its centred slot.
				view_0015.Margin = new global::Xamarin.Forms.Thickness(1.000000, -2.000000, 4.000000, 0.000000);
				var valueExtension_0024 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0024.Key = "fontSolid";
				var resolvedValue_0024 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0024).ProvideValue(CreateServiceProvider(new object[]{view_0015, view_0013, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontFamilyProperty, 42, 204));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0015).SetDynamicResource(global::Xamarin.Forms.Label.FontFamilyProperty, resolvedValue_0024.Key);
				view_0013.Children.Add(view_0015);
				control_0003.Children.Add(view_0013);
				// Row one holds a one-unit BoxView filled with the themed
				// listViewItemBackgroundColor; this gives the Auto row its height of 1 even when
				// the separator is hidden.
				view_0016.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
				view_0016.HeightRequest = 1.000000;
				var valueExtension_0025 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0025.Key = "listViewItemBackgroundColor";
				var resolvedValue_0025 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0025).ProvideValue(CreateServiceProvider(new object[]{view_0016, control_0003, view_0002, setter_0001, setter_0002, view_0001}, global::Xamarin.Forms.VisualElement.BackgroundColorProperty, 45, 77));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0016).SetDynamicResource(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, resolvedValue_0025.Key);
				control_0003.Children.Add(view_0016);
				// The separator shares that row on top of the BoxView. Its 50-unit left inset
				// starts the line past the icon area, and IsBottomSeparatorVisible toggles it per
				// item.
				view_0017.SetValue(global::Xamarin.Forms.Grid.RowProperty, 1);
				var valueExtension_0026 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0026.Path = "IsBottomSeparatorVisible";
				valueExtension_0026.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsBottomSeparatorVisible, true), (source, value) => source.IsBottomSeparatorVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsBottomSeparatorVisible")});
				var bindObject_0026 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0026).ProvideValue(null);
				view_0017.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0026);
				view_0017.Margin = new global::Xamarin.Forms.Thickness(50.000000, 0.000000, 0.000000, 0.000000);
				control_0003.Children.Add(view_0017);
				// Linking happens from the inside out: the two-row grid becomes the frame's
				// content, the frame becomes the iOS entry's value, and that entry joins the
				// platform switch.
				view_0002.Content = control_0003;
				setter_0001.Value = view_0002;
				setter_0002.Platforms.Add(setter_0001);

				// The Android branch: the same columns and children as iOS, but in a single plain
				// grid with no clipping frame, so no corner radius and no bound outer margin.
				control_0002.Platform = new global::System.Collections.Generic.List<string>(1){"Android"};
				control_0001.Padding = new global::Xamarin.Forms.Thickness(0.000000, 0.000000, 0.000000, 0.000000);
				var valueExtension_0027 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0027.Path = "BackgroundColor";
				valueExtension_0027.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.BackgroundColor, true), (source, value) => source.BackgroundColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "BackgroundColor")});
				var bindObject_0027 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0027).ProvideValue(null);
				control_0001.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, bindObject_0027);
				control_0001.Margin = new global::Xamarin.Forms.Thickness(0.000000, 0.000000, 0.000000, 0.000000);
				control_0001.RowSpacing = 0.000000;
				control_0001.ColumnSpacing = 0.000000;
				view_0018.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
				control_0001.ColumnDefinitions.Add(view_0018);
				control_0001.ColumnDefinitions.Add(view_0019);
				view_0020.SetValue(global::Xamarin.Forms.ColumnDefinition.WidthProperty, new global::Xamarin.Forms.GridLengthTypeConverter().ConvertFromInvariantString("Auto"));
				control_0001.ColumnDefinitions.Add(view_0020);
				// Android icon badge frame, configured identically to the iOS one: 8-unit left
				// margin, 4-unit padding, 8-unit rounded corners and visibility bound to
				// IsIconVisible.
				view_0021.Margin = new global::Xamarin.Forms.Thickness(8.000000, 0.000000, 0.000000, 0.000000);
				view_0021.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0028 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0028.Path = "IsIconVisible";
				valueExtension_0028.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsIconVisible, true), (source, value) => source.IsIconVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsIconVisible")});
				var bindObject_0028 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0028).ProvideValue(null);
				view_0021.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0028);
				view_0021.Padding = new global::Xamarin.Forms.Thickness(4.000000);
				view_0021.HasShadow = false;
				view_0021.IsClippedToBounds = true;
				view_0021.CornerRadius = 8.000000f;
				var valueExtension_0029 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0029.Path = "IconBackgroundColor";
				valueExtension_0029.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.IconBackgroundColor, true), (source, value) => source.IconBackgroundColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IconBackgroundColor")});
				var bindObject_0029 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0029).ProvideValue(null);
				view_0021.SetBinding(global::Xamarin.Forms.VisualElement.BackgroundColorProperty, bindObject_0029);
				var valueExtension_0030 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0030.Key = "separatorColor";
				// The provider target list here is shorter than on iOS because the Android chain
				// has no frame or two-row grid: frame, control_0001, control_0002, setter_0002,
				// root, then parentValues.
				var resolvedValue_0030 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0030).ProvideValue(CreateServiceProvider(new object[]{view_0021, control_0001, control_0002, setter_0002, view_0001}, global::Xamarin.Forms.Frame.BorderColorProperty, 57, 238));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0021).SetDynamicResource(global::Xamarin.Forms.Frame.BorderColorProperty, resolvedValue_0030.Key);
				// Icon image: source from Icon, tint from IconColor, fixed 18 by 18 request, shown
				// only when IsIconVisible is true.
				var valueExtension_0031 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0031.Path = "Icon";
				valueExtension_0031.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.ImageSource>(source => (source.Icon, true), (source, value) => source.Icon = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Icon")});
				var bindObject_0031 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0031).ProvideValue(null);
				view_0022.SetBinding(global::Xamarin.Forms.Image.SourceProperty, bindObject_0031);
				view_0022.Margin = new global::Xamarin.Forms.Thickness(2.000000);
				view_0022.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0032 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0032.Path = "IconColor";
				valueExtension_0032.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Color>(source => (source.IconColor, true), (source, value) => source.IconColor = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IconColor")});
				var bindObject_0032 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0032).ProvideValue(null);
				view_0022.SetBinding(global::Chinese.CustomImage.TintColorProperty, bindObject_0032);
				var valueExtension_0033 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0033.Path = "IsIconVisible";
				valueExtension_0033.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsIconVisible, true), (source, value) => source.IsIconVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsIconVisible")});
				var bindObject_0033 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0033).ProvideValue(null);
				view_0022.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0033);
				view_0022.WidthRequest = 18.000000;
				view_0022.HeightRequest = 18.000000;
				view_0021.Content = view_0022;
				control_0001.Children.Add(view_0021);
				// Android title label in the middle column, using the same item margin, one-time
				// title, truncation, themed text color and per-item font family as the iOS label.
				view_0023.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				var valueExtension_0034 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0034.Path = "Margin";
				valueExtension_0034.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.Margin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Margin")});
				var bindObject_0034 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0034).ProvideValue(null);
				view_0023.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0034);
				view_0023.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				var valueExtension_0035 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0035.Mode = global::Xamarin.Forms.BindingMode.OneTime;
				valueExtension_0035.Path = "Title";
				valueExtension_0035.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, string>(source => (source.Title, true), null, null);
				var bindObject_0035 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0035).ProvideValue(null);
				view_0023.SetBinding(global::Xamarin.Forms.Label.TextProperty, bindObject_0035);
				view_0023.LineBreakMode = global::Xamarin.Forms.LineBreakMode.TailTruncation;
				var valueExtension_0036 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0036.Key = "defaultTextColor";
				var resolvedValue_0036 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0036).ProvideValue(CreateServiceProvider(new object[]{view_0023, control_0001, control_0002, setter_0002, view_0001}, global::Xamarin.Forms.Label.TextColorProperty, 61, 163));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0023).SetDynamicResource(global::Xamarin.Forms.Label.TextColorProperty, resolvedValue_0036.Key);
				view_0023.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				var valueExtension_0037 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0037.Path = "IsTitleVisible";
				valueExtension_0037.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsTitleVisible, true), (source, value) => source.IsTitleVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsTitleVisible")});
				var bindObject_0037 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0037).ProvideValue(null);
				view_0023.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0037);
				var value_0003 = ((global::Xamarin.Forms.IExtendedTypeConverter)new global::Xamarin.Forms.FontSizeConverter()).ConvertFromInvariantString("Default", CreateServiceProvider(new object[]{view_0023, control_0001, control_0002, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontSizeProperty, 61, 272));
				view_0023.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, value_0003);
				var valueExtension_0038 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0038.Path = "FontFamily";
				valueExtension_0038.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, string>(source => (source.FontFamily, true), (source, value) => source.FontFamily = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "FontFamily")});
				var bindObject_0038 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0038).ProvideValue(null);
				view_0023.SetBinding(global::Xamarin.Forms.Label.FontFamilyProperty, bindObject_0038);
				control_0001.Children.Add(view_0023);
				// Custom content slot sharing the title's column, read once from MenuItem.Xaml and
				// toggled by IsXamlVisible.
				view_0024.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 1);
				var valueExtension_0039 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0039.Path = "Margin";
				valueExtension_0039.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.Margin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "Margin")});
				var bindObject_0039 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0039).ProvideValue(null);
				view_0024.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0039);
				var valueExtension_0040 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0040.Mode = global::Xamarin.Forms.BindingMode.OneTime;
				valueExtension_0040.Path = "Xaml";
				valueExtension_0040.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.ContentView>(source => (source.Xaml, true), null, null);
				var bindObject_0040 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0040).ProvideValue(null);
				view_0024.SetBinding(global::Xamarin.Forms.ContentView.ContentProperty, bindObject_0040);
				var valueExtension_0041 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0041.Path = "IsXamlVisible";
				valueExtension_0041.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsXamlVisible, true), (source, value) => source.IsXamlVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsXamlVisible")});
				var bindObject_0041 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0041).ProvideValue(null);
				view_0024.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0041);
				control_0001.Children.Add(view_0024);
				// Android tap indicator, same image name, size, tint resource and visibility
				// binding as on iOS.
				view_0025.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				view_0025.SetValue(global::Xamarin.Forms.Grid.ColumnProperty, 2);
				view_0025.SetValue(global::Xamarin.Forms.Image.SourceProperty, new global::Xamarin.Forms.ImageSourceConverter().ConvertFromInvariantString("cantap"));
				view_0025.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0025.Margin = new global::Xamarin.Forms.Thickness(4.000000, 0.000000, 8.000000, 0.000000);
				var valueExtension_0042 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0042.Key = "tapButtonColor";
				var resolvedValue_0042 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0042).ProvideValue(CreateServiceProvider(new object[]{view_0025, control_0001, control_0002, setter_0002, view_0001}, global::Chinese.CustomImage.TintColorProperty, 64, 142));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0025).SetDynamicResource(global::Chinese.CustomImage.TintColorProperty, resolvedValue_0042.Key);
				view_0025.HeightRequest = 10.000000;
				view_0025.WidthRequest = 10.000000;
				var valueExtension_0043 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0043.Path = "IsTapIconVisible";
				valueExtension_0043.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsTapIconVisible, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsTapIconVisible")});
				var bindObject_0043 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0043).ProvideValue(null);
				view_0025.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0043);
				control_0001.Children.Add(view_0025);
				// Instead of a separate row, the Android separator sits in row zero across all
				// three columns and is pushed to the bottom with VerticalOptions End, so it
				// overlays the lower edge of the content rather than adding height. Note that it
				// has no left inset here.
				view_0026.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				view_0026.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 3);
				var valueExtension_0044 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0044.Path = "IsBottomSeparatorVisible";
				valueExtension_0044.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsBottomSeparatorVisible, true), (source, value) => source.IsBottomSeparatorVisible = value, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsBottomSeparatorVisible")});
				var bindObject_0044 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0044).ProvideValue(null);
				view_0026.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0044);
				view_0026.VerticalOptions = global::Xamarin.Forms.LayoutOptions.End;
				control_0001.Children.Add(view_0026);
				// Locked-feature badge for Android: spans all three columns of the single row and
				// aligns to the right, so it overlaps the tap indicator column when shown.
				view_0028.SetValue(global::Xamarin.Forms.Grid.ColumnSpanProperty, 3);
				view_0028.SetValue(global::Xamarin.Forms.Grid.RowProperty, 0);
				view_0028.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0028.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.End;
				var valueExtension_0045 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0045.Path = "IsVisibleLockedFeature";
				valueExtension_0045.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, bool>(source => (source.IsVisibleLockedFeature, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "IsVisibleLockedFeature")});
				var bindObject_0045 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0045).ProvideValue(null);
				view_0028.SetBinding(global::Xamarin.Forms.VisualElement.IsVisibleProperty, bindObject_0045);
				var valueExtension_0046 = new global::Xamarin.Forms.Xaml.BindingExtension();
				valueExtension_0046.Path = "NotificationMargin";
				valueExtension_0046.TypedBinding = new global::Xamarin.Forms.Internals.TypedBinding<global::Chinese.MenuItem, global::Xamarin.Forms.Thickness>(source => (source.NotificationMargin, true), null, new[]{new global::System.Tuple<global::System.Func<global::Chinese.MenuItem, object>, string>(source => source, "NotificationMargin")});
				var bindObject_0046 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.BindingBase>)valueExtension_0046).ProvideValue(null);
				view_0028.SetBinding(global::Xamarin.Forms.View.MarginProperty, bindObject_0046);
				// Same glyph, size, color and font resource as the iOS badge.
				var resolvedValue__String2 = "\uf023";
				view_0027.VerticalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0027.HorizontalOptions = global::Xamarin.Forms.LayoutOptions.Center;
				view_0027.Text = resolvedValue__String2;
				var value_0004 = ((global::Xamarin.Forms.IExtendedTypeConverter)new global::Xamarin.Forms.FontSizeConverter()).ConvertFromInvariantString("12", CreateServiceProvider(new object[]{view_0027, view_0028, control_0001, control_0002, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontSizeProperty, 69, 145));
				view_0027.SetValue(global::Xamarin.Forms.Label.FontSizeProperty, value_0004);
				view_0027.TextColor = global::Xamarin.Forms.Color.DarkOrange;
				view_0027.Margin = new global::Xamarin.Forms.Thickness(1.000000, -2.000000, 4.000000, 0.000000);
				var valueExtension_0047 = new global::Xamarin.Forms.Xaml.DynamicResourceExtension();
				valueExtension_0047.Key = "fontSolid";
				var resolvedValue_0047 = ((global::Xamarin.Forms.Xaml.IMarkupExtension<global::Xamarin.Forms.Internals.DynamicResource>)valueExtension_0047).ProvideValue(CreateServiceProvider(new object[]{view_0027, view_0028, control_0001, control_0002, setter_0002, view_0001}, global::Xamarin.Forms.Label.FontFamilyProperty, 69, 200));
				((global::Xamarin.Forms.Internals.IDynamicResourceHandler)view_0027).SetDynamicResource(global::Xamarin.Forms.Label.FontFamilyProperty, resolvedValue_0047.Key);
				view_0028.Children.Add(view_0027);
				control_0001.Children.Add(view_0028);
				// Android layout wired into its On entry; setter_0002 now holds both platform
				// entries.
				control_0002.Value = control_0001;
				setter_0002.Platforms.Add(control_0002);
				// OnPlatform<View> is cast to View before being added to the root. The cast relies
				// on the OnPlatform implicit conversion, which picks the entry for the running
				// platform at this point, so only that one layout becomes the root's child.
				view_0001.Children.Add((global::Xamarin.Forms.View)setter_0002);
				// The CreateServiceProvider local function below is never reached by control flow;
				// it is only called from the statements above.
				return view_0001;

				// Builds the context a markup extension or type converter needs. targets lists the
				// element being set first, followed by its ancestors from inner to outer, and
				// targetProperty names the bindable property being assigned. The two integers are
				// the markup position reported by the line-info service if a conversion fails.
				global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider CreateServiceProvider(object[] targets, object targetProperty, int lineNumber, int linePosition)
				{
					// Concatenates the element chain with parentValues. For seven targets and two
					// parent values the array holds nine entries: the targets at indexes 0 to 6
					// and the parent values at 7 and 8, keeping innermost objects first.
					var objectAndParents = new object[targets.Length + parentValues.Length];
					global::System.Array.Copy(targets, 0, objectAndParents, 0, targets.Length);
					global::System.Array.Copy(parentValues, 0, objectAndParents, targets.Length, parentValues.Length);
					var serviceProvider = new global::Xamarin.Forms.Xaml.Internals.XamlServiceProvider();
					// One SimpleValueTargetProvider serves both as the target provider, exposing
					// the current object, its parents and the target property, and as the
					// reference provider, which resolves names through the captured name scope.
					var valueTargetProvider = new global::Xamarin.Forms.Xaml.Internals.SimpleValueTargetProvider(objectAndParents, targetProperty, name_scope_reference);
					serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IProvideValueTarget), valueTargetProvider);
					serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IReferenceProvider), valueTargetProvider);
					// Maps the XML prefixes used by the markup: the default and x namespaces,
					// controls to the Chinese namespace and system to the core System types.
					var namespaceResolver = new global::Xamarin.Forms.Xaml.Internals.XmlNamespaceResolver();
					namespaceResolver.Add("", "http://xamarin.com/schemas/2014/forms");
					namespaceResolver.Add("x", "http://schemas.microsoft.com/winfx/2009/xaml");
					namespaceResolver.Add("controls", "clr-namespace:Chinese");
					namespaceResolver.Add("system", "clr-namespace:System;assembly=mscorlib");
					// Types are resolved against the assembly that contains ItemTemplateLoader, where the
					// "controls" prefix maps to the Chinese namespace.
					serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXamlTypeResolver), new global::Xamarin.Forms.Xaml.Internals.XamlTypeResolver(namespaceResolver, System.Reflection.IntrospectionExtensions.GetTypeInfo(typeof(global::Chinese.Parts.Reference.ReferenceView.ItemTemplateLoader)).Assembly));
					// Position information lets errors raised while resolving a resource or
					// converting a string point back to the element that caused them.
					serviceProvider.Add(typeof(global::Xamarin.Forms.Xaml.IXmlLineInfoProvider), new global::Xamarin.Forms.Xaml.Internals.XmlLineInfoProvider(new global::Xamarin.Forms.Xaml.XmlLineInfo(lineNumber, linePosition)));
					// A fresh provider is returned for each call, so no provider state is shared
					// between different properties or elements.
					return serviceProvider;
				}
			}
		}
	}
}
