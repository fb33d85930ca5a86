/*
 * Whether SMS and push subscriptions are active, each with its expiration date as text.
 */
namespace BrareNix.Common
{
    public class UserInfoSubscriptionsViewModel
    {
        public bool HasActiveSmsSubscription { get; set; }
        public bool HasActivePushSubscription { get; set; }
        public string SmsExpirationDate { get; set; }
        public string PushExpirationDate { get; set; }

    }
}
