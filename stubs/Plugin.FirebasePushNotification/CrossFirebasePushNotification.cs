// Stand-in for Plugin.FirebasePushNotification, which the registry here does not serve.
// There is no push service on this machine: the subscribed topics are only kept in memory.
using System.Collections.Generic;

namespace Plugin.FirebasePushNotification
{
    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; } = new FirebasePushNotificationManager();
    }

    public class FirebasePushNotificationManager
    {
        readonly HashSet<string> topics = new HashSet<string>();

        public void Subscribe(string topic) => topics.Add(topic);

        public void UnsubscribeAll() => topics.Clear();
    }
}
