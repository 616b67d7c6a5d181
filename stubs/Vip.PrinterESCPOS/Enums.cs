// Stand-in for the enums of the Vip.PrinterESCPOS package (only the members aldeVio uses).
namespace Vip.PrinterESCPOS.Enums
{
    public enum PrinterModeState
    {
        On,
        Off
    }

    /// <summary>QR code module size: Size0 = 4 dots, Size1 = 6 dots, Size2 = 8 dots per module.</summary>
    public enum QrCodeSize
    {
        Size0,
        Size1,
        Size2
    }
}
