// Stands in for Android and Xamarin.Forms' Android platform: starts the app as a phone would and
// shows it as a text screen that you type at. The first argument is the server's address.
using System;

namespace BrareNix.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            var phone = new Phone(Console.In, Console.Out);
            phone.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:5080/");
            phone.Run();
        }
    }
}
