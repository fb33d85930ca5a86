/*
 * Verifies store purchases through the app's server for the in-app billing plugin. Verify takes
 * the purchase token out of the signed purchase JSON. It posts that token, with the signature and
 * ids, to the receipt validator endpoint under the bearer token given at construction, and reports
 * the server's verdict. ValidateGoogleRequest and VerificationObject are the outgoing and incoming
 * JSON shapes.
 */
using Plugin.InAppBilling;
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using BrareNix.Common;
using BrareNix.Helpers;

namespace BrareNix.StoreManager
{
    class StoreManager
    {

        public StoreManager()
        {

        }

        
    }


    public class Verify : IInAppBillingVerifyPurchase
    {
        const string key1 = "XOR_key1";
        private const string key2 = "XOR_key2";
        private const string key3 = "XOR_key3";
        public string authToken { get; set; }
        public Verify(string authToken)

        {
            this.authToken = authToken;
        }
        /// <summary>
        /// Returns true only for a success status; 401 and every other status give false. Network
        /// errors and malformed signedData throw instead of returning false.
        /// </summary>
        public async Task<bool> VerifyPurchase(string signedData, string signature, string productId = null, string transactionId = null)
		{
			var googleRequest = new ValidateGoogleRequest();
			googleRequest.signature = signature;
			googleRequest.productId = productId;
			googleRequest.transactionId = transactionId;

			var googleParsedObject = Newtonsoft.Json.JsonConvert.DeserializeObject<VerificationObject>(signedData);
			googleRequest.token = googleParsedObject.purchaseToken;

			// CamelCase naming leaves these already-lowercase property names as token, signature,
			// productId and transactionId; productId and transactionId may be null.
			var content = new StringContent(Newtonsoft.Json.JsonConvert.SerializeObject(googleRequest, new Newtonsoft.Json.JsonSerializerSettings
			{
				ContractResolver = new Newtonsoft.Json.Serialization.CamelCasePropertyNamesContractResolver()
			}), System.Text.Encoding.UTF8, "application/json");

			var client = new HttpClient();
			client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", authToken);
			var response = await client.PostAsync(Settings.WeatherAppApi + "api/GoogleReceiptValidator/Validate", content);


			if (response.StatusCode == HttpStatusCode.Unauthorized)
			{
				return false;
			}

			if (response.IsSuccessStatusCode)
			{
				return true;
			}

			return false;
		}

   

	}
	public class ValidateGoogleRequest
    {
		public string token { get; set; }
		public string signature { get; set; }
		public string productId { get; set; }
		public string transactionId { get; set; }
	}

	/// <summary>
	/// Fields of the store's signed purchase JSON; only purchaseToken is read.
	/// </summary>
	public class VerificationObject
	{
		public string orderId { get; set; }
		public string packageName { get; set; }
		public string productId { get; set; }
		public long purchaseTime { get; set; }
		public int purchaseState { get; set; }
		public string purchaseToken { get; set; }
		public bool acknowledged { get; set; }
	}
}
