// Stand-in for Rg.Plugins.Popup's PopupNavigation (Rg.Plugins.Popup), which no registry here
// serves. There is no popup layer without a renderer: PushAsync puts the page on PopupStack,
// parents it to the Application, lays it out over the main page and sends it Appearing; PopAsync
// sends Disappearing and takes the top page off. A host or test finds the popup on screen as
// PopupNavigation.Instance.PopupStack's last page.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImplementation();

        class PopupNavigationImplementation : IPopupNavigation
        {
            readonly List<PopupPage> stack = new List<PopupPage>();

            public IReadOnlyList<PopupPage> PopupStack
            {
                get
                {
                    lock (stack)
                    {
                        return stack.ToArray();
                    }
                }
            }

            public Task PushAsync(PopupPage page, bool animate = true)
            {
                lock (stack)
                {
                    if (stack.Contains(page))
                        throw new InvalidOperationException("The page is already shown.");
                    stack.Add(page);
                }

                if (page.Parent == null)
                    page.Parent = Application.Current;
                var mainPage = Application.Current?.MainPage;
                if (mainPage != null && mainPage.Width > 0 && mainPage.Height > 0)
                    page.Layout(new Rectangle(0, 0, mainPage.Width, mainPage.Height));
                page.SendAppearing();
                return Task.CompletedTask;
            }

            public Task PopAsync(bool animate = true)
            {
                PopupPage page;
                lock (stack)
                {
                    if (stack.Count == 0)
                        throw new InvalidOperationException("No popup page is shown.");
                    page = stack[stack.Count - 1];
                    stack.RemoveAt(stack.Count - 1);
                }

                page.SendDisappearing();
                return Task.CompletedTask;
            }

            public async Task PopAllAsync(bool animate = true)
            {
                while (PopupStack.Count > 0)
                    await PopAsync(animate);
            }
        }
    }
}
