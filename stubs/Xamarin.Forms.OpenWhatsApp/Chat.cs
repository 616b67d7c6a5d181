// Stand-in for the Xamarin.Forms.OpenWhatsApp package: only the member aldeVio calls.
// WhatsApp is an app on the device that is not here: the message goes to standard output.
using System;

namespace Xamarin.Forms.OpenWhatsApp
{
    public static class Chat
    {
        public static void Open(string number, string message)
        {
            Console.Out.WriteLine("[whatsapp] " + number + ": " + message);
        }
    }
}
