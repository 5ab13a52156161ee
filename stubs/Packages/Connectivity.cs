// Stand-in for Xamarin.Essentials' Connectivity (its netstandard build throws and its phone builds
// don't load here): the phone's network state.
using System;

namespace Xamarin.Essentials
{
    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public class ConnectivityChangedEventArgs : EventArgs
    {
        public NetworkAccess NetworkAccess { get; set; }
    }

    public static class Connectivity
    {
        static NetworkAccess networkAccess = NetworkAccess.Internet;

        public static event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

        public static NetworkAccess NetworkAccess
        {
            get => networkAccess;
            // Xamarin.Essentials has no setter; here a changed value is stored and raises
            // ConnectivityChanged.
            set
            {
                if (networkAccess != value)
                {
                    networkAccess = value;
                    ConnectivityChanged?.Invoke(null, new ConnectivityChangedEventArgs { NetworkAccess = value });
                }
            }
        }
    }
}
