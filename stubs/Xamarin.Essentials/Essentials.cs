// Replacement of Xamarin.Essentials: the served package's netstandard build throws on every platform
// call, so this holds only the members aldeVio calls. Preferences, secure storage and the version
// history live in memory for the life of the process; the browser and the dialer are devices that
// are not here, so what they would open goes to standard output. Essentials'
// ConnectivityChangedEventArgs is left out on purpose: two pages import this namespace and
// Plugin.Connectivity.Abstractions and name that type unqualified, meaning the Plugin one.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly object _lock = new object();
        static readonly Dictionary<string, object> _valores = new Dictionary<string, object>();

        public static string Get(string key, string defaultValue) => Le(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Le(key, defaultValue);
        public static int Get(string key, int defaultValue) => Le(key, defaultValue);

        public static void Set(string key, string value) => Grava(key, value);
        public static void Set(string key, bool value) => Grava(key, value);
        public static void Set(string key, int value) => Grava(key, value);

        // For the start program and the tests: forgets every preference.
        public static void Clear()
        {
            lock (_lock)
                _valores.Clear();
        }

        static T Le<T>(string key, T defaultValue)
        {
            lock (_lock)
            {
                if (_valores.TryGetValue(key, out object valor) && valor is T lido)
                    return lido;
                return defaultValue;
            }
        }

        static void Grava(string key, object value)
        {
            lock (_lock)
            {
                // As on the device, setting null removes the key.
                if (value == null)
                    _valores.Remove(key);
                else
                    _valores[key] = value;
            }
        }
    }

    // The device's keystore: what is stored here is kept in memory, apart from the preferences.
    public static class SecureStorage
    {
        static readonly Dictionary<string, string> _valores = new Dictionary<string, string>();

        public static Task SetAsync(string key, string value)
        {
            lock (_valores)
                _valores[key] = value;
            return Task.CompletedTask;
        }
    }

    public static class VersionTracking
    {
        // The history of versions and builds that have run, oldest first. It is kept in memory, so each
        // process starts as a first launch.
        static readonly List<string> _versoes = new List<string>();
        static readonly List<string> _builds = new List<string>();

        static VersionTracking()
        {
            CurrentVersion = AppInfo.VersionString;
            CurrentBuild = AppInfo.BuildString;

            IsFirstLaunchEver = _versoes.Count == 0 && _builds.Count == 0;
            IsFirstLaunchForCurrentVersion = !_versoes.Contains(CurrentVersion);
            IsFirstLaunchForCurrentBuild = !_builds.Contains(CurrentBuild);

            if (IsFirstLaunchForCurrentVersion)
                _versoes.Add(CurrentVersion);
            if (IsFirstLaunchForCurrentBuild)
                _builds.Add(CurrentBuild);
        }

        // Starts tracking; the first use of any member does it.
        public static void Track()
        {
        }

        public static bool IsFirstLaunchEver { get; }
        public static bool IsFirstLaunchForCurrentVersion { get; }
        public static bool IsFirstLaunchForCurrentBuild { get; }

        public static string CurrentVersion { get; }
        public static string CurrentBuild { get; }

        public static string PreviousVersion => Anterior(_versoes);
        public static string PreviousBuild => Anterior(_builds);

        public static string FirstInstalledVersion => _versoes.FirstOrDefault();
        public static string FirstInstalledBuild => _builds.FirstOrDefault();

        public static IEnumerable<string> VersionHistory => _versoes.ToArray();
        public static IEnumerable<string> BuildHistory => _builds.ToArray();

        static string Anterior(List<string> historico) =>
            historico.Count >= 2 ? historico[historico.Count - 2] : null;
    }

    public enum NetworkAccess
    {
        Unknown,
        None,
        Local,
        ConstrainedInternet,
        Internet
    }

    public static class Connectivity
    {
        static volatile NetworkAccess _networkAccess = NetworkAccess.Internet;

        public static NetworkAccess NetworkAccess => _networkAccess;

        // For the start program and the tests: sets what NetworkAccess answers (Internet by default).
        public static void SetNetworkAccess(NetworkAccess networkAccess)
        {
            _networkAccess = networkAccess;
        }
    }

    public enum BrowserLaunchMode
    {
        SystemPreferred,
        External
    }

    public static class Browser
    {
        public static Task OpenAsync(string uri) => OpenAsync(uri, BrowserLaunchMode.SystemPreferred);

        public static Task OpenAsync(string uri, BrowserLaunchMode launchMode)
        {
            Console.Out.WriteLine("[browser] " + uri);
            return Task.CompletedTask;
        }
    }

    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            Console.Out.WriteLine("[dialer] " + number);
        }
    }

    public class FeatureNotSupportedException : NotSupportedException
    {
    }

    public static class AppInfo
    {
        // The version of the program that runs (the entry assembly) as "major.minor".
        public static string VersionString
        {
            get
            {
                Version v = Versao();
                return v.Major.ToString(CultureInfo.InvariantCulture) + "." + v.Minor.ToString(CultureInfo.InvariantCulture);
            }
        }

        internal static string BuildString => Math.Max(Versao().Build, 0).ToString(CultureInfo.InvariantCulture);

        static Version Versao() =>
            (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version;
    }

    public static class DeviceInfo
    {
        // An Android-like system version and a plain maker name for the device that runs the app.
        public static string VersionString => "10.0";

        public static string Manufacturer => "aldeVio Host";
    }
}
