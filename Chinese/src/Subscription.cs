/*
 * View model for one entry in a subscription list, wrapping an in-app billing product with display
 * labels and selection state; the template selector at the end gives detail entries their own row.
 * Selection and paid state drive derived display values such as scale, opacity, color and check
 * mark, and both setters raise notifications for all of them so bound views refresh. The label and
 * flag auto-properties raise nothing, so later changes to them are not seen by bindings.
 */
using System;
using System.ComponentModel;
using Plugin.InAppBilling;
using Xamarin.Forms;
using static Chinese.Constants;

namespace Chinese
{
	public class Subscription : INotifyPropertyChanged
	{
		public InAppBillingProduct InAppBillingProduct { get; set; }
		public Subscriptions SubscriptionType { get; set; }

		public string ProductName
		{
			get
			{
				var name = InAppBillingProduct?.Name ?? "";
				// On Android the name is cut at its first space, so "Annual plan" becomes
				// "Annual"; other platforms keep the full name, and a missing product gives an
				// empty string.
				if (Device.RuntimePlatform == Device.Android&&name.Contains(" ")) name = name.Split(' ')[0];
				return name;
			}
		}
		public string TrialLabel { get; set; } 
		public string RecurringLabel { get; set; } 
		public string PopularLabel { get; set; } 
		public bool IsVisiblePopularLabel { get; set; }
		public string PercentageLabel { get; set; } 
		public bool IsVisiblePercentageLabel { get; set; }
		public bool IsVisibleTrialLabel { get; set; } = true;

		/// <summary>
		/// Unselected items are drawn at 95% scale, selected ones at full size.
		/// </summary>
		public double Zoom => !IsSelected ? 0.95 : 1;

		private bool isSelected;
		public bool IsSelected
		{
			get { return isSelected; }
			set
			{
				isSelected = value;
				NotifyPropertyChanged("IsSelected");
				NotifyPropertyChanged("IsPaid");
				NotifyPropertyChanged("IsEnabled");
				NotifyPropertyChanged("Opacity");
				NotifyPropertyChanged("SelectionColor");
				NotifyPropertyChanged("IsVisibleCheck");
				NotifyPropertyChanged("Zoom");
			}
		}
		public bool IsVisibleCheck => IsSelected;

		private bool isPaid;
		public bool IsPaid
		{
			get { return isPaid; }
			set
			{
				isPaid = value;
				NotifyPropertyChanged("IsPaid");
				NotifyPropertyChanged("IsSelected");
				NotifyPropertyChanged("IsEnabled");
				NotifyPropertyChanged("Opacity");
				NotifyPropertyChanged("SelectionColor");
				NotifyPropertyChanged("IsVisibleCheck");
				NotifyPropertyChanged("Zoom");
			}
		}

		/// <summary>
		/// Unselected items are slightly faded, at 0.8 opacity.
		/// </summary>
		public double Opacity => !IsSelected ? .8 : 1;

		public bool IsEnabled { get; set; } = true;

		/// <summary>
		/// These link texts are read from the localization labels once, when the instance is
		/// created.
		/// </summary>
		public string Manage { get; set; } = Localization.Label.SubscriptionManage;
		public string CGU { get; set; } = Localization.Label.SubscriptionCGU;
		public string Privacy { get; set; } = Localization.Label.SubscriptionPrivacy;

		public bool IsDetails { get; set; }

		private string information;
		public string Information
		{
			get { return information; }
			set
			{
				information = value;
				NotifyPropertyChanged("Information");
			}
		}

		/// <summary>
		/// Paid takes precedence over selection: a paid item is dark orange whether selected or
		/// not; otherwise it is the app tint when selected and dark gray when not.
		/// </summary>
		public Color SelectionColor => IsPaid ? Color.DarkOrange : IsSelected ? Utils.TintColor : Color.DarkGray;

		public event PropertyChangedEventHandler PropertyChanged;
		public void NotifyPropertyChanged(string info)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(info));
		}
	}

	public class SubscriptionListViewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate SubscriptionTemplate { get; set; }
		public DataTemplate DetailsTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var subscription = (Subscription)item;
			// Detail entries share the list with product entries and get their own template.
			if (subscription.IsDetails) return DetailsTemplate;
			return SubscriptionTemplate;
		}
	}
}
