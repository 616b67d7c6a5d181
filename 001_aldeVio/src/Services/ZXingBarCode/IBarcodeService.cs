/*
 * Converts a text string to an image Stream; when no size is passed, width is 300 and height 130.
 */
namespace aldeVio.Services.ZXingBarCode
{
	using System.IO;

	public interface IBarcodeService
	{
		Stream ConvertImageStream(string text, int width = 300, int height = 130);
	}
}
