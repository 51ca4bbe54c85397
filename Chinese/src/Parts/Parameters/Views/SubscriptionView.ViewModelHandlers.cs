/*
 * Code-behind that ties a Syncfusion list of subscription items and three buttons to a
 * SubscriptionViewModel taken from BindingContext. It sizes the list and its surrounding views
 * from the item count, and passes selections, taps and clicks to view-model methods. Every handler
 * does nothing unless BindingContext is a SubscriptionViewModel.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubscriptionView : CustomContentView
    {
        public SubscriptionView()
        {
            InitializeComponent();
            
            // Copies the list's laid-out height into the grid whenever visibility or height
            // changes, skipping -1, which is the height of a view not yet laid out.
            ListViewSubscriptions.PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == "IsVisible")
                {
                    if (ListViewSubscriptions.Height != -1)
                        GridSubscriptionsList.HeightRequest = ListViewSubscriptions.Height;
                }
                if (e.PropertyName == nameof(ListViewSubscriptions.Height))
                {
                    if(ListViewSubscriptions.Height != -1)
                        GridSubscriptionsList.HeightRequest = ListViewSubscriptions.Height;
                }
            };
            
            BindingContextChanged += (s, e) =>
            {
                if (BindingContext is SubscriptionViewModel svm)
                {
                    // Items are loaded first so that the count used for sizing is current; for
                    // example, 3 items give a list height of 36 + 210 = 246 and a GroupView height
                    // of 5 × 246 = 1230.
                    svm.GetProductInfos();
                    ListViewSubscriptions.HeightRequest= 36 + 70*svm.SubscriptionItems.Count;
                    GroupView.View.HeightRequest = 5 * (36 + 70 * svm.SubscriptionItems.Count);
                }
            };
        }
        
        /// <summary>
        /// When the selection is cleared, FirstOrDefault yields null, so SelectedDuration becomes
        /// null.
        /// </summary>
        private void ListViewSubscriptions_OnSelectionChanged(object sender, Syncfusion.ListView.XForms.ItemSelectionChangedEventArgs e)
        {
            if (BindingContext is SubscriptionViewModel svm)
                svm.SelectedDuration = (SubscriptionItemViewModel)e.Items.FirstOrDefault();
        }

        /// <summary>
        /// A tap sets the same property as a selection change.
        /// </summary>
        private void ListViewSubscriptions_OnItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            if (BindingContext is SubscriptionViewModel svm)
                svm.SelectedDuration = (SubscriptionItemViewModel)e.ItemData;
        }

        private void ButtonPrevious_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is SubscriptionViewModel svm)
                svm.SelectPrevious();
        }

        private void ButtonNext_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is SubscriptionViewModel svm)
                svm.SelectNext();
        }

        private void ButtonRestore_OnClicked(object sender, EventArgs e)
        {
            if (BindingContext is SubscriptionViewModel svm)
                svm.RestorePurchases();
        }
    }
}
