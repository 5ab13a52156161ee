/*
 * Hosts a web view for a web portal and swaps it for a connection label whenever the device lacks
 * internet access. The network state is checked when the page appears and again on each
 * connectivity change reported by Xamarin.Essentials, and both paths load the portal's auth page.
 * When the web view tries to open Google's sign-in page, that navigation is cancelled and the
 * native Google client login runs instead; on success the web view moves to the portal's home
 * page. The back button walks web history and, at its start, opens a CloseApp popup. Logout needs
 * _googleClientManager, which is set by an earlier sign-in attempt.
 */
using Plugin.GoogleClient;
using Plugin.GoogleClient.Shared;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.ComponentModel;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace contrato
{
    [DesignTimeVisible(false)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Assigned only in webView_Navigating; Logout and both completion handlers depend on it.
        /// </summary>
        IGoogleClientManager _googleClientManager;
        /// <summary>
        /// Login state set by OnLoginCompleted and reset by OnLogoutCompleted.
        /// </summary>
        private bool IsLoggedIn;
        private string Email;
        private string Name;

        public MainPage()
        {
            try
            {
                InitializeComponent();
                // Covers later network changes; OnAppearing handles the state at the time the page
                // is shown.
                Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                // The message is captured, but the exception is rethrown so a failed construction
                // still surfaces.
                throw;
            }

        }

        private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
        {
            try
            {
                // Only full Internet access shows the web view; constrained, local or no access
                // shows the label.
                if (e.NetworkAccess == NetworkAccess.Internet)
                {
                    webView.IsVisible = true;
                    labelConnection.IsVisible = false;
                    // Resetting Source reloads the auth page on every reconnection, replacing
                    // whatever page was open.
                    webView.Source = "https://portal.example/Account/Auth";
                }
                else
                {
                    webView.IsVisible = false;
                    labelConnection.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                if (Connectivity.NetworkAccess == NetworkAccess.Internet)
                {
                    webView.IsVisible = true;
                    labelConnection.IsVisible = false;
                    webView.Source = "https://portal.example/Account/Auth";
                }
                else
                {
                    webView.IsVisible = false;
                    labelConnection.IsVisible = true;
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        protected override bool OnBackButtonPressed()
        {
            try
            {

                // Both branches return true, so the platform never handles the back press itself;
                // leaving goes through the CloseApp popup.
                if (webView.CanGoBack)
                {
                    webView.GoBack();
                    return true;
                }
                else
                {
                    // Not awaited: the popup opens while this method returns at once.
                    PopupNavigation.Instance.PushAsync(new CloseApp());
                    return true;
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
                return true;
            }
        }

        private async void webView_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {

                // A substring match, so any URL that contains this address, with or without extra
                // query text, is intercepted.
                if (e.Url.Contains("https://accounts.google.com/signin"))
                {
                    // Cancelling before the await keeps the web view from loading Google's page;
                    // sign-in happens in the native client.
                    e.Cancel = true;
                    _googleClientManager = CrossGoogleClient.Current;
                    // Subscribed before LoginAsync so the result event is received;
                    // OnLoginCompleted removes the handler again.
                    _googleClientManager.OnLogin += OnLoginCompleted;

                    try
                    {
                        await _googleClientManager.LoginAsync();

                    }
                    catch (GoogleClientSignInNetworkErrorException ex)
                    {
                        // Each sign-in exception type shows its own message in an alert, and the
                        // page stays where it was.
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }

                    catch (GoogleClientSignInCanceledErrorException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }

                    catch (GoogleClientSignInInvalidAccountErrorException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }

                    catch (GoogleClientSignInInternalErrorException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }

                    catch (GoogleClientNotInitializedErrorException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }

                    catch (GoogleClientBaseException ex)
                    {
                        await Application.Current.MainPage.DisplayAlert("Error", ex.Message, "OK");
                    }
                }
            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        private async void OnLoginCompleted(object sender, GoogleClientResultEventArgs<GoogleUser> loginEventArgs)
        {
            try
            {

                // Null Data marks a failed login, and its Message is shown instead.
                if (loginEventArgs.Data != null)
                {
                    GoogleUser googleUser = loginEventArgs.Data;
                    Name = googleUser.Name;
                    Email = googleUser.Email;
                    var picture = googleUser.Picture;
                    var givenName = googleUser.GivenName;
                    var familyName = googleUser.FamilyName;
                    IsLoggedIn = true;

                    var accessToken = CrossGoogleClient.Current.AccessToken;

                    // After a successful native login, the web view is sent on to the portal's
                    // home page.
                    webView.Source = "https://portal.example/Home";
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", loginEventArgs.Message, "OK");
                }

                // Runs after both success and failure, so each sign-in attempt leaves no handler
                // attached.
                _googleClientManager.OnLogin -= OnLoginCompleted;

            }
            catch (Exception ex)
            {
                string error = ex.Message;
            }
        }

        public void Logout()
        {
            // Subscribed before Logout is called so the completion event is caught;
            // OnLogoutCompleted detaches it.
            _googleClientManager.OnLogout += OnLogoutCompleted;
            _googleClientManager.Logout();
        }


        private void OnLogoutCompleted(object sender, EventArgs logoutEventArgs)
        {
            IsLoggedIn = false;
            // A fixed placeholder replaces the signed-in address after logout.
            Email = "Offline";
            _googleClientManager.OnLogout -= OnLogoutCompleted;
        }

    }
}
