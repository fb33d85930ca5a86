// Stand-in for the app's server, which can't be reached from here: the routes the app calls, kept
// in memory. Sign-in is a plain stand-in (no identity provider): a right email and password get a
// new token. Start with --urls http://127.0.0.1:PORT.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareNix.Api
{
    public record LoginRequest(string Email, string Password, bool AcceptTermsOfUse);
    public record RegisterRequest(string Email, string Password, string ConfirmedPassword, string FirstName, string LastName, bool AcceptTermsOfUse);
    public record UpdateUserInfoRequest(string FirstName, string LastName, string PhoneNumber);
    public record ValidateGoogleRequest(string Token, string Signature, string ProductId, string TransactionId);

    public static class Program
    {
        public const string PushProduct = "com.midaren.1yearpushnotifications";
        public const string SmsProduct = "com.midaren.1yearsmsnotifications";
        static readonly string[] Lakes = { "Utah Lake", "Bear Lake", "Dillon Reservoir" };

        public static void Main(string[] args) => Build(args).Run();

        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            builder.Services.AddSingleton<Store>();
            var app = builder.Build();
            var store = app.Services.GetRequiredService<Store>();
            // The wind readings of every lake, newest first, read once from the data file.
            var readings = File.ReadLines(Path.Combine(AppContext.BaseDirectory, "readings.csv")).Skip(1).Select(l => l.Split(','))
                .Select(f => (Lake: int.Parse(f[0]), Time: DateTime.Parse(f[1], CultureInfo.InvariantCulture), Wind: int.Parse(f[2]), Gust: int.Parse(f[3])))
                .OrderByDescending(r => r.Time).ToList();

            app.MapPost("/api/auth/register", (RegisterRequest r) =>
            {
                if (new[] { r.Email, r.Password, r.ConfirmedPassword, r.FirstName, r.LastName }.Any(string.IsNullOrWhiteSpace) || r.Password != r.ConfirmedPassword)
                    return Results.BadRequest();
                var account = store.Register(r.Email, r.Password, r.FirstName, r.LastName);
                return account == null ? Results.Conflict() : SignedIn(store.SignIn(account));
            });

            app.MapPost("/api/auth/login", (LoginRequest r) =>
            {
                var account = store.Find(r.Email);
                return account == null || account.Password != r.Password ? Results.Unauthorized() : SignedIn(store.SignIn(account));
            });

            app.MapGet("/api/Auth/UserInfo", (HttpRequest request) => WithAccount(store, request, a => Results.Ok(new
            {
                a.FirstName, a.LastName, a.Email, PhoneNumber = a.Phone ?? "", PhoneIsRegistered = a.Phone != null, Patron = false
            })));

            app.MapPost("/api/UserInfo/UpdateUserInfo", (HttpRequest request, UpdateUserInfoRequest r) => WithAccount(store, request, a =>
            {
                // A phone number is ten digits, or empty for none.
                if (!string.IsNullOrEmpty(r.PhoneNumber) && (r.PhoneNumber.Length != 10 || !r.PhoneNumber.All(char.IsDigit)))
                    return Results.BadRequest();
                a.FirstName = r.FirstName;
                a.LastName = r.LastName;
                a.Phone = string.IsNullOrEmpty(r.PhoneNumber) ? null : "+1" + r.PhoneNumber;
                return Results.Ok();
            }));

            app.MapGet("/api/UserInfo/GetSubscriptions", (HttpRequest request) => WithAccount(store, request, a => Results.Ok(new
            {
                HasActivePushSubscription = a.PushExpires > DateTime.UtcNow,
                HasActiveSmsSubscription = a.SmsExpires > DateTime.UtcNow,
                PushExpirationDate = a.PushExpires?.ToString("d", CultureInfo.InvariantCulture),
                SmsExpirationDate = a.SmsExpires?.ToString("d", CultureInfo.InvariantCulture)
            })));

            app.MapPost("/api/GoogleReceiptValidator/Validate", (HttpRequest request, ValidateGoogleRequest r) => WithAccount(store, request, a =>
            {
                if (string.IsNullOrEmpty(r.Token))
                    return Results.BadRequest();
                if (r.ProductId == PushProduct)
                    a.PushExpires = DateTime.UtcNow.AddYears(1);
                else if (r.ProductId == SmsProduct)
                    a.SmsExpires = DateTime.UtcNow.AddYears(1);
                else
                    return Results.BadRequest();
                return Results.Ok();
            }));

            app.MapGet("/api/AlertMap/TestAlert", (HttpRequest request) => WithAccount(store, request, a =>
            {
                a.TestAlerts++;
                Console.WriteLine("Test alert sent to topic " + a.Id);
                return Results.Ok();
            }));

            app.MapGet("/api/Location/UnsubscibeAlerts", (HttpRequest request) => WithAccount(store, request, a =>
            {
                a.AlertsStopped = true;
                return Results.Ok();
            }));

            app.MapGet("/api/UserInfo/RemoveAccount", (HttpRequest request) => WithAccount(store, request, a =>
            {
                store.Remove(a);
                return Results.Ok();
            }));

            app.MapGet("/api/AlertMap/GetAlertHistory", (int lakeid, int threshold) =>
            {
                if (lakeid < 1 || lakeid > Lakes.Length)
                    return Results.NotFound();
                var lake = readings.Where(r => r.Lake == lakeid).ToList();
                return Results.Ok(lake.Where(r => r.Wind >= threshold).Select(r => new
                {
                    Message = $"Wind {r.Wind} MPH, gusts {r.Gust} MPH on {Lakes[lakeid - 1]}",
                    Date = r.Time.ToString("g", CultureInfo.InvariantCulture),
                    Active = r.Time == lake[0].Time ? "Active" : "Ended"
                }));
            });

            return app;
        }

        static IResult SignedIn(Session session) =>
            Results.Ok(new { id = session.Account.Id, auth_token = session.Token, expires_in = session.Expires });

        static IResult WithAccount(Store store, HttpRequest request, Func<Account, IResult> action)
        {
            var header = request.Headers.Authorization.ToString();
            var account = header.StartsWith("Bearer ") ? store.Authorize(header.Substring(7)) : null;
            return account == null ? Results.Unauthorized() : action(account);
        }
    }
}
