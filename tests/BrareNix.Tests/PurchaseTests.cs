/*
 * Checks VerifyPurchase against the test server: a receipt for the push product succeeds and sets
 * the push expiry, while a null receipt, unknown product or bad token give false.
 */
using System.Threading.Tasks;
using BrareNix.StoreManager;
using Xunit;

namespace BrareNix.Tests
{
    public class PurchaseTests : AppTest
    {
        static bool Check(string authToken, string purchaseToken, string productId) =>
            Task.Run(() => new Verify(authToken).VerifyPurchase("{\"purchaseToken\":" + purchaseToken + "}", "unsigned", productId)).Result;

        [Fact]
        public void VerifyIsTrueOnlyWhenTheServerAcceptsTheReceipt()
        {
            var account = NewAccount();
            var token = Server.Store.SignIn(account).Token;

            Assert.True(Check(token, "\"receipt-1\"", Api.Program.PushProduct));
            Assert.NotNull(account.PushExpires);
            Assert.False(Check(token, "null", Api.Program.SmsProduct));
            Assert.False(Check(token, "\"receipt-2\"", "com.example.unknown"));
            Assert.False(Check("expired", "\"receipt-3\"", Api.Program.SmsProduct));
            Assert.Null(account.SmsExpires);
        }
    }
}
