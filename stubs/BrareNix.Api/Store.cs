using System;
using System.Collections.Concurrent;
using System.Linq;

namespace BrareNix.Api
{
    public class Account
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public DateTime? PushExpires { get; set; }
        public DateTime? SmsExpires { get; set; }
        public bool AlertsStopped { get; set; }
        public int TestAlerts { get; set; }
    }

    public record Session(Account Account, string Token, DateTime Expires);

    /// <summary>
    /// The server's accounts and sign-in tokens, in memory.
    /// </summary>
    public class Store
    {
        static readonly TimeSpan TokenLifetime = TimeSpan.FromDays(1);

        readonly ConcurrentDictionary<string, Account> accounts = new ConcurrentDictionary<string, Account>(StringComparer.OrdinalIgnoreCase);
        readonly ConcurrentDictionary<string, Session> sessions = new ConcurrentDictionary<string, Session>();

        public Account Find(string email) => email != null && accounts.TryGetValue(email, out var account) ? account : null;

        public Account Register(string email, string password, string firstName, string lastName)
        {
            var account = new Account { Id = Guid.NewGuid().ToString("N"), Email = email, Password = password, FirstName = firstName, LastName = lastName };
            return accounts.TryAdd(email, account) ? account : null;
        }

        public Session SignIn(Account account)
        {
            var session = new Session(account, Guid.NewGuid().ToString("N"), DateTime.UtcNow.Add(TokenLifetime));
            sessions[session.Token] = session;
            return session;
        }

        /// <summary>
        /// The account of a signed-in token that has not expired, else null.
        /// </summary>
        public Account Authorize(string token) =>
            sessions.TryGetValue(token, out var s) && s.Expires > DateTime.UtcNow && accounts.ContainsKey(s.Account.Email) ? s.Account : null;

        public void Remove(Account account)
        {
            accounts.TryRemove(account.Email, out _);
            foreach (var session in sessions.Values.Where(s => s.Account == account))
                sessions.TryRemove(session.Token, out _);
        }
    }
}
