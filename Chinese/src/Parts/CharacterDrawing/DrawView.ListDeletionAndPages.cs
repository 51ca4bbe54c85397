/*
 * Handles list deletion, list count updates, split-view reset, and opening modal pages for word
 * details, statistics and a list-request email. Deletion, statistics and the email request are
 * open only to non-free subscriptions; free users get the subscription message instead. Deleting a
 * list removes it from the database, the list view's data source and the listsView collection,
 * then marks the matching server list as not downloaded. On tablets, the detail pane is also
 * cleared when the deleted list was the selected one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Parts.CharacterDrawing.Views;
using Chinese.Parts.Classes;
using Microsoft.AppCenter.Analytics;
using Syncfusion.Data.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using EmailMessage = Xamarin.Essentials.EmailMessage;

namespace Chinese.Parts.CharacterDrawing
{
	public partial class DrawView : CustomContentView
	{
		private async Task DeleteEditionView(DrawingList drawingList)
		{
			if (App.Settings.Subscription != Subscriptions.Free)
			{
				var delete = Localization.Language[App.Language].DeleteList;

				// The action sheet returns the chosen label, so deletion runs only when it equals
				// the delete label; cancelling does nothing.
				if (await Utils.DisplayCustomActionSheet(ParentContentPage, drawingList.NAME,
						Localization.Language[App.Language].Cancel,
						delete,"\uF2ED") == delete)
				{
					// This is evaluated before the list is removed, so the comparison uses the
					// selection as it was when the user confirmed.
					var deleteDate = Utils.IsTablet() && (listViewLists.SelectedItem as DrawingList)?.LIST_ID == drawingList.LIST_ID;

					App.ADO.DeleteDrawingList(drawingList.LIST_ID);
				
					listViewLists.DataSource.Items.Remove(drawingList);
					listsView.Remove(drawingList);
					
					listViewLists.UpdateView();
					
					// Server lists are matched by UUID rather than LIST_ID; when listsServer is
					// null or has no match, nothing changes.
					var listServer = listsServer?.FirstOrDefault(x => x.UUID == drawingList.UUID);
					
					if (listServer != null)
						listServer.IsDownloaded = false;

					if (Utils.IsTablet())
					{
						if (deleteDate)
						{
							CurrentStudyListView = null;
							SetEmptyDetail();
						}
					}
				}
			}
			else
			{
				App.SubscriptionManager.ShowMessage();
			}
		}
		
		public void UpdateListCount(int listId, int count)
		{
			// If lists is null or no entry has this id, the call changes nothing.
			var list = lists?.FirstOrDefault(x => x.LIST_ID == listId);
		
			if (list != null)
			{
				list.ENTRY_COUNT = count;
			}
		}
		
		public void SplitViewChanged()
		{
			CurrentStudyListView = null;
			
			// Both the local and the server item backgrounds return to the theme color, which
			// clears any selection highlight.
			listsView?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
			listsViewServer?.ForEach(x => x.BackgroundColor = (Color)Application.Current.Resources["listViewItemBackgroundColor"]);
		}

		public async Task ShowWordDetails(string word)
		{
			Analytics.TrackEvent("Widge : Traductions de l'élément depuis Widget");
			
			var studies = App.ADO.GetDrawingStudiesFromId(word);

			// Only the first matching study is shown; if none is found, no page opens.
			if (studies?.Count > 0)
			{
				var details = studies[0];
				
				var page = new WordDetailsView(ParentNavigationPage, details, true, true)
				{
					IsFormSheet = true,
					SeparatorVisibility = SeparatorVisibility.None,
					ContentPageType = ContentPageTypes.Definition
				};

				// Animation is enabled only on iOS.
				await Navigation.PushModalAsync(new CustomNavigationPage(page)
				{
					RemoveSeparator = true,
					IsFormSheet = true
				}, Device.RuntimePlatform == Device.iOS);
			}
		}

		public async Task ShowStatistics()
		{
			if (App.Settings.Subscription != Subscriptions.Free)
			{
				var mainPage = new MainContentPage(true)
				{
					SeparatorVisibility = SeparatorVisibility.None,
					Title = Localization.Language[App.Language].Statistics
				};

				var page = new StatisticsView(ParentNavigationPage, mainPage, lists);
				
				mainPage.Content = page;

				await Navigation.PushModalAsync(new CustomNavigationPage(mainPage)
				{
					IsFormSheet = true,
					RemoveSeparator = true,
					IsModal = Utils.IsTablet()
				});
			}
			else
			{
				App.SubscriptionManager.ShowMessage();
			}
		}
		
		private async void ButtonRequestList_OnClicked(object sender, EventArgs e)
		{
			if (App.Settings.Subscription != Subscriptions.Free)
			{
				try
				{
					var message = $"{Localization.Label.ListLabel} : \r\n";
					message	+= $"{Localization.Label.ListGroup} : \r\n";
					message += $"{Localization.Label.ListDescription} : \r\n";
					// The template's last line has no trailing line break.
					message += $"{Localization.Label.RequestListManualOrWords + "/" + Localization.Label.ListWords1} {Localization.Label.ListWords2}";

					var email = new EmailMessage
					{
						To = new List<string> {"contact@appsupport.example"},
						Subject = $"Chinese Guru / {Localization.Label.RequestList}",
						Body = message
					};

					await Email.ComposeAsync(email);
				}
				catch (Exception ex)
				{
					// Any exception from building or composing the email shows the no-mail-client
					// alert.
					await ParentContentPage.DisplayAlert("", Localization.Language[App.Language].NoMailClient, "OK");
				}
			}
			else
			{
				App.SubscriptionManager.ShowMessage();
			}
		}
	}
}
