// Stand-in for the Plugin.GoogleClient package (not served here): the phone's Google sign-in,
// answering with the account that the phone's user picks.
using Plugin.GoogleClient.Shared;
using System;
using System.Threading.Tasks;

namespace Plugin.GoogleClient.Shared
{
    public class GoogleUser
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public Uri Picture { get; set; }
        public string GivenName { get; set; }
        public string FamilyName { get; set; }
    }

    public class GoogleClientResultEventArgs<T> : EventArgs
    {
        public T Data { get; set; }
        public string Message { get; set; }
    }
}

namespace Plugin.GoogleClient
{
    public interface IGoogleClientManager
    {
        event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
        event EventHandler OnLogout;
        string AccessToken { get; }
        Task LoginAsync();
        void Logout();
    }

    public class GoogleClientManager : IGoogleClientManager
    {
        public event EventHandler<GoogleClientResultEventArgs<GoogleUser>> OnLogin;
        public event EventHandler OnLogout;
        public string AccessToken { get; private set; }
        public GoogleUser Account { get; set; }

        public Task LoginAsync()
        {
            // A null Account here stands for the user cancelling, and a signed-in user gets a
            // fresh random GUID as token; the real plugin shows an account picker and takes its
            // token from Google.
            AccessToken = Account == null ? null : Guid.NewGuid().ToString();
            OnLogin?.Invoke(this, new GoogleClientResultEventArgs<GoogleUser>
            {
                Data = Account,
                Message = Account == null ? "Google sign-in was cancelled" : null
            });
            return Task.CompletedTask;
        }

        public void Logout()
        {
            AccessToken = null;
            OnLogout?.Invoke(this, EventArgs.Empty);
        }
    }

    public static class CrossGoogleClient
    {
        public static GoogleClientManager Current { get; } = new GoogleClientManager();
    }

    public class GoogleClientBaseException : Exception
    {
    }

    public class GoogleClientSignInNetworkErrorException : GoogleClientBaseException
    {
    }

    public class GoogleClientSignInCanceledErrorException : GoogleClientBaseException
    {
    }

    public class GoogleClientSignInInvalidAccountErrorException : GoogleClientBaseException
    {
    }

    public class GoogleClientSignInInternalErrorException : GoogleClientBaseException
    {
    }

    public class GoogleClientNotInitializedErrorException : GoogleClientBaseException
    {
    }
}
