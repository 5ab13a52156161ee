// Stand-in for the phone that hosts the app: Forms' platform, the web view, alerts, popups, and the
// user's actions read from standard input, one a line.
using contrato;
using Plugin.GoogleClient;
using Plugin.GoogleClient.Shared;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Stubs
{
    public class Phone : IPlatformServices, ISystemResourcesProvider
    {
        public App App;
        public WebView WebView;
        public List<string> History = new List<string>();
        public List<string> Alerts = new List<string>();
        public bool Closed;

        public static void Main(string[] args)
        {
            var phone = new Phone(args.Length > 0 ? args[0] : "internet");
            Console.WriteLine(phone.Screen());
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                phone.Do(line);
                if (phone.Closed)
                {
                    return;
                }
                Console.WriteLine(phone.Screen());
            }
        }

        public Phone(string network)
        {
            Device.PlatformServices = this;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(this);
            Do("network " + network);
            PopupNavigation.Instance.PopupStack.Clear();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) =>
            {
                if (page == App.MainPage)
                {
                    Alerts.Add(alert.Title + ": " + alert.Message);
                    // Alerts are recorded and answered at once with true, where a real phone shows
                    // them and waits for the user.
                    alert.SetResult(true);
                }
            });
            App = new App();
            App.MainPage.IsPlatformEnabled = true;
            WebView = App.MainPage.FindByName<WebView>("webView");
            WebView.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(WebView.Source))
                {
                    // Setting the web view's Source only records the URL in History through
                    // Navigate here, and no page is loaded.
                    Navigate(((UrlWebViewSource)WebView.Source).Url);
                }
            };
            WebView.GoBackRequested += (sender, e) =>
            {
                History.RemoveAt(History.Count - 1);
                ((IWebViewController)WebView).CanGoBack = History.Count > 1;
            };
            App.MainPage.SendAppearing();
        }

        public void Do(string line)
        {
            var words = line.Split(new[] { ' ' }, 2);
            var rest = words.Length > 1 ? words[1] : null;
            switch (words[0])
            {
                case "network":
                    Connectivity.NetworkAccess = (NetworkAccess)Enum.Parse(typeof(NetworkAccess), rest, true);
                    break;
                case "open":
                    Navigate(rest);
                    break;
                case "back":
                    App.MainPage.SendBackButtonPressed();
                    break;
                case "tap":
                    PopupViews.OfType<Button>().FirstOrDefault(b => b.Text == rest)?.SendClicked();
                    break;
                case "google":
                    var account = rest?.Split(',');
                    CrossGoogleClient.Current.Account = rest == null ? null : new GoogleUser { Name = account[0], Email = account[1] };
                    break;
            }
        }

        public string Screen()
        {
            var lines = new List<string> { WebView.IsVisible ? History.LastOrDefault() : App.MainPage.FindByName<Label>("labelConnection").Text };
            lines.AddRange(Alerts);
            Alerts.Clear();
            foreach (var view in PopupViews)
            {
                lines.Add((view as Label)?.Text ?? (view as Button)?.Text);
            }
            return string.Join("\n", lines.Where(line => line != null));
        }

        IEnumerable<Element> PopupViews => PopupNavigation.Instance.PopupStack.SelectMany(popup => popup.Descendants());

        void Navigate(string url)
        {
            var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, new UrlWebViewSource { Url = url }, url);
            WebView.SendNavigating(navigating);
            if (!navigating.Cancel && History.LastOrDefault() != url)
            {
                History.Add(url);
                ((IWebViewController)WebView).CanGoBack = History.Count > 1;
            }
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();

        /// <summary>
        /// Every named font size is a fixed 14 here, whatever the size or element, unlike a real
        /// platform.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;

        /// <summary>
        /// Quitting only prints closed and sets Closed, which Main checks to stop reading input,
        /// where a real platform ends the app.
        /// </summary>
        public void QuitApplication()
        {
            Console.WriteLine("closed");
            Closed = true;
        }

        public bool IsInvokeRequired => false;
        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;
        public string RuntimePlatform => "Phone";
        /// <summary>
        /// Runs the action at once on the calling thread, where a real platform queues it on its UI
        /// thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        /// <summary>
        /// Tickers, timers, hashing, named colors, native sizes, streams, storage and opening URIs
        /// all throw here, where a real platform provides them.
        /// </summary>
        public Ticker CreateTicker() => throw new NotSupportedException();
        public Assembly[] GetAssemblies() => new Assembly[0];
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void OpenUriAction(Uri uri) => throw new NotSupportedException();
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }
}
