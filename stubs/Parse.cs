// Stand-in for the push notification service's SDK (Parse). There is no push server here: the host
// delivers a push through Receive, and the channel a device leaves is printed.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Parse
{
	public class ParsePushNotificationEventArgs : EventArgs
	{
		public string StringPayload { get; private set; }

		public ParsePushNotificationEventArgs(string payload)
		{
			StringPayload = payload;
		}
	}

	public static class ParsePush
	{
		public static event EventHandler<ParsePushNotificationEventArgs> ParsePushNotificationReceived;

		public static Task UnsubscribeAsync(string channel)
		{
			Debug.Log("Push: unsubscribed from " + channel);
			return Task.CompletedTask;
		}

		// The host: a push arrives.
		public static void Receive(string payload)
		{
			if (ParsePushNotificationReceived != null)
				ParsePushNotificationReceived(null, new ParsePushNotificationEventArgs(payload));
		}
	}
}
