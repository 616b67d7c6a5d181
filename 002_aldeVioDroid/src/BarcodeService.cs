/*
 * Renders text as a QR code through ZXing and returns it as a PNG in a memory stream; the assembly
 * attribute registers the class with Xamarin.Forms' dependency service so shared code can get it
 * through the interface.
 */
using Android.Graphics;
using System.IO;

using ZXing;
using ZXing.Common;
using ZXing.Mobile;

[assembly: Xamarin.Forms.Dependency(typeof(aldeVio.Droid.BarcodeService))]
namespace aldeVio.Droid
{
    public class BarcodeService : aldeVio.Services.ZXingBarCode.IBarcodeService
    {
        public Stream ConvertImageStream(string text, int width = 300, int height = 300)
        {
            var writer = new BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new EncodingOptions
                {
                    Width = width,
                    Height = height,
                    Margin = 10
                }
            };

            // This renderer makes Write return an Android Bitmap, which the Compress call below
            // needs.
            writer.Renderer = new global::ZXing.Mobile.BitmapRenderer();

            var bmp = writer.Write(text);

            var stream = new MemoryStream();
            bmp.Compress(Bitmap.CompressFormat.Png, 100, stream);
            // Rewinds after writing, so the caller reads the PNG from its first byte rather than
            // from the end.
            stream.Position = 0;
            return stream;
        }
    }
}
