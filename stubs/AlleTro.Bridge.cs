// Stand-in for the device bridge (AlleTro.Bridge): the app store, sign-in, leaderboards, achievements,
// notifications, analytics and the device's share, mail, URL and message calls. There is no store here:
// it answers that billing is unavailable, and only a test's own calls (OpenStore, SetPrice, MarkPurchased)
// open one, price its products or record that a product is owned. Sign-in signs in a local player, whose
// scores are kept per leaderboard; the rest is recorded or printed as the device would show it. Answers
// reach the game at the end of the frame, as the device's do.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AlleTro
{
	public class AchievementInfo
	{
		public string Id;
		public bool Obtained;
	}

	public static class Bridge
	{
		public static event Action<bool> OnBillingConnected;
		public static event Action<bool> OnRetrieveProductFinished;
		public static event Action<string, string, string, bool> OnTransactionComplete;
		public static event Action<bool, string, string> OnProductConsumed;
		public static event Action<bool> OnGameCenterAuth;
		public static event Action<bool, int> OnScoreLoaded;
		public static event Action OnPlayerDisconnected;

		public static bool IsConnected;
		public static bool IsStoreLoaded;
		public static bool IsPlayerConnected;

		private static bool storeOpen;
		private static bool buyerPays;
		private static HashSet<string> products = new HashSet<string>();
		private static HashSet<string> purchased = new HashSet<string>();
		private static Dictionary<string, string> prices = new Dictionary<string, string>();
		private static Dictionary<string, int> scores = new Dictionary<string, int>();

		public static List<string> achievements = new List<string>();		// unlocked achievements
		public static List<string> notifications = new List<string>();		// scheduled local notifications
		public static int badge;

		// A test's own calls: a store exists (the buyer pays, or cancels), a product's price, an owned product.
		public static void OpenStore(bool buyerPaysForPurchases)
		{
			storeOpen = true;
			buyerPays = buyerPaysForPurchases;
		}

		public static void SetPrice(string productId, string price)
		{
			prices[productId] = price;
		}

		public static void MarkPurchased(string productId)
		{
			purchased.Add(productId);
		}

		// Billing
		public static void addEventListener(string eventName)
		{
		}

		public static void addProduct(string productId)
		{
			products.Add(productId);
		}

		public static void SubscribeInAppPurchases()
		{
		}

		public static void loadStore()
		{
			IsConnected = storeOpen;
			Engine.Later(() => { if (OnBillingConnected != null) OnBillingConnected(IsConnected); });
		}

		public static void RetrieveProducDetails()
		{
			IsStoreLoaded = IsConnected;
			Engine.Later(() => { if (OnRetrieveProductFinished != null) OnRetrieveProductFinished(IsStoreLoaded); });
		}

		public static bool IsProductPurchased(string productId)
		{
			return IsConnected && purchased.Contains(productId);
		}

		public static string getProductLocalizedPrice(string productId)
		{
			string price;
			return IsStoreLoaded && prices.TryGetValue(productId, out price) ? price : string.Empty;
		}

		public static void buyProduct(string productId)
		{
			string error = null;
			if (!IsConnected)
				error = "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE";
			else if (!products.Contains(productId))
				error = "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE";
			else if (purchased.Contains(productId))
				error = "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED";
			else if (!buyerPays)
				error = "BILLINGHELPERR_USER_CANCELLED";
			else
				purchased.Add(productId);
			Debug.Log("Store: buy " + productId + (error == null ? " paid" : " " + error));
			Transaction(productId, error);
		}

		public static void Consume(string productId)
		{
			bool owned = IsConnected && purchased.Remove(productId);
			string error = !IsConnected ? "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE" : owned ? string.Empty : "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED";
			Engine.Later(() => { if (OnProductConsumed != null) OnProductConsumed(owned, productId, error); });
		}

		public static void restorePurchases()
		{
			if (!IsConnected)
				Transaction(string.Empty, "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE");
			else
				foreach (string productId in purchased)
					Transaction(productId, null);
		}

		private static void Transaction(string productId, string error)
		{
			Engine.Later(() => { if (OnTransactionComplete != null) OnTransactionComplete(error == null ? "PURCHASED" : "FAILED", productId, error ?? string.Empty, error == null); });
		}

		// Sign-in, leaderboards, achievements
		public static void initGameCenterManager()
		{
			IsPlayerConnected = true;
			Debug.Log("Sign-in: local player signed in");
			Engine.Later(() => { if (OnGameCenterAuth != null) OnGameCenterAuth(true); });
		}

		public static void reportScore(int score, string leaderboardId)
		{
			scores[leaderboardId] = score;
			Debug.Log("Leaderboard " + leaderboardId + ": reported " + score);
		}

		public static void loadCurrentPlayerScore(string leaderboardId)
		{
			int score;
			scores.TryGetValue(leaderboardId, out score);
			Engine.Later(() => { if (OnScoreLoaded != null) OnScoreLoaded(true, score); });
		}

		public static void showLeaderboard(string leaderboardId)
		{
			int score;
			scores.TryGetValue(leaderboardId, out score);
			Debug.Log("Leaderboard " + leaderboardId + ": local player " + score);
		}

		public static void UnlockAchievement(string achievementId)
		{
			achievements.Add(achievementId);
			Debug.Log("Achievement unlocked: " + achievementId);
		}

		// Notifications
		public static void RegisterForRemoteNotifications()
		{
		}

		public static void RequestNotificationPermissions()
		{
		}

		public static void ScheduleNotification(int seconds, string text, bool sound, int badgeNumber)
		{
			notifications.Add(seconds + "s: " + text);
		}

		public static void CancelAllLocalNotifications()
		{
			notifications.Clear();
		}

		public static void ApplicationIconBadgeNumber(int number)
		{
			badge = number;
		}

		// Analytics and the device's own screens
		public static void startSessionGoogleAnalytics(GoogleAnalyticsV3 tracker)
		{
			Debug.Log("Analytics: session started");
		}

		public static void logEventGoogleAnalytics(string category, string action, string label = null, long value = 0)
		{
			Debug.Log("Analytics: " + category + " / " + action + (label == null ? "" : " / " + label) + (value == 0 ? "" : " / " + value));
		}

		public static void logScreenGoogleAnalytics(string screen)
		{
			Debug.Log("Analytics: screen " + screen);
		}

		public static void openUrl(string url)
		{
			Debug.Log("Device: open " + url);
		}

		public static void viewStoreProduct(string url)
		{
			Debug.Log("Device: store page " + url);
		}

		public static void sendMail(string subject, string address)
		{
			Debug.Log("Device: mail to " + address + ": " + subject);
		}

		public static void startShareIntent(string title, string text)
		{
			Debug.Log("Device: share " + title + ": " + text);
		}

		public static void showMessage(string title, string message)
		{
			Debug.Log("Device: message " + title + ": " + message);
		}
	}
}
