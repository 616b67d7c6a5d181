// Stand-in for the Azure Mobile Apps client package (Microsoft.Azure.Mobile.Client): only the member
// aldeVio calls. DefaultDatabasePath is the app's local data folder: the environment variable
// ALDEVIO_DADOS when set, else LocalApplicationData/aldeVio; created if missing.
using System;
using System.IO;

namespace Microsoft.WindowsAzure.MobileServices
{
    public class MobileServiceClient
    {
        public static string DefaultDatabasePath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("ALDEVIO_DADOS");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "aldeVio");
                Directory.CreateDirectory(path);
                return path;
            }
        }
    }
}
