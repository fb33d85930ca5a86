/*
 * Shared harness for the UI tests: one API server started lazily on a free loopback port, and a
 * base class that drives the app through the host's Phone by its screen text. Each test's
 * constructor clears the stored auth token and starts the phone against the server, so tests begin
 * signed out. Tap and Type find the bracketed number the screen prints beside a label and send it
 * to the phone. Parallel runs are disabled because the server, settings and secure storage are
 * shared.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using BrareNix.Api;
using BrareNix.Helpers;
using BrareNix.Host;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BrareNix.Tests
{
    /// <summary>
    /// The server stand-in on a free local port, one for the whole run.
    /// </summary>
    public static class Server
    {
        static readonly Lazy<(WebApplication App, string Address)> server = new Lazy<(WebApplication, string)>(() =>
        {
            // Port 0 lets the OS pick a free port; the real address is read back from app.Urls
            // once started.
            var app = Api.Program.Build(new[] { "--urls", "http://127.0.0.1:0" });
            app.StartAsync().Wait();
            return (app, app.Urls.First());
        });

        public static string Address => server.Value.Address;

        public static Store Store => server.Value.App.Services.GetRequiredService<Store>();
    }

    /// <summary>
    /// A test drives the app as a user does: through the host's phone, by the text on its screen.
    /// </summary>
    public abstract class AppTest
    {
        protected readonly Phone Phone = new Phone(Console.In, Console.Out);

        protected AppTest()
        {
            SecureStorage.Remove("auth_token");
            Phone.Start(Server.Address);
        }

        protected string Screen => Phone.Screen();

        protected Page Page => Phone.App.MainPage is NavigationPage navigation ? navigation.CurrentPage : Phone.App.MainPage;

        protected void Tap(string text) => Phone.Do(Number(text));

        /// <summary>
        /// The colon is appended to match the field's label, and the text follows the number after
        /// a space, e.g. "5 secret1".
        /// </summary>
        protected void Type(string placeholder, string text) => Phone.Do(Number(placeholder + ":") + " " + text);

        protected void Answer(string button) => Phone.Do(button);

        string Number(string text)
        {
            var screen = Screen;
            // Takes the first bracketed number followed by an optional "<" and the label, e.g.
            // "[3] Sign In" gives "3".
            var match = Regex.Match(screen, @"\[(\d+)\] <?" + Regex.Escape(text));
            Assert.True(match.Success, "no \"" + text + "\" to touch on\n" + screen);
            return match.Groups[1].Value;
        }

        protected Account NewAccount()
        {
            // Eight hex characters of a new GUID keep emails distinct in the one store shared by
            // all tests.
            var email = Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com";
            return Server.Store.Register(email, "secret1", "Ann", "Lee");
        }

        // Points the app at a local port where nothing listens, as if the phone had no network.
        protected static void GoOffline()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The port is released at once, so requests to it are refused.
            var address = "http://" + listener.LocalEndpoint + "/";
            listener.Stop();
            Settings.WeatherAppApi = Settings.LakeAlertsApi = Settings.MidarenApi = address;
        }

        protected void SignIn(Account account)
        {
            Type("Email", account.Email);
            Type("Password", account.Password);
            Tap("[ ]");
            Tap("Sign In");
        }
    }
}
