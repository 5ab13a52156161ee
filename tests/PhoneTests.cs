/*
 * Drives a Phone through its text commands and checks what Screen prints: the sign-in URL or the
 * offline notice, walking back through history to the close prompt, Google sign-in taking the
 * place of the web sign-in, and logout. CrossGoogleClient.Current is one static instance shared by
 * every test, so the tests that open the Google address set its Account first.
 */
using contrato;
using Plugin.GoogleClient;
using Stubs;
using System.Reflection;
using Xunit;

namespace tests
{
    public class PhoneTests
    {
        /// <summary>
        /// Screen prints this URL while the web view shows the sign-in page.
        /// </summary>
        const string Auth = "https://portal.example/Account/Auth";
        /// <summary>
        /// Text of the connection label, which Screen prints in place of a URL while the web view
        /// is hidden.
        /// </summary>
        const string Notice = "Check Internet Connection";
        /// <summary>
        /// A whole input line rather than a URL; the page is expected to cancel this navigation and
        /// sign in through the plugin.
        /// </summary>
        const string Google = "open https://accounts.google.com/signin/v2/identifier";

        [Fact]
        public void StartShowsSignInOnlineAndNoticeOffline()
        {
            Assert.Equal(Auth, new Phone("internet").Screen());
            Assert.Equal(Notice, new Phone("none").Screen());
        }

        [Fact]
        public void AnyStateButInternetShowsNoticeAndInternetReloadsSignIn()
        {
            var phone = new Phone("internet");
            phone.Do("open https://portal.example/Contracts");
            // ConstrainedInternet counts as offline as well.
            phone.Do("network constrainedinternet");
            Assert.Equal(Notice, phone.Screen());
            phone.Do("network internet");
            // Coming back online lands on sign-in again, not on the Contracts page opened before.
            Assert.Equal(Auth, phone.Screen());
        }

        [Fact]
        public void BackWalksHistoryThenAsksBeforeClosing()
        {
            var phone = new Phone("internet");
            phone.Do("open https://portal.example/Contracts");
            phone.Do("back");
            Assert.Equal(Auth, phone.Screen());
            // With only one history entry left, back opens the close prompt instead of going back.
            phone.Do("back");
            Assert.Contains("Do you want to close the app?", phone.Screen());
            phone.Do("tap No");
            // No pops the popup, so only the URL is printed again.
            Assert.Equal(Auth, phone.Screen());
            Assert.False(phone.Closed);
            phone.Do("back");
            phone.Do("tap Yes");
            Assert.True(phone.Closed);
        }

        [Fact]
        public void GoogleSignInReplacesWebSignIn()
        {
            var phone = new Phone("internet");
            // With no account, the stub login reports its cancel message, which the page shows as
            // an alert titled Error.
            phone.Do("google");
            phone.Do(Google);
            Assert.Equal(Auth + "\nError: Google sign-in was cancelled", phone.Screen());
            phone.Do("google Ana Lima,ana@example.com");
            phone.Do(Google);
            Assert.Equal("https://portal.example/Home", phone.Screen());
            Assert.DoesNotContain(phone.History, url => url.Contains("google"));
        }

        [Fact]
        public void LogoutSignsOutOfGoogle()
        {
            var phone = new Phone("internet");
            phone.Do("google Ana Lima,ana@example.com");
            phone.Do(Google);
            Assert.NotNull(CrossGoogleClient.Current.AccessToken);
            var page = (MainPage)phone.App.MainPage;
            page.Logout();
            Assert.Null(CrossGoogleClient.Current.AccessToken);
            // IsLoggedIn is private, so it is read by reflection.
            Assert.False((bool)typeof(MainPage).GetField("IsLoggedIn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(page));
        }
    }
}
