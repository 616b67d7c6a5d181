// Stand-in for the command interfaces of the Vip.PrinterESCPOS package (only the members aldeVio calls).
using Vip.PrinterESCPOS.Enums;

namespace Vip.PrinterESCPOS.Interfaces.Command
{
    public interface IPrintCommand
    {
        int ColsNomal { get; }
        int ColsCondensed { get; }
        int ColsExpanded { get; }
        IFontMode FontMode { get; }
        IFontWidth FontWidth { get; }
        IAlignment Alignment { get; }
        IPaperCut PaperCut { get; }
        IDrawer Drawer { get; }
        IQrCode QrCodePrint { get; }
        IBarCode BarCode { get; }
    }

    /// <summary>The string overloads return mode on + text + mode off + line feed, one printed line each.</summary>
    public interface IFontMode
    {
        byte[] Italic(string value);
        byte[] Italic(PrinterModeState state);
        byte[] Bold(string value);
        byte[] Bold(PrinterModeState state);
        byte[] Underline(string value);
        byte[] Underline(PrinterModeState state);
        byte[] Expanded(string value);
        byte[] Expanded(PrinterModeState state);
        byte[] Condensed(string value);
        byte[] Condensed(PrinterModeState state);
    }

    public interface IFontWidth
    {
        byte[] Normal();
        byte[] DoubleWidth2();
        byte[] DoubleWidth3();
        byte[] DuplaAlturaOn();
        byte[] DuplaAlturaOff();
    }

    public interface IAlignment
    {
        byte[] Left();
        byte[] Right();
        byte[] Center();
    }

    public interface IPaperCut
    {
        byte[] Full();
        byte[] Partial();
    }

    public interface IDrawer
    {
        byte[] Open();
    }

    public interface IQrCode
    {
        byte[] Print(string qrData);
        byte[] Print(string qrData, QrCodeSize qrCodeSize);
    }

    public interface IBarCode
    {
        byte[] Code128(string code);
        byte[] Code39(string code);
        byte[] Ean13(string code);
    }
}
