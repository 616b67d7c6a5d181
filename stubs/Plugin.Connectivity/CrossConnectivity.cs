// Stand-in for the Plugin.Connectivity (Xam.Plugin.Connectivity) package: only the members aldeVio
// calls. The network is a device: connected by default; the start program changes the state with
// CrossConnectivity.SetConnected, which raises ConnectivityChanged.
using Plugin.Connectivity.Abstractions;

namespace Plugin.Connectivity.Abstractions
{
    public class ConnectivityChangedEventArgs : System.EventArgs
    {
        public bool IsConnected { get; set; }
    }

    public delegate void ConnectivityChangedEventHandler(object sender, ConnectivityChangedEventArgs e);

    public interface IConnectivity
    {
        bool IsConnected { get; }
        event ConnectivityChangedEventHandler ConnectivityChanged;
    }
}

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        static readonly ConnectivityImplementation _current = new ConnectivityImplementation();

        public static IConnectivity Current => _current;

        // For the start program and the tests: sets the state and raises ConnectivityChanged when it changes.
        public static void SetConnected(bool isConnected)
        {
            _current.SetConnected(isConnected);
        }

        class ConnectivityImplementation : IConnectivity
        {
            volatile bool _isConnected = true;

            public bool IsConnected => _isConnected;

            public event ConnectivityChangedEventHandler ConnectivityChanged;

            public void SetConnected(bool isConnected)
            {
                if (_isConnected == isConnected)
                    return;
                _isConnected = isConnected;
                ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs { IsConnected = isConnected });
            }
        }
    }
}
