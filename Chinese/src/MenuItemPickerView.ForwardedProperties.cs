/*
 * Declares bindable properties on a picker view and forwards most of their changes to the object
 * held in its MenuItem member. Each forwarded property has a static propertyChanged callback. The
 * callback casts the bindable to the view, checks that MenuItem currently holds a MenuItem, and
 * copies the new value onto the matching member of that item. The properties without a callback
 * only store their value, so any effect they have comes from bindings against the view. The
 * constructor builds the XAML elements before pointing Self's binding context at the view.
 */
using Xamarin.Forms.Xaml;
using Xamarin.Forms;

namespace Chinese
{
    public partial class MenuItemPickerView : ContentView
    {
        /// <summary>
        /// InitializeComponent runs first so the elements declared in XAML exist before Self is
        /// used.
        /// </summary>
        public MenuItemPickerView()
        {
            InitializeComponent();
            // Making the view its own binding context lets bindings inside Self read the bindable
            // properties below by name.
            Self.BindingContext = this;
        }

        #region Bindable Properties


        /// <summary>
        /// No callback, so the value is only stored on the view and is not copied to the inner item
        /// here.
        /// </summary>
        public static BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(CornerRadius), typeof(MenuItemPickerView), default(CornerRadius));
        /// <summary>
        /// Xamarin.Forms calls propertyChanged only when the value actually changes. No callback
        /// runs for the default value, so the inner item keeps its own title until Title is first
        /// set to something else.
        /// </summary>
        public static BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(MenuItemPickerView), default(string), propertyChanged: OnTitleChanged);

        /// <summary>
        /// Every callback below follows this shape. For example, if Title is set to "Rice" while
        /// MenuItem is null, the pattern match fails and nothing is copied. The view still holds
        /// "Rice", but nothing in this code copies it across later.
        /// </summary>
        private static void OnTitleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.Title = (string)newValue;
        }
        /// <summary>
        /// Writes IsSwitchVisible on the item, not a title flag.
        /// </summary>
        public static BindableProperty TitleVisibilityProperty = BindableProperty.Create(nameof(TitleVisibility), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnTitleVisibilityChanged);

        private static void OnTitleVisibilityChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsSwitchVisible = (bool)newValue;
        }
        /// <summary>
        /// The cast in the callback holds because BindableProperty keeps the stored value of the
        /// declared bool type.
        /// </summary>
        public static BindableProperty IsToggledProperty = BindableProperty.Create(nameof(IsToggled), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnIsToggledChanged);

        private static void OnIsToggledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsToggled = (bool)newValue;
        }
        /// <summary>
        /// A false value here is copied to the inner item's IsEnabled. That property belongs to the
        /// inner item, not to the view itself.
        /// </summary>
        public static BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnIsEnabledChanged);

        private static void OnIsEnabledChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsEnabled = (bool)newValue;
        }
        /// <summary>
        /// Also writes IsSwitchVisible, the same target as TitleVisibility. Whichever of the two
        /// changed last decides the item's value.
        /// </summary>
        public static BindableProperty IsTitleVisible2Property = BindableProperty.Create(nameof(IsTitleVisible2), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnIsTitleVisibleChanged);

        private static void OnIsTitleVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsSwitchVisible = (bool)newValue;
        }
        /// <summary>
        /// The default of 0 is never forwarded. The item's FontSize changes only after a different
        /// value is set.
        /// </summary>
        public static BindableProperty TitleFontSizeProperty = BindableProperty.Create(nameof(TitleFontSize), typeof(double), typeof(MenuItemPickerView), default(double), propertyChanged: OnTitleFontSizeChanged);

        private static void OnTitleFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.FontSize = (double)newValue;
        }
        /// <summary>
        /// A null new value is passed through as null.
        /// </summary>
        public static BindableProperty TitleFontFamilyProperty = BindableProperty.Create(nameof(TitleFontFamily), typeof(string), typeof(MenuItemPickerView), default(string), propertyChanged: OnTitleFontFamilyChanged);

        private static void OnTitleFontFamilyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.FontFamily = (string)newValue;
        }
        /// <summary>
        /// Only the text is forwarded. The visibility flags below have no callbacks.
        /// </summary>
        public static BindableProperty DescriptionProperty = BindableProperty.Create(nameof(Description), typeof(string), typeof(MenuItemPickerView), default(string), propertyChanged: OnDescriptionChanged);

        private static void OnDescriptionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.Description = (string)newValue;
        }
        /// <summary>
        /// These three properties have no callbacks, so setting them changes nothing on the inner
        /// item through this code.
        /// </summary>
        public static BindableProperty IsDescriptionVisibleProperty = BindableProperty.Create(nameof(IsDescriptionVisible), typeof(bool), typeof(MenuItemPickerView), default(bool));
        public static BindableProperty IsDesscriptionVisibleProperty = BindableProperty.Create(nameof(IsDesscriptionVisible), typeof(bool), typeof(MenuItemPickerView), default(bool));
        public static BindableProperty IsIconVisibleProperty = BindableProperty.Create(nameof(IsIconVisible), typeof(bool), typeof(MenuItemPickerView), default(bool));
        /// <summary>
        /// The new value is unboxed as Color and copied to the item's IconBackgroundColor.
        /// </summary>
        public static BindableProperty IconBackgroundColorProperty = BindableProperty.Create(nameof(IconBackgroundColor), typeof(Color), typeof(MenuItemPickerView), default(Color), propertyChanged: OnIconBackgroundColorChanged);

        private static void OnIconBackgroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IconBackgroundColor = (Color)newValue;
        }
        /// <summary>
        /// Copied to the item's Icon member, which has a different name.
        /// </summary>
        public static BindableProperty IconSourceProperty = BindableProperty.Create(nameof(IconSource), typeof(ImageSource), typeof(MenuItemPickerView), default(ImageSource), propertyChanged: OnIconSourceChanged);

        private static void OnIconSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.Icon = (ImageSource)newValue;
        }
        /// <summary>
        /// Copied to the item's IconColor member, which has a different name.
        /// </summary>
        public static BindableProperty IconTintColorProperty = BindableProperty.Create(nameof(IconTintColor), typeof(Color), typeof(MenuItemPickerView), default(Color), propertyChanged: OnIconTintColorChanged);

        private static void OnIconTintColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IconColor = (Color)newValue;
        }
        /// <summary>
        /// Unlike IsIconVisible above, this property is the one that reaches the item's
        /// IsIconVisible.
        /// </summary>
        public static BindableProperty IsIconVisible2Property = BindableProperty.Create(nameof(IsIconVisible2), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnIsIconVisible2Changed);

        private static void OnIsIconVisible2Changed(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsIconVisible = (bool)newValue;
        }
        /// <summary>
        /// Stores a MenuItem but has no callback. Nothing here connects it to the MenuItem member
        /// that the callbacks write to.
        /// </summary>
        public static BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(MenuItem), typeof(MenuItemPickerView), default(MenuItem));
    
        /// <summary>
        /// Same forwarding pattern as the others. When MenuItem is null, the change to the
        /// separator is not copied across.
        /// </summary>
        public static BindableProperty IsBottomSeparatorVisibleProperty = BindableProperty.Create(nameof(IsBottomSeparatorVisible), typeof(bool), typeof(MenuItemPickerView), default(bool), propertyChanged: OnIsBottomSeparatorVisibleChanged);

        private static void OnIsBottomSeparatorVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var self = (MenuItemPickerView)bindable;
            if (self.MenuItem is MenuItem ctrl)
                ctrl.IsBottomSeparatorVisible = (bool)newValue;
        }

        #endregion
    }
}
