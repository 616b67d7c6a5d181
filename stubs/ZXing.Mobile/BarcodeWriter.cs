// Stand-in for ZXing.Mobile.BarcodeWriter of ZXing.Net.Mobile (Android): the served ZXing.Net writer,
// typed to produce an Android.Graphics.Bitmap.
namespace ZXing.Mobile
{
    public class BarcodeWriter : ZXing.BarcodeWriter<Android.Graphics.Bitmap>
    {
    }
}
