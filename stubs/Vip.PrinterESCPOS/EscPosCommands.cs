// Stand-in for the ESC/POS command builders of the Vip.PrinterESCPOS package (only the members aldeVio
// calls). Each method returns the ESC/POS byte sequence of its command; text is encoded in code page 850.
using System.Collections.Generic;
using System.Text;
using Vip.PrinterESCPOS.Enums;
using Vip.PrinterESCPOS.Interfaces.Command;

namespace Vip.PrinterESCPOS.EscPosCommands
{
    internal static class Bytes
    {
        public const byte LF = 0x0A;
        public const byte ESC = 0x1B;
        public const byte GS = 0x1D;

        static Bytes()
        {
            Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        }

        public static byte[] Text(string value)
        {
            return Encoding.GetEncoding(850).GetBytes(value);
        }

        public static byte[] Join(params byte[][] parts)
        {
            var all = new List<byte>();
            foreach (var part in parts)
                all.AddRange(part);
            return all.ToArray();
        }

        /// <summary>on + text + off + LF: the text prints as one line in the mode, which is then switched off.</summary>
        public static byte[] Line(byte[] on, string value, byte[] off)
        {
            return Join(on, Text(value), off, new[] { LF });
        }
    }

    /// <summary>ESC/POS command set for a 58 mm printer: 32 columns in font A, 42 in font B, 16 at double width.</summary>
    public class EscPos : IPrintCommand
    {
        public int ColsNomal => 32;
        public int ColsCondensed => 42;
        public int ColsExpanded => 16;
        public IFontMode FontMode { get; } = new FontMode();
        public IFontWidth FontWidth { get; } = new FontWidth();
        public IAlignment Alignment { get; } = new Alignment();
        public IPaperCut PaperCut { get; } = new PaperCut();
        public IDrawer Drawer { get; } = new Drawer();
        public IQrCode QrCodePrint { get; } = new QrCode();
        public IBarCode BarCode { get; } = new BarCode();
    }

    public class InitializePrint
    {
        /// <summary>ESC @: clears the print buffer and resets the modes to their power-on values.</summary>
        public byte[] Initialize()
        {
            return new byte[] { Bytes.ESC, (byte)'@' };
        }
    }

    internal class FontMode : IFontMode
    {
        // ESC 4 / ESC 5: italic on / off.
        public byte[] Italic(string value) => Bytes.Line(Italic(PrinterModeState.On), value, Italic(PrinterModeState.Off));
        public byte[] Italic(PrinterModeState state) => new byte[] { Bytes.ESC, (byte)(state == PrinterModeState.On ? '4' : '5') };

        // ESC E n: emphasized (bold) on (1) / off (0).
        public byte[] Bold(string value) => Bytes.Line(Bold(PrinterModeState.On), value, Bold(PrinterModeState.Off));
        public byte[] Bold(PrinterModeState state) => new byte[] { Bytes.ESC, (byte)'E', (byte)(state == PrinterModeState.On ? 1 : 0) };

        // ESC - n: underline one dot thick (1) / off (0).
        public byte[] Underline(string value) => Bytes.Line(Underline(PrinterModeState.On), value, Underline(PrinterModeState.Off));
        public byte[] Underline(PrinterModeState state) => new byte[] { Bytes.ESC, (byte)'-', (byte)(state == PrinterModeState.On ? 1 : 0) };

        // GS ! n: double width (0x10) / normal size (0x00).
        public byte[] Expanded(string value) => Bytes.Line(Expanded(PrinterModeState.On), value, Expanded(PrinterModeState.Off));
        public byte[] Expanded(PrinterModeState state) => new byte[] { Bytes.GS, (byte)'!', (byte)(state == PrinterModeState.On ? 0x10 : 0x00) };

        // ESC ! n: print mode with font B, the small font (0x01) / font A (0x00).
        public byte[] Condensed(string value) => Bytes.Line(Condensed(PrinterModeState.On), value, Condensed(PrinterModeState.Off));
        public byte[] Condensed(PrinterModeState state) => new byte[] { Bytes.ESC, (byte)'!', (byte)(state == PrinterModeState.On ? 0x01 : 0x00) };
    }

    /// <summary>GS ! n: character size, width multiplier in the high nibble, height multiplier in the low one.</summary>
    internal class FontWidth : IFontWidth
    {
        public byte[] Normal() => new byte[] { Bytes.GS, (byte)'!', 0x00 };
        public byte[] DoubleWidth2() => new byte[] { Bytes.GS, (byte)'!', 0x10 };
        public byte[] DoubleWidth3() => new byte[] { Bytes.GS, (byte)'!', 0x20 };
        public byte[] DuplaAlturaOn() => new byte[] { Bytes.GS, (byte)'!', 0x01 };
        public byte[] DuplaAlturaOff() => new byte[] { Bytes.GS, (byte)'!', 0x00 };
    }

    /// <summary>ESC a n: justification, 0 left, 1 center, 2 right.</summary>
    internal class Alignment : IAlignment
    {
        public byte[] Left() => new byte[] { Bytes.ESC, (byte)'a', 0 };
        public byte[] Center() => new byte[] { Bytes.ESC, (byte)'a', 1 };
        public byte[] Right() => new byte[] { Bytes.ESC, (byte)'a', 2 };
    }

    /// <summary>GS V m: cut at the current position, 0 full, 1 partial (the app feeds the footer lines itself).</summary>
    internal class PaperCut : IPaperCut
    {
        public byte[] Full() => new byte[] { Bytes.GS, (byte)'V', 0 };
        public byte[] Partial() => new byte[] { Bytes.GS, (byte)'V', 1 };
    }

    /// <summary>ESC p m t1 t2: pulse on drawer pin 2, 25 x 2 ms on, 250 x 2 ms off.</summary>
    internal class Drawer : IDrawer
    {
        public byte[] Open() => new byte[] { Bytes.ESC, (byte)'p', 0, 25, 250 };
    }

    /// <summary>GS ( k, cn 49 (QR code): model 2, module size, error correction M, store the data, print it.</summary>
    internal class QrCode : IQrCode
    {
        public byte[] Print(string qrData) => Print(qrData, QrCodeSize.Size1);

        public byte[] Print(string qrData, QrCodeSize qrCodeSize)
        {
            byte module = (byte)(4 + 2 * (int)qrCodeSize);
            byte[] data = Bytes.Text(qrData);
            int storeLength = data.Length + 3;
            return Bytes.Join(
                Function(0x41, 0x32, 0x00),           // fn 165: model 2
                Function(0x43, module),               // fn 167: module size in dots
                Function(0x45, 0x31),                 // fn 169: error correction level M
                new byte[] { Bytes.GS, (byte)'(', (byte)'k', (byte)(storeLength % 256), (byte)(storeLength / 256), 0x31, 0x50, 0x30 },
                data,                                 // fn 180: store the data
                Function(0x51, 0x30));                // fn 181: print the stored symbol
        }

        private static byte[] Function(byte fn, params byte[] parameters)
        {
            int length = parameters.Length + 2;
            return Bytes.Join(new byte[] { Bytes.GS, (byte)'(', (byte)'k', (byte)(length % 256), (byte)(length / 256), 0x31, fn }, parameters);
        }
    }

    /// <summary>GS h (height 80 dots), GS w (module width 2), GS H (readable text below), then GS k m n data.</summary>
    internal class BarCode : IBarCode
    {
        public byte[] Code128(string code) => Print(73, "{B" + code);   // code set B
        public byte[] Code39(string code) => Print(69, code);
        public byte[] Ean13(string code) => Print(67, code);

        private static byte[] Print(byte m, string code)
        {
            byte[] data = Bytes.Text(code);
            return Bytes.Join(
                new byte[] { Bytes.GS, (byte)'h', 80 },
                new byte[] { Bytes.GS, (byte)'w', 2 },
                new byte[] { Bytes.GS, (byte)'H', 2 },
                new byte[] { Bytes.GS, (byte)'k', m, (byte)data.Length },
                data);
        }
    }
}
