// Stand-in for the Rg.Plugins.Popup package (not served here): the stack of popups shown over the app.
using Rg.Plugins.Popup.Pages;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    public class PopupPage : ContentPage
    {
    }
}

namespace Rg.Plugins.Popup.Services
{
    public class PopupNavigation
    {
        public static PopupNavigation Instance { get; } = new PopupNavigation();
        public Stack<PopupPage> PopupStack { get; } = new Stack<PopupPage>();

        public Task PushAsync(PopupPage page)
        {
            PopupStack.Push(page);
            return Task.CompletedTask;
        }

        public Task PopAsync()
        {
            PopupStack.Pop();
            return Task.CompletedTask;
        }
    }
}
