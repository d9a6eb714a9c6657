// Stand-in for the ad network's SDK (GoogleMobileAds.Api). It serves a blank ad: a requested ad loads
// (OnAdLoaded at the end of the frame), Show opens it (OnAdOpening), and it closes when the host closes
// it through AdScreen (a rewarded ad watched to its end pays its reward first: OnAdRewarded, then OnAdClosed;
// one skipped before its end only closes).
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build()
			{
				return new AdRequest();
			}
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message;
	}

	public class Reward : EventArgs
	{
		public string Type;
		public double Amount;
	}

	// The ad on the screen; the host closes it.
	public static class AdScreen
	{
		private static Action<bool> close;

		public static bool IsOpen { get { return close != null; } }

		public static void Close(bool watchedToTheEnd = true)
		{
			Action<bool> closing = close;
			close = null;
			closing(watchedToTheEnd);
		}

		internal static void Open(string adUnitId, Action<bool> onClose)
		{
			Debug.Log("Ad shown: " + adUnitId);
			close = onClose;
		}
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			Engine.Later(() => { loaded = true; if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); });
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			loaded = false;
			AdScreen.Open(adUnitId, watched => { if (OnAdClosed != null) OnAdClosed(this, EventArgs.Empty); });
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
		}
	}

	public class RewardBasedVideoAd
	{
		private static RewardBasedVideoAd instance = new RewardBasedVideoAd();

		public static RewardBasedVideoAd Instance { get { return instance; } }

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<Reward> OnAdRewarded;

		private string adUnitId;
		private bool loaded;

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = adUnitId;
			Engine.Later(() => { loaded = true; if (OnAdLoaded != null) OnAdLoaded(this, EventArgs.Empty); });
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		public void Show()
		{
			loaded = false;
			AdScreen.Open(adUnitId, watched =>
			{
				if (watched && OnAdRewarded != null)
					OnAdRewarded(this, new Reward { Type = "reward", Amount = 1 });
				if (OnAdClosed != null)
					OnAdClosed(this, EventArgs.Empty);
			});
			if (OnAdOpening != null)
				OnAdOpening(this, EventArgs.Empty);
		}
	}
}
