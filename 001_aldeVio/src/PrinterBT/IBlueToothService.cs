/*
 * Lists Bluetooth device names and asynchronously sends a byte array to one device, chosen by
 * name, reporting a bool.
 */
namespace aldeVio.PrinterBT
{
    using System.Collections.Generic;
    using System.Threading.Tasks;

    public interface IBlueToothService
    {
        IList<string> GetDeviceList();

        Task<bool> Print(string deviceName, byte[] text);
    }
}
