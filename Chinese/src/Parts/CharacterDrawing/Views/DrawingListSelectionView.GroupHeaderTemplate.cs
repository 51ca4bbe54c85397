/*
 * Builds, in code, the header view for groups in the drawing selection list: a bold key label and
 * a bracketed count, nested in grids, plus a separator picked per platform. GroupHeaderTemplate
 * keeps the owning view so FindConverter can search its resources before the application's.
 * LoadDataTemplate resolves three converters once, then binds the views to the group's Level, Key
 * and Count and to the group object itself.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Chinese.Parts.CharacterDrawing.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class DrawingListSelectionView : CustomContentView
{
	private sealed partial class GroupHeaderTemplate
	{
		/// <summary>
		/// Source of view-level resources for converter lookup; may be null, in which case only
		/// application resources are searched.
		/// </summary>
		private readonly DrawingListSelectionView owner;

		internal GroupHeaderTemplate(DrawingListSelectionView owner)
		{
			this.owner = owner;
		}

		/// <summary>
		/// A key in the owner's resources wins over the same key in application resources; an
		/// absent key or a non-converter value yields null, and a binding with a null converter
		/// passes its value through unchanged.
		/// </summary>
		private IValueConverter FindConverter(string key)
		{
			object value;
			if (owner != null && owner.Resources != null && owner.Resources.TryGetValue(key, out value))
			{
				return value as IValueConverter;
			}
			if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
			{
				return value as IValueConverter;
			}
			return null;
		}

		/// <summary>
		/// The same converter is bound to properties of different types (margin, layout options,
		/// size, colour, visibility), so its Convert receives each target's type.
		/// </summary>
		internal object LoadDataTemplate()
		{
			IValueConverter multiHeaderConverter = FindConverter("multiHeaderConverter");
			IValueConverter heightConverter = FindConverter("heightConverter");
			IValueConverter countConverter = FindConverter("countConverter");

			Grid headerGrid = new Grid();

			Grid levelGrid = new Grid();
			levelGrid.SetBinding(View.MarginProperty, new Binding("Level", converter: multiHeaderConverter));
			// Path "." binds the whole group object rather than one of its properties.
			levelGrid.SetBinding(VisualElement.HeightRequestProperty, new Binding(".", converter: heightConverter));

			Grid contentGrid = new Grid
			{
				RowSpacing = 0.0,
				ColumnSpacing = 0.0,
				VerticalOptions = LayoutOptions.Fill
			};
			contentGrid.SetBinding(View.HorizontalOptionsProperty, new Binding("Level", converter: multiHeaderConverter));

			StackLayout stackLayout = new StackLayout
			{
				Orientation = StackOrientation.Horizontal,
				VerticalOptions = LayoutOptions.Center,
				Spacing = 0.0
			};

			SmallCapsLabel smallCapsLabel = new SmallCapsLabel
			{
				FontAttributes = FontAttributes.Bold,
				LineBreakMode = LineBreakMode.NoWrap,
				VerticalOptions = LayoutOptions.Center
			};
			smallCapsLabel.SetBinding(Label.TextProperty, new Binding("Key"));
			smallCapsLabel.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: multiHeaderConverter));
			smallCapsLabel.SetBinding(Label.TextColorProperty, new Binding("Level", converter: multiHeaderConverter));
			stackLayout.Children.Add(smallCapsLabel);

			Label label = new Label
			{
				HorizontalTextAlignment = TextAlignment.Center,
				FontAttributes = FontAttributes.None,
				LineBreakMode = LineBreakMode.NoWrap,
				VerticalOptions = LayoutOptions.Center,
				Margin = new Thickness(2.0, 0.0, 0.0, 0.0)
			};
			// For a Count of 5 this shows "(5)".
			label.SetBinding(Label.TextProperty, new Binding("Count", stringFormat: "({0})"));
			label.SetBinding(Label.FontSizeProperty, new Binding("Level", converter: multiHeaderConverter));
			label.SetBinding(Label.TextColorProperty, new Binding("Level", converter: multiHeaderConverter));
			label.SetBinding(VisualElement.IsVisibleProperty, new Binding(".", converter: countConverter));
			stackLayout.Children.Add(label);

			contentGrid.Children.Add(stackLayout);
			levelGrid.Children.Add(contentGrid);
			headerGrid.Children.Add(levelGrid);

			// The implicit conversion to View below returns the value registered for the running
			// platform: an empty grid on iOS, a separator on Android.
			OnPlatform<View> onPlatform = new OnPlatform<View>();
			On on = new On
			{
				Platform = new List<string>(1) { "iOS" },
				Value = new Grid
				{
					VerticalOptions = LayoutOptions.End
				}
			};
			onPlatform.Platforms.Add(on);

			SeparatorView separatorView = new SeparatorView
			{
				VerticalOptions = LayoutOptions.End,
				Margin = new Thickness(0.0, 0.0, 0.0, 0.0)
			};
			separatorView.SetBinding(VisualElement.IsVisibleProperty, new Binding("Level", converter: multiHeaderConverter));
			On on2 = new On
			{
				Platform = new List<string>(1) { "Android" },
				Value = separatorView
			};
			onPlatform.Platforms.Add(on2);

			View separator = onPlatform;
			headerGrid.Children.Add(separator);
			return headerGrid;
		}
	}

	/// <summary>
	/// InitializeComponent loads the XAML-compiled part of this view.
	/// </summary>
	public DrawingListSelectionView()
	{
		InitializeComponent();
	}
}
