using System;
using Xamarin.Forms;

namespace Chinese
{
	public class CustomMasterDetailPage : MasterDetailPage
	{
        /// <summary>
        /// Two-way bindable drawer width, defaulting to 0.
        /// </summary>
        public static readonly BindableProperty DrawerWidthProperty = BindableProperty.Create
            (nameof(DrawerWidth), typeof(int), typeof(CustomMasterDetailPage), 0, BindingMode.TwoWay);

        public int DrawerWidth
        {
            get { return (int)GetValue(DrawerWidthProperty); }
            set { SetValue(DrawerWidthProperty, value); }
        }

        public bool LargeMaster { get; set; }
		/// <summary>
		/// Callback field, not an event; assigning replaces any earlier handler and it may be null.
		/// </summary>
		public Action<DeviceOrientation> OrientationChanged;
		public DeviceOrientation Orientation { get; set; }
		public Action SetBarTintColor { get; set; }

		/// <summary>
		/// Beside the detail when the window is wide enough, over it in a narrow split view.
		/// </summary>
		public void SplitViewChanged()
		{
			MasterBehavior = App.IsSplitView && !App.IsWideSplitView ? MasterBehavior.Popover : MasterBehavior.Split;
		}
    }
}
