// A stand-in for the Windows Phone runtime: the web browser control and the network state.
using System;
using System.Net.Http;
using System.Threading;
using System.Windows.Navigation;

namespace Microsoft.Phone.Controls
{
    public class WebBrowser
    {
        private static readonly HttpClient _client = new HttpClient();
        private static int _loading;
        private string _page;

        public event EventHandler<NavigationEventArgs> LoadCompleted;
        /// <summary>
        /// This stub never raises Navigated, unlike the phone's WebBrowser, which raises it when a
        /// navigation succeeds.
        /// </summary>
        public event EventHandler<NavigationEventArgs> Navigated;
        public event EventHandler<NavigationFailedEventArgs> NavigationFailed;

        // True while a page loads or its event is handled
        public static bool Loading { get { return _loading > 0; } }

        // The event is raised from the finished request, after Navigate has returned
        public void Navigate(Uri uri)
        {
            Interlocked.Increment(ref _loading);
            _client.GetAsync(uri).ContinueWith(request =>
            {
                try
                {
                    if (request.IsCompletedSuccessfully && request.Result.IsSuccessStatusCode)
                    {
                        _page = request.Result.Content.ReadAsStringAsync().Result;
                        // Handlers run on the request's thread-pool thread here, not on the UI
                        // thread as on the phone.
                        if (LoadCompleted != null) LoadCompleted(this, new NavigationEventArgs());
                    }
                    else if (NavigationFailed != null) NavigationFailed(this, new NavigationFailedEventArgs());
                }
                finally
                {
                    Interlocked.Decrement(ref _loading);
                }
            });
        }

        public string SaveToString()
        {
            return _page;
        }
    }
}

namespace System.Windows.Navigation
{
    public class NavigationEventArgs { }
    public class NavigationFailedEventArgs { }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType { None, Ethernet }

    public static class NetworkInterface
    {
        public static NetworkInterfaceType NetworkInterfaceType
        {
            get { return System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable() ? NetworkInterfaceType.Ethernet : NetworkInterfaceType.None; }
        }
    }
}

namespace System.Windows.Ink { }
namespace System.Windows.Media.Animation { }
