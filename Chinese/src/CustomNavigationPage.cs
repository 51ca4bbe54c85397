/*
 * Navigation page holding segment and bar settings, styled at construction through iOS platform
 * options on iOS and through fixed resource colors elsewhere. Segment changes go out through
 * SetSelectedSegmentAction on every SelectedSegment assignment, while SetSelectedSegment also
 * raises SelectedSegmentChanged. IsFormSheet and IsSmall together choose the iOS modal
 * presentation style.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using iOSSpecific = Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace Chinese
{
    public class CustomNavigationPage : NavigationPage
    {
        int _selectedSegment;
        public int SelectedSegment
        {
            get { return (_selectedSegment); }
            // Forwards every assignment, repeats included, to SetSelectedSegmentAction when one is
            // attached; it never raises SelectedSegmentChanged.
            set
            {
                _selectedSegment = value;
                SetSelectedSegmentAction?.Invoke(value);
            }
        }
        public event System.EventHandler<int> SelectedSegmentChanged;
        /// <summary>
        /// The argument must be a boxed int or the cast throws. Passing 2 stores 2, calls
        /// SetSelectedSegmentAction(2), then raises SelectedSegmentChanged with 2, so the action
        /// runs before event handlers.
        /// </summary>
        public void SetSelectedSegment(object o)
        {
            int segment = (int)o;
            SelectedSegment = segment;
            SelectedSegmentChanged?.Invoke(this, segment);
        }
        /// <summary>
        /// Null until assigned; the SelectedSegment setter invokes it null-conditionally.
        /// </summary>
        public Action<int> SetSelectedSegmentAction;
        public List<object> Segments { get; set; }
        public Color SelectedTextColor { get; set; }
        public Color TintColor { get; set; }
        public bool RemoveSeparator { get; set; }
        public Action SetBarTintColor { get; set; }
        public bool IsDetail { get; set; }

        bool isFormSheet;
        public bool IsFormSheet
        {
            get { return (isFormSheet); }
            // Only true on iOS applies a style: PageSheet, or FormSheet if IsSmall is already set.
            // False just stores the flag.
            set
            {
                isFormSheet = value;
                if (Device.RuntimePlatform == "iOS")
                {
                    if (value)
                    {
                        if (!IsSmall)
                        {
                            iOSSpecific.Page.SetModalPresentationStyle(On<iOS>(), iOSSpecific.UIModalPresentationStyle.PageSheet);
                        }
                        else
                        {
							iOSSpecific.Page.SetModalPresentationStyle(On<iOS>(), iOSSpecific.UIModalPresentationStyle.FormSheet);
						}
                    }
                }
            }
        }

        bool isSmall;
        public bool IsSmall
        {
            get { return (isSmall); }
            // Restyles only once IsFormSheet is true on iOS, so either order of setting the two
            // ends with FormSheet for small pages and PageSheet otherwise.
            set
            {
                isSmall = value;
                if (isFormSheet && Device.RuntimePlatform == "iOS")
                {
                    if (value)
                    {
                        iOSSpecific.Page.SetModalPresentationStyle(On<iOS>(), iOSSpecific.UIModalPresentationStyle.FormSheet);
                    }
                    else
                    {
                        iOSSpecific.Page.SetModalPresentationStyle(On<iOS>(), iOSSpecific.UIModalPresentationStyle.PageSheet);
                    }
                }
            }
        }

        public bool IsTranslucent { get; set; }

        public bool IsModal { get; set; }

        /// <summary>
        /// hasBigTitle turns on large titles and color picks the navigationBackgroundColor bar
        /// resource; both flags act only on iOS.
        /// </summary>
        public CustomNavigationPage(ContentPage page, bool hasBigTitle = false, bool color = false) : base(page)
        {
            if (Device.RuntimePlatform == "iOS")
            {
                TintColor = Utils.TintColor;

                IsTranslucent = false;
                // Dynamic resources let the iOS colors follow later resource dictionary changes,
                // such as a theme switch.
                SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");
                SetDynamicResource(NavigationPage.BarBackgroundColorProperty, color ? "navigationBackgroundColor" : "backgroundColor");
                SetDynamicResource(BackgroundColorProperty, "backgroundColor");
                iOSSpecific.NavigationPage.SetIsNavigationBarTranslucent(On<iOS>(), IsTranslucent);
                iOSSpecific.NavigationPage.SetHideNavigationBarSeparator(On<iOS>(), RemoveSeparator);
                iOSSpecific.NavigationPage.HideNavigationBarSeparator(On<iOS>());
                if (hasBigTitle)
                {
                    iOSSpecific.NavigationPage.SetPrefersLargeTitles(On<iOS>(), true);
                }
            }
            else
            {
                // Read once here, so these colors don't follow later resource changes; each key
                // must hold a Color or the cast throws.
                BarTextColor = App.IsDarkTheme ? (Color)Application.Current.Resources["defaultTextColor"] : Color.FromHex("#666666");
                BarBackgroundColor = (Color)Application.Current.Resources["backgroundColor"];
                BackgroundColor = (Color)Application.Current.Resources["backgroundColor"]; ;
            }
        }
    }
}
