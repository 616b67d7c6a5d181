// Stand-in for the phone's Bluetooth printers (a device; on a phone the Android head implements
// aldeVio.PrinterBT.IBlueToothService). It lists the printers named by the setting ALDEVIO_IMPRESSORAS
// (names separated by ';') and appends what each one receives to a file of its own in the folder
// ALDEVIO_IMPRESSAO (default: "impressoes" in the current folder).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using aldeVio.PrinterBT;

namespace aldeVio.Host
{
    public sealed class ImpressoraBluetooth : IBlueToothService
    {
        public static string Pasta => Environment.GetEnvironmentVariable("ALDEVIO_IMPRESSAO") ?? "impressoes";

        public static string Arquivo(string impressora) => Path.Combine(Pasta, impressora + ".bin");

        public IList<string> GetDeviceList() =>
            (Environment.GetEnvironmentVariable("ALDEVIO_IMPRESSORAS") ?? "")
                .Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Select(n => n.Trim()).ToList();

        public Task<bool> Print(string deviceName, byte[] text)
        {
            if (!GetDeviceList().Contains(deviceName))
                return Task.FromResult(false);
            Directory.CreateDirectory(Pasta);
            using (var f = new FileStream(Arquivo(deviceName), FileMode.Append))
                f.Write(text, 0, text.Length);
            Console.WriteLine($"[impressora] {deviceName}: {text.Length} bytes");
            return Task.FromResult(true);
        }
    }
}
