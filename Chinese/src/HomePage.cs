/*
 * Builds the app's four root tabs, for study, dictionary, tables and parameters, and keeps the
 * single instance and each tab's view in static properties so other code can reach them. Each tab
 * is a MainContentPage inside a CustomNavigationPage; on tablets that navigation page becomes the
 * Master of a split CustomMasterDetailPage with an empty Detail. After building, work is queued on
 * the main thread: the current tab's view is loaded, the inherited Action runs, a crash report may
 * be offered, and only then is App.IsLoaded set. Each tab change loads the selected view lazily
 * and saves the tab index to the settings. Reload tears all tabs down and builds them again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Chinese.Parts;
using Chinese.Parts.CharacterDrawing;
using Chinese.Parts.Dictionary;
using Chinese.Parts.Parameters;
using Chinese.Parts.Reference;
using Xamarin.Essentials;
using Xamarin.Forms;
using System.Collections.Generic;

namespace Chinese
{
	public class HomePage : CustomTabbedPage
	{
		bool showingMessage;

		public static HomePage Instance { get; private set; }
		public static DrawView DrawView { get; private set; }
		public static DictionaryView DictionaryView { get; private set; }
		public static ReferenceView ReferenceView { get; private set; }
		public static ParametersView ParametersView { get; private set; }

		/// <summary>
		/// On tablets the child tab is itself the split page; on phones the navigation page's
		/// current page is used if it is one. Otherwise the result is null.
		/// </summary>
		public CustomMasterDetailPage CurrentMasterDetailPage
		{
			get
			{
				if (Children[Index] is CustomMasterDetailPage)
					return Children[Index] as CustomMasterDetailPage;
				else
					return (Children[Index] as CustomNavigationPage)?.CurrentPage as CustomMasterDetailPage;
			}
		}

		/// <summary>
		/// IndexOf returns -1 when CurrentPage is not among Children, so the Children[Index] reads
		/// below need a selected tab.
		/// </summary>
		public int Index => Children.IndexOf(CurrentPage);
		public CustomNavigationPage CustomNavigationPage => Children[Index] as CustomNavigationPage;

		/// <summary>
		/// Each construction replaces the static Instance before any tab is built.
		/// </summary>
		public HomePage()
		{
			Instance = this;
			BuildUI();
		}

		public void Reload()
		{
			// BuildUI subscribes again at its end, so without this line the handler would be
			// attached twice after a reload. It also keeps the removals below from reaching the
			// handler.
			CurrentPageChanged -= HomePage_CurrentPageChanged;

			// Removal goes over a copy, because changing Children while it is being enumerated
			// would throw.
			foreach (var page in Children.ToList())
			{
				Children.Remove(page);
			}

			BuildUI();
			SetBarTintColor();
		}

		void BuildUI()
		{
			SetCustomTabbedPage();

			// Tablets on any platform but Android build the tab bar without a shadow.
			if (Utils.Device.Idiom == TargetIdiom.Tablet && Utils.Device.OS != Utils.TargetPlatform.Android)
				ShowShadow = false;

			// Tab titles come from the localized strings for App.Language. The content page's own
			// title is chosen per platform by Utils.Device.OnPlatform.
			var writingTitle = Localization.Language[App.Language].Study;
			var writing = new MainContentPage(false, AppTab.Writing)
			{
				Title = (string)Utils.Device.OnPlatform(writingTitle, "", null, null),
				ContentPageType = ContentPageTypes.Writing,
				HasMenuButton = true
			};

			var writingTab = new CustomNavigationPage(writing, false, false)
			{
				Title = writingTitle,
				IconImageSource = (ImageSource)Utils.Device.OnPlatform("study.png", "study", "study"),
				RemoveSeparator = true
			};


			// The static DrawView is replaced on each build and is given both its navigation tab
			// and its page.
			DrawView = new DrawView(writingTab, writing)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			writing.Content = DrawView;

			// On iOS with the dark theme, the bar text colour is bound to the "defaultTextColor"
			// resource, so it follows later changes to that resource.
			if (Utils.Device.OS == Utils.TargetPlatform.iOS && App.IsDarkTheme)
				writingTab.SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");

			// The order of the Children.Add calls fixes each tab's position, which Index and the
			// saved HomePageSelectedIndex refer to.
			if (Device.Idiom == TargetIdiom.Tablet)
			{
				var customMasterDetail = new CustomMasterDetailPage
				{
					Title = (string)Utils.Device.OnPlatform(writingTitle, writingTitle, writingTitle),
					IconImageSource = (ImageSource)Utils.Device.OnPlatform("study.png", "study", "study"),
					MasterBehavior = MasterBehavior.Split,
					Master = writingTab,
					Detail = new CustomNavigationPage(new Controls.EmptyContentPage(), false, false),
					LargeMaster = true
				};
				Children.Add(customMasterDetail);
			}
			else
			{
				Children.Add(writingTab);
			}

			var searchTitle = Localization.Language[App.Language].Dictionary;
			var dictionary = new MainContentPage(false, AppTab.Dictionary)
			{
				Title = (string)Utils.Device.OnPlatform(searchTitle, "", null, null),
				ContentPageType = ContentPageTypes.Dictionary,
				HasMenuButton = true
			};

			var dictionaryTab = new CustomNavigationPage(dictionary, false, false)
			{
				Title = searchTitle,
				IconImageSource = (ImageSource)Utils.Device.OnPlatform("search.png", "search.png", "search"),
				RemoveSeparator = true
			};

			if (Utils.Device.OS == Utils.TargetPlatform.iOS && App.IsDarkTheme)
				dictionaryTab.SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");

			DictionaryView = new DictionaryView(dictionaryTab, dictionary)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			dictionary.Content = DictionaryView;

			if (Device.Idiom == TargetIdiom.Tablet)
			{
				var customMasterDetail = new CustomMasterDetailPage
				{
					Title = (string)Utils.Device.OnPlatform(searchTitle, searchTitle, searchTitle),
					IconImageSource = (ImageSource)Utils.Device.OnPlatform("search.png", "search.png", "search"),
					MasterBehavior = MasterBehavior.Split,
					Master = dictionaryTab,
					Detail = new CustomNavigationPage(new Controls.EmptyContentPage(), false, false),
					LargeMaster = true
				};

				Children.Add(customMasterDetail);
			}
			else
			{
				Children.Add(dictionaryTab);
			}

			var tablesTitle = Localization.Language[App.Language].Tables;
			// Passing true selects an always-large iOS title. The AppTab stays at its default
			// None.
			var reference = new MainContentPage(true)
			{
				Title = tablesTitle
			};

			var referenceTab = new CustomNavigationPage(reference, true, false)
			{
				Title = tablesTitle,
				IconImageSource = (ImageSource)Utils.Device.OnPlatform("dictionary.png", "dictionary", "dictionary"),
				RemoveSeparator = true
			};

			ReferenceView = new ReferenceView(referenceTab, reference)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			reference.Content = ReferenceView;

			if (Utils.Device.OS == Utils.TargetPlatform.iOS && App.IsDarkTheme)
				referenceTab.SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");

			if (Device.Idiom == TargetIdiom.Tablet)
			{
				var customMasterDetail = new CustomMasterDetailPage
				{
					Title = (string)Utils.Device.OnPlatform(tablesTitle, tablesTitle, tablesTitle),
					IconImageSource = (ImageSource)Utils.Device.OnPlatform("dictionary.png", "dictionary", "dictionary"),
					MasterBehavior = MasterBehavior.Split,
					Master = referenceTab,
					Detail = new CustomNavigationPage(new Controls.EmptyContentPage(), false, false),
					LargeMaster = true
				};

				Children.Add(customMasterDetail);
			}
			else
			{
				Children.Add(referenceTab);
			}

			var parametersTitle = Localization.Language[App.Language].Parameters;
			var parameters = new MainContentPage(true)
			{
				Title = parametersTitle,
			};

			var parametersTab = new CustomNavigationPage(parameters, true, false)
			{
				Title = (string)Utils.Device.OnPlatform(parametersTitle, parametersTitle, parametersTitle),
				IconImageSource = (ImageSource)Utils.Device.OnPlatform("settings", "settings.png", "settings"),
				RemoveSeparator = true
			};

			if (Utils.Device.OS == Utils.TargetPlatform.iOS && App.IsDarkTheme)
				parametersTab.SetDynamicResource(NavigationPage.BarTextColorProperty, "defaultTextColor");

			ParametersView = new ParametersView(parametersTab, parameters)
			{
				HorizontalOptions = LayoutOptions.Fill,
				VerticalOptions = LayoutOptions.Fill
			};
			parameters.Content = ParametersView;

			if (Device.Idiom == TargetIdiom.Tablet)
			{
				// Unlike the other three split pages, this one leaves LargeMaster at its default.
				var customMasterDetail = new CustomMasterDetailPage
				{
					Title = (string)Utils.Device.OnPlatform(parametersTitle, parametersTitle, parametersTitle),
					IconImageSource = (ImageSource)Utils.Device.OnPlatform("settings", "settings.png", "settings"),
					MasterBehavior = MasterBehavior.Split,
					Master = parametersTab,
					Detail = new CustomNavigationPage(new Controls.EmptyContentPage(), false, false),
				};
				Children.Add(customMasterDetail);
			}
			else
			{
				Children.Add(parametersTab);
			}

			// The handler is attached only after all four children exist, so selection changes
			// raised while they are added do not reach it.
			CurrentPageChanged += HomePage_CurrentPageChanged;

			// Queued to run after construction, in a fixed order: first the detail setup for the
			// current tab, then Action, then the crash check. App.IsLoaded becomes true only after
			// any crash prompt has been answered.
			Device.BeginInvokeOnMainThread(async () =>
			{
				await SetDetailPage();
				Action?.Invoke();
				await CheckLastCrash();
				App.IsLoaded = true;
			});
		}

		/// <summary>
		/// Runs only on iOS, and only when the ExceptionNotification setting is on. If the crash
		/// reporting library says the last session crashed and the user chooses to send mail, an
		/// email with device details is composed. The outer catch swallows every failure, so
		/// startup still reaches App.IsLoaded.
		/// </summary>
		async Task CheckLastCrash()
		{
			try
			{
				if (App.Settings.ExceptionNotification && Device.RuntimePlatform == Device.iOS)
				{
					var didAppCrash = await Microsoft.AppCenter.Crashes.Crashes.HasCrashedInLastSessionAsync();
					await Microsoft.AppCenter.Crashes.Crashes.GetLastSessionCrashReportAsync();

					if (didAppCrash)
					{
						if (await DisplayAlert(Localization.Label.PreviousCrashTitle, Localization.Label.PreviousCrashMessage, Localization.Label.SendMail, Localization.Label.Close))
						{
							// The report is fetched in its own try, so a failure still produces
							// the mail, only without the device block.
							Microsoft.AppCenter.Crashes.ErrorReport crashReport = null;
							try
							{
								crashReport = await Microsoft.AppCenter.Crashes.Crashes.GetLastSessionCrashReportAsync();
							}
							catch { }

							// The empty lines come before the separator line that precedes the
							// device details.
							var body = Localization.Label.PreviousCrashEmail + "\r\n\r\n\r\n\r\n";

							if (crashReport != null)
							{
								// The device block holds the app version, model, OS version and
								// stack trace from the report, in that order.
								body += "\r\n-----------------------------\r\n";
								body += crashReport.Device.AppVersion + "\r\n";
								body += crashReport.Device.Model + "\r\n";
								body += crashReport.Device.OsVersion + "\r\n";
								body += "\r\n" + crashReport.StackTrace;
							}

							var message = new EmailMessage
							{
								To = new List<string> { "contact@mail.example" },
								Subject = "Chinese Guru / " + Localization.Label.PreviousCrashTitle,
								Body = body
							};

							try
							{
								// If no mail composer is available this throws, and the user is
								// told there is no mail client instead.
								await Email.ComposeAsync(message);
							}
							catch
							{
								await DisplayAlert("", Localization.Language[App.Language].NoMailClient, "OK");
							}
						}
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Does nothing when no page is selected. Otherwise it sets App.IsSleeping to false, loads
		/// the selected tab's view and then saves the new index.
		/// </summary>
		async void HomePage_CurrentPageChanged(object sender, EventArgs e)
		{
			if (CurrentPage != null)
			{
				App.IsSleeping = false;

				await SetDetailPage();

				App.Settings.HomePageSelectedIndex = Index;
				await App.Settings.Save();
			}
		}

		/// <summary>
		/// First, on Android only, every MainContentPage in the current tab's stacks has
		/// ResetButtonsColor called: the one navigation stack on phones, or the Master and Detail
		/// stacks on tablets. Then, on tablets or on Android, the view whose TabIndex matches is
		/// loaded lazily. An index of -1 means the current tab. On iOS phones only the colour reset
		/// is skipped as well, so this method does nothing there.
		/// </summary>
		async Task SetDetailPage(int index = -1)
		{
			#region Reset Theme
			if (Device.RuntimePlatform == Device.Android)
			{
				if (!Utils.IsTablet())
				{

					var tab = Children[Index] as CustomNavigationPage;

					if (tab != null)
					{
						foreach (var item in tab.Pages)
						{
							var page = item as MainContentPage;
							if (page != null)
							{
								page.ResetButtonsColor?.Invoke();
							}
						}
					}
				}
				else
				{
					var tab = Children[Index] as CustomMasterDetailPage;

					if (tab != null)
					{
						var masterNavigationPage = tab.Master as CustomNavigationPage;
						if (masterNavigationPage != null)
						{
							foreach (var item in masterNavigationPage.Pages)
							{
								var page = item as MainContentPage;
								if (page != null)
								{
									page.ResetButtonsColor?.Invoke();
								}
							}
						}

						var detailNavigationPage = tab.Detail as CustomNavigationPage;
						if (detailNavigationPage != null)
						{
							foreach (var item in detailNavigationPage.Pages)
							{
								var page = item as MainContentPage;
								if (page != null)
								{
									page.ResetButtonsColor?.Invoke();
								}
							}
						}
					}
				}
			}
			#endregion

			if (Utils.IsTablet() || Device.RuntimePlatform == Device.Android)
			{

				if (index == -1)
					index = Index;

				#region Writing
				if (index == DrawView.TabIndex)
				{
					// Errors from the view are swallowed, so a failing load does not stop tab
					// switching.
					try
					{
						if (!DrawView.LoadedOnce)
						{
							// LoadedOnce is set before the await, so a second call arriving during
							// OnAppearing does not run it again.
							DrawView.LoadedOnce = true;
							await DrawView.OnAppearing();
						}

						// The first selection only marks itself done. Each later selection
						// highlights the current item and re-checks the last session and today's
						// elements.
						if (!DrawView.FirstSelectionDone)
						{
							DrawView.FirstSelectionDone = true;
						}
						else
						{
							DrawView.HighlightSelection();

							await DrawView.CheckLastSession();
							await DrawView.CheckTodayElements();
						}
					}
					catch { }
				}
				#endregion

				#region Dictionary
				else if (index == DictionaryView.TabIndex)
				{
					try
					{
						if (!DictionaryView.LoadedOnce)
						{
							DictionaryView.LoadedOnce = true;
							await DictionaryView.OnAppearing();
						}

						if (!DictionaryView.FirstSelectionDone)
						{
							DictionaryView.FirstSelectionDone = true;

							// On the first selection the dictionary's list entry is set up, with
							// false as the argument. Later selections only highlight.
							await DictionaryView.SetListViewEntry(false);
						}
						else
						{
							DictionaryView.HighlightSelection();
						}
					}
					catch { }
				}
				#endregion

				#region Reference
				else if (index == ReferenceView.TabIndex)
				{
					try
					{
						if (!ReferenceView.LoadedOnce)
						{
							ReferenceView.LoadedOnce = true;
							await ReferenceView.OnAppearing();
						}

						// Runs on every selection of this tab, not only on the first load.
						ReferenceView.CheckLockedFeatures();
					}
					catch { }
				}
				#endregion

				#region Parameters
				else if (index == ParametersView.TabIndex)
				{
					try
					{
						if (!ParametersView.LoadedOnce)
						{
							ParametersView.LoadedOnce = true;
							await ParametersView.OnAppearing();
						}
					}
					catch { }
				}
				#endregion
			}
		}
	}
}
