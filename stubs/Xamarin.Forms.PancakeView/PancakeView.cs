// Stand-in for Xamarin.Forms.PancakeView's PancakeView. The app only uses the type (view model
// properties that hold the pages' PancakeView elements), so it is a plain ContentView.
namespace Xamarin.Forms.PancakeView
{
    public class PancakeView : ContentView
    {
    }
}
