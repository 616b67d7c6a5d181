// Stand-in for the Plugin.DeviceInfo (Xam.Plugin.DeviceInfo) package: only the member aldeVio calls.
// The device id is the environment variable ALDEVIO_DEVICE_ID when set, else a stable id derived
// from the machine name.
using System;
using System.Security.Cryptography;
using System.Text;
using Plugin.DeviceInfo.Abstractions;

namespace Plugin.DeviceInfo.Abstractions
{
    public interface IDeviceInfo
    {
        string Id { get; }
    }
}

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new DeviceInfoImplementation();

        class DeviceInfoImplementation : IDeviceInfo
        {
            public string Id
            {
                get
                {
                    string id = Environment.GetEnvironmentVariable("ALDEVIO_DEVICE_ID");
                    if (!string.IsNullOrEmpty(id))
                        return id;
                    using (var sha = SHA256.Create())
                    {
                        byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName));
                        var sb = new StringBuilder();
                        for (int i = 0; i < 8; i++)
                            sb.Append(hash[i].ToString("x2"));
                        return sb.ToString();
                    }
                }
            }
        }
    }
}
