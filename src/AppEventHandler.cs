#define ACTIVE_GS

using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.SceneManagement;

using AlleTro;

using Parse;

using ArabicSupport;

using I2.Loc;

public class AppEventHandler : MonoBehaviour {
	
	#region Android Definitions

		public const string LeaderboardId = "YOUR_LEADERBOARD_ID";

		public static string bundleVersion = "2.1.3";

	#endregion

	#region iOS Definitions
		public static string gameName = "Dirt Bike Exploration Racing";

		public static readonly string[] Achievements	= { "achievement_slow_dirtbike", "achievement_regular_dirtbike", "achievement_fast_dirtbike", "achievement_faster_dirtbike", "achievement_the_fastest_dirtbike" };
		public static readonly int[] AchievementPoints = { 2500, 10000, 100000, 1000000, 2000000 };
	#endregion

	#region Store Definitions
		public const string DoubleCoinsId = "com.alletro.dirtbikeexplorationracing.doublecoins";
		public const string NoAdsId = "com.alletro.dirtbikeexplorationracing.noads";

		public const string StackOfCoinsId = "com.alletro.dirtbikeexplorationracing.stackofcoins";
		public const string PileOfCoinsId = "com.alletro.dirtbikeexplorationracing.pileofcoins";
		public const string VaultOfCoinsId = "com.alletro.dirtbikeexplorationracing.vaultofcoins";
		public const string SafeOfCoinsId = "com.alletro.dirtbikeexplorationracing.mountainofcoins";

		public const string BunchOfNutsId = "com.alletro.dirtbikeexplorationracing.bunchofnuts";
		public const string HeapOfNutsId = "com.alletro.dirtbikeexplorationracing.heapofnuts";
		public const string CrateOfNutsId = "com.alletro.dirtbikeexplorationracing.crateofnuts";
		public const string SafeOfNutsId = "com.alletro.dirtbikeexplorationracing.mountainofbills";

		public const string Player03Id = "com.alletro.dirtbikeexplorationracing.thirdplayer";
		public const string Player04Id = "com.alletro.dirtbikeexplorationracing.fourthplayer";
		public const string Player05Id = "com.alletro.dirtbikeexplorationracing.fiveplayer";
		public const string Player06Id = "com.alletro.dirtbikeexplorationracing.sixplayer";
		public const string Player07Id = "com.alletro.dirtbikeexplorationracing.sevenplayer";
		public const string Player08Id = "com.alletro.dirtbikeexplorationracing.eightplayer";
		public const string Player09Id = "com.alletro.dirtbikeexplorationracing.nineplayer";
		public const string Player10Id = "com.alletro.dirtbikeexplorationracing.tenplayer";
		public const string Player11Id = "com.alletro.dirtbikeexplorationracing.elevenplayer";
		public const string Player12Id = "com.alletro.dirtbikeexplorationracing.twelveplayer";
		public const string Player13Id = "com.alletro.dirtbikeexplorationracing.thirteenthplayer";
		public const string Player14Id = "com.alletro.dirtbikeexplorationracing.fourteenthplayer";
		public const string Player15Id = "com.alletro.dirtbikeexplorationracing.fifteenthplayer";
		public const string Player16Id = "com.alletro.dirtbikeexplorationracing.sixteenthplayer";
		public const string Skin05Id = "com.alletro.dirtbikeexplorationracing.fiveskin";
		public const string Skin06Id = "com.alletro.dirtbikeexplorationracing.sixskin";
		public const string Skin07Id = "com.alletro.dirtbikeexplorationracing.sevenskin";
		public const string Skin08Id = "com.alletro.dirtbikeexplorationracing.eightskin";
		public const string Skin09Id = "com.alletro.dirtbikeexplorationracing.nineskin";
		public const string Skin10Id = "com.alletro.dirtbikeexplorationracing.tenskin";
		public const string Skin11Id = "com.alletro.dirtbikeexplorationracing.elevenskin";
		public const string Skin12Id = "com.alletro.dirtbikeexplorationracing.twelveskin";
		public const string Skin13Id = "com.alletro.dirtbikeexplorationracing.thirteenthskin";
		public const string Skin14Id = "com.alletro.dirtbikeexplorationracing.fourteenthskin";
		public const string Skin15Id = "com.alletro.dirtbikeexplorationracing.fifteenthskin";
		public const string Skin16Id = "com.alletro.dirtbikeexplorationracing.sixteenthskin";

		public const string PackIniId = "com.alletro.dirtbikeexplorationracing.pack_01";
		public const string PackSkinsId = "com.alletro.dirtbikeexplorationracing.pack02";
		public const string PackCarsId = "com.alletro.dirtbikeexplorationracing.pack03";
	#endregion


	private string[] NotificationsText;
	private string FreeGiftText;
	private readonly int[] NotificationsTime = { 172800, 432000, 604800, 1296000, 2074000, 2592000, 5184000 };

	public static int RacesBetweenAds = 2;

	public float TimeBetweenAds = 30f;						//Time between a new advertising is show.
	static float totalTime = 0;

	static int addRaces = 0;
	
	private bool isiOSorAndroid = false;

	#region AdMobMediation
		private const string staticMediationAdUnit =	"ca-app-pub-0000000000000000/STATIC_AD_UNIT_ID";
		private const string videoMediationAdUnit =		"ca-app-pub-0000000000000000/VIDEO_AD_UNIT_ID";
		private const string rewardedMediationAdUnit =  "ca-app-pub-0000000000000000/REWARDED_AD_UNIT_ID";
		
		private static GoogleMobileAds.Api.InterstitialAd adMobStaticAd;
		private static GoogleMobileAds.Api.InterstitialAd adMobVideoAd;
		private static GoogleMobileAds.Api.RewardBasedVideoAd adMobRewardedAd;

		private static int maxConnectionAttemps = 3;
	#endregion
		
	private void FirstAd () {
		Debug.Log ("Anuncio: loadingComplete a true");
		requestAdMobStaticMediation ();
		
		int connectionAttemps = GameData.LoadPlayerConnectionAttemps ();
		
		if (GameData.LoadPlayerConnected () || (connectionAttemps < maxConnectionAttemps && GameData.LoadTutorial())) {
		
			connectionAttemps++;
			GameData.SavePlayerConnectionAttemps (connectionAttemps);
			
			Bridge.initGameCenterManager ();
		}
		
		PatternSystem.instance.OnLoadingCompleteEvent -= FirstAd;
		Debug.Log ("Anuncio: delegado del firstAd quitado");
	}

#region AdMobEvents
	#region Static
	static bool firstAd = true;
	static void HandleOnAdLoadedStatic (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdLoadedStatic event received.");

		if (firstAd && !GameData.LoadTutorial() && !GameData.LoadNoAds ()) {
			showAdMobStaticAd ();
		}
	}
	
	static void HandleOnAdFailedLoadedStatic (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
		Debug.Log ("Anuncio: OnAdFailedLoadedStatic event received.");
		
		if (firstAd && !GameData.LoadTutorial()) {
			
			int connectionAttemps = GameData.LoadPlayerConnectionAttemps ();
			
			if (GameData.LoadPlayerConnected () || connectionAttemps < maxConnectionAttemps) {
			
				connectionAttemps++;
				GameData.SavePlayerConnectionAttemps (connectionAttemps);
				
				Bridge.initGameCenterManager ();
			}
		}

		firstAd = false;
	}
	
	static void HandleOnAdOpenedStatic (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdOpenedStatic event received.");

		canShowAd = false;
	}

	static void HandleOnAdClosedStatic (object sender, EventArgs args) {
	
		if (firstAd && !GameData.LoadTutorial()) {
			
			int connectionAttemps = GameData.LoadPlayerConnectionAttemps ();
			
			if (GameData.LoadPlayerConnected () ||  connectionAttemps < maxConnectionAttemps) {
				
				connectionAttemps++;
				GameData.SavePlayerConnectionAttemps (connectionAttemps);
				
				Bridge.initGameCenterManager ();
			}
		}
		
		firstAd = false;
		
		Debug.Log ("Anuncio: OnAdClosedStatic event received.");

		adMobStaticAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedStatic;
		adMobStaticAd.OnAdLoaded -= HandleOnAdLoadedStatic;
		adMobStaticAd.OnAdOpening -= HandleOnAdOpenedStatic;
		adMobStaticAd.OnAdClosed -= HandleOnAdClosedStatic;
		adMobStaticAd.Destroy ();

		requestAdMobStaticMediation ();
		canShowAd = true;
	}
	#endregion
	
	#region Video
	static void HandleOnAdLoadedVideo (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdLoadedVideo event received.");
	}
	
	static void HandleOnAdFailedLoadedVideo (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
		Debug.Log ("Anuncio: OnAdFailedLoadedVideo event received.");
	}
	
	static void HandleOnAdOpenedVideo (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdOpenedVideo event received.");
		canShowAd = false;
	}
	
	static void HandleOnAdClosedVideo (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdClosedVideo event received.");
		
		adMobVideoAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedVideo;
		adMobVideoAd.OnAdLoaded -= HandleOnAdLoadedVideo;
		adMobVideoAd.OnAdOpening -= HandleOnAdOpenedVideo;
		adMobVideoAd.OnAdClosed -= HandleOnAdClosedVideo;
		adMobVideoAd.Destroy ();

		requestAdMobVideoMediation ();
		canShowAd = true;
	}
	#endregion
	
	#region Rewarded
	static void HandleOnAdLoadedRewarded (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdLoadedRewarded event received.");
	}
	
	static void HandleOnAdFailedLoadedRewarded (object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs args) {
		Debug.Log ("Anuncio: OnAdFailedLoadedRewarded event received.");
	}
	
	static bool rewarded = false;
	static void HandleOnAdOpenedRewarded (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdOpenedRewarded event received.");
		canShowAd = false;
		rewarded = false;
	}
	
	static void HandleOnAdClosedRewarded (object sender, EventArgs args) {
		Debug.Log ("Anuncio: OnAdClosedRewarded event received.");
		
		adMobRewardedAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedRewarded;
		adMobRewardedAd.OnAdLoaded -= HandleOnAdLoadedRewarded;
		adMobRewardedAd.OnAdOpening -= HandleOnAdOpenedRewarded;
		adMobRewardedAd.OnAdClosed -= HandleOnAdClosedRewarded;
		adMobRewardedAd.OnAdRewarded -= HandleOnAdRewarded;
		
		requestAdMobRewardMediation ();
		canShowAd = true;
		
		if (!rewarded) {
			// A video closed before its end pays nothing; the save-me countdown goes on.
			GameController.instace.ResumeSaveMeCountDown ();
		} else if (GUIController.instance.IsPanelIni ()) {
		
			if (ShopCharacter.instance.watchingFreeCoins) ShopCharacter.instance.AddCoins (ShopCharacter.instance.freeCoins);
			else ShopCharacter.instance.UseFreeBox ();
			
		} else if (GUIController.instance.IsPanelSaveMe ()) {
			
			GUICallbacks.instance.OnGPSaveMeVideoComplete ();
		}
	}
	static void HandleOnAdRewarded (object sender, GoogleMobileAds.Api.Reward e) {
		Debug.Log ("Anuncio: HandleOnAdRewarded rewarded recibido");
		rewarded = true;
	}
	#endregion

#endregion
	#region AdMob
		static void requestAdMobStaticMediation () {
		
			Debug.Log ("Anuncio: Request admobstaticmediation");
			adMobStaticAd = new GoogleMobileAds.Api.InterstitialAd (staticMediationAdUnit);
			adMobStaticAd.OnAdFailedToLoad += HandleOnAdFailedLoadedStatic;
			adMobStaticAd.OnAdLoaded += HandleOnAdLoadedStatic;
			adMobStaticAd.OnAdOpening += HandleOnAdOpenedStatic;
			adMobStaticAd.OnAdClosed += HandleOnAdClosedStatic;
			
			fetchAdMobStaticInterstitial ();
		}
		
		static void fetchAdMobStaticInterstitial () {
			Debug.Log ("Anuncio: Fetcheando un static");
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build ();
			adMobStaticAd.LoadAd (request);
		}

		public static bool isStaticAdmobAvailable () {
			return adMobStaticAd.IsLoaded ();
		}

		public static bool showAdMobStaticAd () {
			
			if (canShowAd) {
				
				if (isStaticAdmobAvailable ()) {
					
					adMobStaticAd.Show ();
					return true;
					
				} else {
					Debug.Log ("Anuncio: El anuncio no está cargado (static),  se destruye y fetchea de nuevo");
					adMobStaticAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedStatic;
					adMobStaticAd.OnAdLoaded -= HandleOnAdLoadedStatic;
					adMobStaticAd.OnAdOpening -= HandleOnAdOpenedStatic;
					adMobStaticAd.OnAdClosed -= HandleOnAdClosedStatic;
					adMobStaticAd.Destroy ();

					requestAdMobStaticMediation ();
					return false;
				}
				
			} else {
				Debug.Log ("Anuncio: Otro anuncio se está mostrando");
				return false;
			}
		}
		
		static void requestAdMobVideoMediation () {
			
			Debug.Log ("Anuncio: Request admobvideomediation");
			adMobVideoAd = new GoogleMobileAds.Api.InterstitialAd (videoMediationAdUnit);
			adMobVideoAd.OnAdFailedToLoad += HandleOnAdFailedLoadedVideo;
			adMobVideoAd.OnAdLoaded += HandleOnAdLoadedVideo;
			adMobVideoAd.OnAdOpening += HandleOnAdOpenedVideo;
			adMobVideoAd.OnAdClosed += HandleOnAdClosedVideo;
			
			fetchAdMobVideoInterstitial ();
		}
		
		static void fetchAdMobVideoInterstitial () {
			Debug.Log ("Anuncio: Fetcheando un video");
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build ();
			adMobVideoAd.LoadAd (request);
		}
		
		static bool isVideoAdmobAvailable () {
			return adMobVideoAd.IsLoaded ();
		}
		
		public static bool showAdMobVideoAd () {
			
			if (canShowAd) {
				
				if (isVideoAdmobAvailable ()) {
					
					adMobVideoAd.Show ();
					return true;
					
				} else {
					Debug.Log ("Anuncio: El anuncio no está cargado (video), se destruye y fetchea de nuevo");
					adMobVideoAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedVideo;
					adMobVideoAd.OnAdLoaded -= HandleOnAdLoadedVideo;
					adMobVideoAd.OnAdOpening -= HandleOnAdOpenedVideo;
					adMobVideoAd.OnAdClosed -= HandleOnAdClosedVideo;
					adMobVideoAd.Destroy ();
					
					requestAdMobVideoMediation ();
					return false;
				}
				
			} else {
				Debug.Log ("Anuncio: Otro anuncio se está mostrando");
				return false;
			}
		}
		
		static void requestAdMobRewardMediation () {
			
			Debug.Log ("Anuncio: Request admobrewardedmediation");
			adMobRewardedAd = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;
			adMobRewardedAd.OnAdFailedToLoad += HandleOnAdFailedLoadedRewarded;
			adMobRewardedAd.OnAdLoaded += HandleOnAdLoadedRewarded;
			adMobRewardedAd.OnAdOpening += HandleOnAdOpenedRewarded;
			adMobRewardedAd.OnAdClosed += HandleOnAdClosedRewarded;			
			adMobRewardedAd.OnAdRewarded += HandleOnAdRewarded;
			
			fetchAdMobRewarded ();
		}
		
		static void fetchAdMobRewarded () {
			Debug.Log ("Anuncio: Fetcheando un rewarded");
			GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build ();
			adMobRewardedAd.LoadAd (request, rewardedMediationAdUnit);
		}
		public static bool isRewardedAdmobAvailable () {
			return adMobRewardedAd.IsLoaded ();
		}
		
		public static bool showAdMobRewardedAd () {
			
			if (canShowAd) {
				
				if (isRewardedAdmobAvailable ()) {
					
					adMobRewardedAd.Show ();
					return true;
					
				} else {
					Debug.Log ("Anuncio: El anuncio no está cargado (rewarded), se destruye y fetchea de nuevo");
					adMobRewardedAd.OnAdFailedToLoad -= HandleOnAdFailedLoadedRewarded;
					adMobRewardedAd.OnAdLoaded -= HandleOnAdLoadedRewarded;
					adMobRewardedAd.OnAdOpening -= HandleOnAdOpenedRewarded;
					adMobRewardedAd.OnAdClosed -= HandleOnAdClosedRewarded;
					adMobRewardedAd.OnAdRewarded -= HandleOnAdRewarded;
					
					requestAdMobRewardMediation ();
					return false;
				}
				
			} else {
				Debug.Log ("Anuncio: Otro anuncio se está mostrando");
				return false;
			}
		}
	#endregion

	#region Static functions

	public static bool IsPlayerGameCenterAuthenticated(){
		return GameData.LoadPlayerConnected();
	}

	public static string GetPlayerId(int nplayer){
		
		switch (nplayer) {
		case 2:
			return Player03Id;
		case 3:
			return Player04Id;
		case 4:
			return Player05Id;
		case 5:
			return Player06Id;
		case 6:
			return Player07Id;
		case 7:
			return Player08Id;
		case 8:
			return Player09Id;
		case 9:
			return Player10Id;
		case 10:
			return Player11Id;
		case 11:
			return Player12Id;
		case 12:
			return Player13Id;
		case 13:
			return Player14Id;
		case 14:
			return Player15Id;
		case 15:
			return Player16Id;
		default:
			return string.Empty;
		}
	}
	
	public static string GetSkinId(int nskin){
		
		switch (nskin) {
		case 4:
			return Skin05Id;
		case 5:
			return Skin06Id;
		case 6:
			return Skin07Id;
		case 7:
			return Skin08Id;
		case 8:
			return Skin09Id;
		case 9:
			return Skin10Id;
		case 10:
			return Skin11Id;
		case 11:
			return Skin12Id;
		case 12:
			return Skin13Id;
		case 13:
			return Skin14Id;
		case 14:
			return Skin15Id;
		case 15:
			return Skin16Id;
		default:
			return string.Empty;
		}
	}
	
	public static int GetPlayerIndex(string playerId){
		
		switch (playerId) {
		case Player03Id:
			return 2;
		case Player04Id:
			return 3;
		case Player05Id:
			return 4;
		case Player06Id:
			return 5;
		case Player07Id:
			return 6;
		case Player08Id:
			return 7;
		case Player09Id:
			return 8;
		case Player10Id:
			return 9;
		case Player11Id:
			return 10;
		case Player12Id:
			return 11;
		case Player13Id:
			return 12;
		case Player14Id:
			return 13;
		case Player15Id:
			return 14;
		case Player16Id:
			return 15;
		default:
			return -1;
		}
	}
	
	public static int GetSkinIndex(string skinId){
		
		switch (skinId) {
		case Skin05Id:
			return 4;
		case Skin06Id:
			return 5;
		case Skin07Id:
			return 6;
		case Skin08Id:
			return 7;
		case Skin09Id:
			return 8;
		case Skin10Id:
			return 9;
		case Skin11Id:
			return 10;
		case Skin12Id:
			return 11;
		case Skin13Id:
			return 12;
		case Skin14Id:
			return 13;
		case Skin15Id:
			return 14;
		case Skin16Id:
			return 15;
		default:
			return -1;
		}
	}

	public static void ResetAdvertisingTimer(){
		totalTime = 0;
	}
	
	public static void UpdateAddRaces(){
		addRaces++;
	}

	public static void RasetAddRaces(){
		addRaces = 0;
	}
	
	public static int GetAddRaces(){
		return addRaces;
	}

	private void ShowPromotion ()
	{
		if (isiOSorAndroid) {
			if (!GameData.LoadTutorial () && !GameData.LoadNoAds ()) {
				showAdMobStaticAd ();
				totalTime = 0;
			}
		}
	}

	public static void AudioListenerPause (bool pause){

		if (pause) {
			AudioListener.volume = 0;
			AudioListener.pause = true;
		} else {
			AudioListener.volume = 1;
			AudioListener.pause = false;
		}
	}

	public static bool FirstTimeNewVersion(){
		return bundleVersion != GameData.LoadBundleVersion () && GameData.LoadBundleVersion() != string.Empty;
	}

	public static void UpdateToNewVersion(){
		GameData.SaveBundleVersion (bundleVersion);
	}
	#endregion

	private void Awake(){
		//Initiallize ads providers

		InitIOS ();

		InitAndroid ();

		requestAdMobVideoMediation ();
		requestAdMobRewardMediation ();

		PatternSystem.instance.OnLoadingCompleteEvent += FirstAd;
		
#if ACTIVE_GS
		isiOSorAndroid = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
#endif
	
		InitBilling ();	
		
		Bridge.RegisterForRemoteNotifications ();

		ParsePush.ParsePushNotificationReceived += (sender, args) => {
			AndroidJavaClass parseUnityHelper = new AndroidJavaClass ("com.parse.ParsePushUnityHelper");
			AndroidJavaClass unityPlayer = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
			AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject> ("currentActivity");
			parseUnityHelper.CallStatic ("handleParsePushNotificationReceived", currentActivity, args.StringPayload);
		};
	}

	void InitAchievements(){
	}

	void OnAchievementsLoaded (List<AchievementInfo> achievementList){

		for (int i = 0; i < ShopCharacter.instance.skins.Length; i++){
			
			if (ShopCharacter.instance.skins [i].priceType != ShopCharacter.PriceType.Euros) {

				AchievementInfo achievement = getAchievement (ShopCharacter.instance.skins [i].achievementId, achievementList);
				if (achievement == null)
					continue;
				
				if (achievement != null) {
					if (ShopCharacter.instance.skins [i].isUnLock && !achievement.Obtained) {
						Bridge.UnlockAchievement (achievement.Id);
					} else if (!ShopCharacter.instance.skins [i].isUnLock && achievement.Obtained) {
						ShopCharacter.instance.UnlockSkin (i, false);
					}
				}
			}
		}

		for (int i = 0; i < ShopCharacter.instance.players.Length; i++){
			
			if (ShopCharacter.instance.players [i].priceType != ShopCharacter.PriceType.Euros) {

				AchievementInfo achievement = getAchievement (ShopCharacter.instance.players [i].achievementId, achievementList);
				if (achievement == null)
					continue;

				if (ShopCharacter.instance.players [i].isUnLock && !achievement.Obtained) {
					Bridge.UnlockAchievement (achievement.Id);
				} else if (!ShopCharacter.instance.players [i].isUnLock && achievement.Obtained) {
					ShopCharacter.instance.UnlockCar (i, false);
				}
			}
		}

	}
	
	AchievementInfo getAchievement(string id, List<AchievementInfo> achievementList){
		return achievementList.Find (achievement => achievement.Id == id);
	}

	void Start ()
	{	

		AppLovin.InitializeSdk ();
		AdColony.Configure ("1.0", "YOUR_ADCOLONY_APP_ID", "YOUR_ADCOLONY_ZONE_ID_1", "YOUR_ADCOLONY_ZONE_ID_2");

		LanguageSource source = LocalizationManager.Sources [0];
		NotificationsText = new string[7];
		NotificationsText [0] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_01"); 
		NotificationsText [1] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_02"); 
		NotificationsText [2] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_03"); 
		NotificationsText [3] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_04"); 
		NotificationsText [4] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_05"); 
		NotificationsText [5] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_06");
		NotificationsText [6] = source.GetTermTranslation ("NOTIFICACIONES/NOTIFICACION_07");
		FreeGiftText = "\u26FD" + " " + source.GetTermTranslation ("NOTIFICACIONES/FREE_GIFT") + " " + "\u26FD";
		
		Bridge.startSessionGoogleAnalytics (GetComponent<GoogleAnalyticsV3> ());
		
		if (isiOSorAndroid) {
			Bridge.RequestNotificationPermissions();
			Bridge.CancelAllLocalNotifications();
			Bridge.ApplicationIconBadgeNumber(0);
		}
	}

	private void InitIOS ()
	{	

	}

	private void InitAndroid ()
	{	
		//Delegates
		Bridge.addEventListener ("GAME_CENTER_PLAYER_AUTHENTICATED");
		Bridge.addEventListener ("GAME_CENTER_LEADERBOARD_SCORE_LOADED");
		Bridge.addEventListener ("PLAYER_DISCONNECTED");
		
		Bridge.OnGameCenterAuth += OnGameCenterAuth;
		Bridge.OnScoreLoaded += OnScoreLoaded;
		Bridge.OnPlayerDisconnected += OnPlayerDisconnected;
		
		if (Bridge.IsPlayerConnected) {
			OnGameCenterAuth (true);
		}
	}

	private void InitBilling ()
	{
		if (listnersAddedBilling)
			return;
		
		Bridge.addProduct (AppEventHandler.DoubleCoinsId);
		Bridge.addProduct (AppEventHandler.NoAdsId);
		Bridge.addProduct (AppEventHandler.StackOfCoinsId);
		Bridge.addProduct (AppEventHandler.PileOfCoinsId);
		Bridge.addProduct (AppEventHandler.VaultOfCoinsId);
		Bridge.addProduct (AppEventHandler.SafeOfCoinsId);
		Bridge.addProduct (AppEventHandler.BunchOfNutsId);
		Bridge.addProduct (AppEventHandler.HeapOfNutsId);
		Bridge.addProduct (AppEventHandler.CrateOfNutsId);
		Bridge.addProduct (AppEventHandler.SafeOfNutsId);
		
		Bridge.addProduct (AppEventHandler.Player03Id);
		Bridge.addProduct (AppEventHandler.Player04Id);
		Bridge.addProduct (AppEventHandler.Player05Id);
		Bridge.addProduct (AppEventHandler.Player06Id);
		Bridge.addProduct (AppEventHandler.Player07Id);
		Bridge.addProduct (AppEventHandler.Player08Id);
		Bridge.addProduct (AppEventHandler.Player09Id);
		Bridge.addProduct (AppEventHandler.Player10Id);
		Bridge.addProduct (AppEventHandler.Player11Id);
		Bridge.addProduct (AppEventHandler.Player12Id);
		Bridge.addProduct (AppEventHandler.Player13Id);
		Bridge.addProduct (AppEventHandler.Player14Id);
		Bridge.addProduct (AppEventHandler.Player15Id);
		Bridge.addProduct (AppEventHandler.Player16Id);
		
		Bridge.addProduct (AppEventHandler.Skin05Id);
		Bridge.addProduct (AppEventHandler.Skin06Id);
		Bridge.addProduct (AppEventHandler.Skin07Id);
		Bridge.addProduct (AppEventHandler.Skin08Id);
		Bridge.addProduct (AppEventHandler.Skin09Id);
		Bridge.addProduct (AppEventHandler.Skin10Id);
		Bridge.addProduct (AppEventHandler.Skin11Id);
		Bridge.addProduct (AppEventHandler.Skin12Id);
		Bridge.addProduct (AppEventHandler.Skin13Id);
		Bridge.addProduct (AppEventHandler.Skin14Id);
		Bridge.addProduct (AppEventHandler.Skin15Id);
		Bridge.addProduct (AppEventHandler.Skin16Id);

		Bridge.addProduct (AppEventHandler.PackIniId);
		Bridge.addProduct (AppEventHandler.PackSkinsId);
		Bridge.addProduct (AppEventHandler.PackCarsId);

		Bridge.addEventListener("ON_PRODUCT_PURCHASED");
		Bridge.addEventListener("ON_PRODUCT_CONSUMED");

		Bridge.OnProductConsumed += OnProductConsumed;

		Bridge.addEventListener("ON_BILLING_SETUP_FINISHED");
		Bridge.OnBillingConnected += OnBillingConnected;

		Bridge.OnTransactionComplete += OnTransactionComplete;

		Bridge.SubscribeInAppPurchases ();

		Bridge.loadStore();
		
		listnersAddedBilling = true;

	}

	void OnApplicationQuit (){
		GameData.SaveToDisk ();

		ParsePush.UnsubscribeAsync("Test");
	}
	
	private void OnApplicationPause (bool paused)
	{
		if (paused) {

			GameData.SaveMissionsAttributes();
			GameData.SaveToDisk ();
			if (isiOSorAndroid) {
				
				if (NotificationsText!=null){
					//Program notifications
					for (int i=0;i<NotificationsTime.Length;i++){
						Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i],  true, 1); 
					}
					
					if (!ShopCharacter.instance.IsFreeBoxAvailable ()) {
						
						int secondsToAvailableBox = (int)new TimeSpan (ShopCharacter.instance.GetNextFreeBoxTime ().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
						int secondsToResetBoxes = (int)new TimeSpan (ShopCharacter.instance.GetNextFreeBoxResetTime ().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
						
						if (ShopCharacter.instance.MaxFreeBoxes ()) {
							Bridge.ScheduleNotification (secondsToResetBoxes, FreeGiftText, true, 1);
						} else {
							Bridge.ScheduleNotification (secondsToAvailableBox < secondsToResetBoxes ? secondsToAvailableBox : secondsToResetBoxes, FreeGiftText, true, 1);
						}
					}
				}
			}
			
			if (GameAttribute.gameAttribute != null && GUIController.instance != null) {
				if (!GameAttribute.gameAttribute.pause || GUIController.instance.IsResuming ()) {
					GUICallbacks.instance.OnClickGPSuspend ();
				}
			}
		} else {
			
			GUIController.instance.FreeBox ();
			
			if (isiOSorAndroid) {
				Bridge.CancelAllLocalNotifications();
				Bridge.ApplicationIconBadgeNumber(0);
			}
			
			if (GUIController.instance.socialNetworkReward) {
				SoundManager.instance.PlayingSound ("BuyClic", false, Vector3.zero);
				ShopCharacter.instance.AddCoins (ShopCharacter.instance.coinsSocialRw);
				GUIController.instance.socialNetworkReward = false;
			}
			
			if (!GameData.LoadSound ()) {
				AudioListenerPause (true);
			}
			
			if (GameAttribute.gameAttribute != null && GameAttribute.gameAttribute.suspended) {
				GUICallbacks.instance.OnClickGPResumeSuspend ();
			}
		}
	}
	
	private IEnumerator DelayedShowPromotion ()
	{	
		yield return new WaitForSeconds (1);
		
		ShowPromotion ();
	}
	
	void Update (){
		
		if (isiOSorAndroid) {
			if (PatternSystem.instance.GetLoadingComplete () && !GameData.LoadTutorial () && 
				GameAttribute.gameAttribute != null && !GameAttribute.gameAttribute.isPlaying && GUIController.instance.IsPanelIni()) {
				totalTime += Time.deltaTime;
				
				if (totalTime >= TimeBetweenAds && GUIController.instance.IsPanelIni () && !GameController.instace.noAds) {
					
					showAdMobVideoAd ();
					totalTime = 0;
				}
			}
		}
		
		if (Input.GetKeyUp (KeyCode.Escape)) {
			
			if (!GUIController.instance.IsPanelPause () && !GUIController.instance.IsPanelConsumibles ()) {
				GUICallbacks.instance.OnClickGPPause ();
			}
			
			Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_48"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_49"),
			                               Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_50"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_51"));
			dialog.OnComplete += OnQuitDialogComplete;
		}
	}
	
	void OnQuitDialogComplete (bool result)
	{
		if (result) {
			//Program notifications
			if (isiOSorAndroid) {
				
				//Program notifications
				for (int i=0;i<NotificationsTime.Length;i++){
					Bridge.ScheduleNotification(NotificationsTime[i], NotificationsText[i],  true, 1); 
				}
				
				if (!ShopCharacter.instance.IsFreeBoxAvailable ()) {
					
					int secondsToAvailableBox = (int)new TimeSpan (ShopCharacter.instance.GetNextFreeBoxTime ().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
					int secondsToResetBoxes = (int)new TimeSpan (ShopCharacter.instance.GetNextFreeBoxResetTime ().Ticks - DateTime.UtcNow.Ticks).TotalSeconds;
					
					if (ShopCharacter.instance.MaxFreeBoxes ()) {
						Bridge.ScheduleNotification (secondsToResetBoxes, FreeGiftText, true, 1);
					} else {
						Bridge.ScheduleNotification (secondsToAvailableBox < secondsToResetBoxes ? secondsToAvailableBox : secondsToResetBoxes, FreeGiftText, true, 1);
					}
				}
				
			}
			Application.Quit ();
		}
	}
	
	void OnApplicationDidBecomeActive () {
	}

	public void OnGameCenterAuth (bool resultIsSucceeded)
	{
		if (resultIsSucceeded) {
			Debug.Log("Result is succeed en el OnGameCenterAuth");

			GameData.SavePlayerConnected (true);
			
			//checking leaderboard
			if (GameData.LoadShowingLeaderboard()) {
				GameData.SaveShowingLeaderboard (false);
				Bridge.showLeaderboard (LeaderboardId);
			}
			
			//loading scores
			Bridge.loadCurrentPlayerScore(LeaderboardId);
			
			for (int i = 0; i < AchievementPoints.Length; i++) {
				if (GameData.LoadHighScore () >= AchievementPoints [i]) {
					Bridge.UnlockAchievement (Achievements [i]);
				}
			}
		}
	}
	
	public void OnScoreLoaded(bool resultIsSucceeded, int loadedScore)
	{
		if (resultIsSucceeded) {
			//checking LeaderBoard Score
			if (loadedScore > GameData.LoadHighScore()) {
				GameData.SaveHighScore (loadedScore);
				GUIController.instance.SetHighScore(GameData.LoadHighScore());
			}
			
			if (GameData.LoadHighScore() > 0 && GameData.LoadHighScore() > loadedScore) {
				Bridge.reportScore(GameData.LoadHighScore(), LeaderboardId);
			}
		}
	}
	
	private void OnPlayerDisconnected () {
		GameData.SavePlayerConnected (false);
	}

	#region In App Purchases
	static bool listnersAddedBilling = false;

	void OnTransactionComplete (string state, string productIdentifier, string error, bool isSuccess)
	{
		if (isSuccess) {
			OnProcessingPurchasedProduct (productIdentifier);
		} else {
			
			if (error == "ON_BILLING_SETUP_FINISHED" || error == "BILLINGHELPERR_USER_CANCELLED"){
				if (GameData.LoadBuyingNutsFromSaveMe()) {
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}	
			}
			if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_37"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_38"));
				
				dialog.OnComplete += OnCompleteMessage;
				
			} else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_40"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_41"));

				dialog.OnComplete += OnCompleteMessage;
				
			} else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" || error == "BILLING_RESPONSE_RESULT_ERROR" || error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_35"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_36"));
				
				dialog.OnComplete += OnCompleteMessage;
				
			}
			ShopCharacter.instance.buying = false;
		}
	}
	
	void OnProcessingPurchasedProduct (string packId)
	{
		switch (packId) {
			case AppEventHandler.DoubleCoinsId:
				ShopCharacter.instance.BuyCoinsx2();
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.NoAdsId:
				ShopCharacter.instance.BuyNoAds ();
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.PackIniId:
				Bridge.Consume (packId);
				break;
			case AppEventHandler.PackSkinsId:
			case AppEventHandler.PackCarsId:
				ShopCharacter.instance.BuyPack (packId);
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.Player03Id:
			case AppEventHandler.Player04Id:
			case AppEventHandler.Player05Id:
			case AppEventHandler.Player06Id:
			case AppEventHandler.Player07Id:
			case AppEventHandler.Player08Id:
			case AppEventHandler.Player09Id:
			case AppEventHandler.Player10Id:
			case AppEventHandler.Player11Id:
			case AppEventHandler.Player12Id:
			case AppEventHandler.Player13Id:
			case AppEventHandler.Player14Id:
			case AppEventHandler.Player15Id:
			case AppEventHandler.Player16Id:
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(packId), true);
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.Skin05Id :
			case AppEventHandler.Skin06Id :
			case AppEventHandler.Skin07Id :
			case AppEventHandler.Skin08Id :
			case AppEventHandler.Skin09Id :
			case AppEventHandler.Skin10Id :
			case AppEventHandler.Skin11Id :
			case AppEventHandler.Skin12Id :
			case AppEventHandler.Skin13Id :
			case AppEventHandler.Skin14Id :
			case AppEventHandler.Skin15Id :
			case AppEventHandler.Skin16Id :
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(packId), true);
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.StackOfCoinsId:
			case AppEventHandler.PileOfCoinsId:
			case AppEventHandler.VaultOfCoinsId:
			case AppEventHandler.SafeOfCoinsId:
			case AppEventHandler.BunchOfNutsId:
			case AppEventHandler.HeapOfNutsId:
			case AppEventHandler.CrateOfNutsId:
			case AppEventHandler.SafeOfNutsId:
				Bridge.Consume (packId);
				break;
		}
	}
	
	public void OnProductConsumed(bool isSuccess, string productIdentifier, string error){
		
		if (isSuccess) {
			OnProcessingConsumeProduct(productIdentifier);
		}else {
			if (error == "ON_BILLING_SETUP_FINISHED" || error == "BILLINGHELPERR_USER_CANCELLED"){
				if (GameData.LoadBuyingNutsFromSaveMe()) {
					GameData.SaveBuyingNutsFromSaveMe(false);
					GameController.instace.ResetSaveMe();
				}	
			}
			if (error == "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_37"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_38"));
				
				dialog.OnComplete += OnCompleteMessage;
				
			} else if (error == "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_40"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_41"));

				dialog.OnComplete += OnCompleteMessage;
				
			} else if (error == "BILLING_RESPONSE_RESULT_ITEM_UNAVAILABLE" || error == "BILLING_RESPONSE_RESULT_DEVELOPER_ERROR" || error == "BILLING_RESPONSE_RESULT_ERROR" || error == "BILLING_RESPONSE_RESULT_ITEM_NOT_OWNED"){
				
				Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_35"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_36"));
				
				dialog.OnComplete += OnCompleteMessage;
				
			}
			ShopCharacter.instance.buying = false;
		}
	}
	
	static void OnProcessingConsumeProduct (string packId)
	{
		switch (packId) {
			case AppEventHandler.StackOfCoinsId:
			case AppEventHandler.PileOfCoinsId:
			case AppEventHandler.VaultOfCoinsId:
			case AppEventHandler.SafeOfCoinsId:
				ShopCharacter.instance.BuyPackCoins (packId);
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.BunchOfNutsId:
			case AppEventHandler.HeapOfNutsId:
			case AppEventHandler.CrateOfNutsId:
			case AppEventHandler.SafeOfNutsId:
				ShopCharacter.instance.BuyPackBills (packId);
				ShopCharacter.instance.buying = false;
				break;
			case AppEventHandler.PackIniId:
				ShopCharacter.instance.BuyPack (packId);
				ShopCharacter.instance.buying = false;
				break;
		}
	}

	void OnBillingConnected (bool isSuccess)
	{
		Bridge.OnBillingConnected -= OnBillingConnected;

		if (isSuccess) {
			
		    Bridge.addEventListener("ON_RETRIEVE_PRODUC_FINISHED");
		    Bridge.OnRetrieveProductFinished += OnRetriveProductsFinised;
		    Bridge.RetrieveProducDetails();
		}
	}

	void OnRetriveProductsFinised (bool isSuccess)
	{
		Bridge.OnRetrieveProductFinished -= OnRetriveProductsFinised;

		if (isSuccess) {
			
			UpdateStoreData ();
			
		} else {
			Dialog dialog = Dialog.Create (Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_42"), Missions.instance.GetLanguageSource ().GetTermTranslation ("TEXTOS/TEXTO_43"));
		}
	}
	
	static void UpdateStoreData ()
	{	
		if (Bridge.IsProductPurchased (StackOfCoinsId))
			Bridge.Consume (StackOfCoinsId);
		
		if (Bridge.IsProductPurchased (PileOfCoinsId))
			Bridge.Consume (PileOfCoinsId);

		if (Bridge.IsProductPurchased (VaultOfCoinsId))
			Bridge.Consume (VaultOfCoinsId);

		if (Bridge.IsProductPurchased (SafeOfCoinsId))
			Bridge.Consume (SafeOfCoinsId);

		if (Bridge.IsProductPurchased (BunchOfNutsId))
			Bridge.Consume (BunchOfNutsId);
		
		if (Bridge.IsProductPurchased (HeapOfNutsId))
			Bridge.Consume (HeapOfNutsId);

		if (Bridge.IsProductPurchased (CrateOfNutsId))
			Bridge.Consume (CrateOfNutsId);

		if (Bridge.IsProductPurchased (SafeOfNutsId))
			Bridge.Consume (SafeOfNutsId);
		
		if (Bridge.IsProductPurchased (PackIniId))
			Bridge.Consume (PackIniId);

		if (Bridge.IsProductPurchased (DoubleCoinsId)) {
			if (!GameData.LoadCoinsx2 ()) {
				ShopCharacter.instance.BuyCoinsx2 ();
			}
		} else if (GameData.LoadCoinsx2 ()) {
			ShopCharacter.instance.RefundCoinsx2 ();
		}
		if (Bridge.IsProductPurchased (NoAdsId)) {
			if (!GameData.LoadNoAds ()) {
				ShopCharacter.instance.BuyNoAds ();
			}
		} else if (GameData.LoadNoAds ()) {
			ShopCharacter.instance.RefundNoAds ();
		}
		
		if (Bridge.IsProductPurchased (PackSkinsId)) {
			if (!GameData.LoadUnlockAllSkins ()) {
				ShopCharacter.instance.BuyPack (PackSkinsId);
			}
		} else if (GameData.LoadUnlockAllSkins ()) {
			ShopCharacter.instance.RefundPack (PackSkinsId);
		}
		
		if (Bridge.IsProductPurchased (PackCarsId)) {
			if (!GameData.LoadUnlockAllCars ()) {
				ShopCharacter.instance.BuyPack (PackCarsId);
			}
		} else if (GameData.LoadUnlockAllCars ()) {
			ShopCharacter.instance.RefundPack (PackCarsId);
		}
		
		if (Bridge.IsProductPurchased (Player03Id) && !GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player03Id))) {
			ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player03Id), false);
		}
		
		if (Bridge.IsProductPurchased (Player04Id) && !GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player04Id))) {
			ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player04Id), false);
		}
		
		if (Bridge.IsProductPurchased (Player05Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player05Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player05Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player05Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player05Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player05Id));
		}
		
		if (Bridge.IsProductPurchased (Player06Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player06Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player06Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player06Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player06Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player06Id));
		}
		
		if (Bridge.IsProductPurchased (Player07Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player07Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player07Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player07Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player07Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player07Id));
		}
		
		if (Bridge.IsProductPurchased (Player08Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player08Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player08Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player08Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player08Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player08Id));
		}
		
		if (Bridge.IsProductPurchased (Player09Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player09Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player09Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player09Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player09Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player09Id));
		}
		
		if (Bridge.IsProductPurchased (Player10Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player10Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player10Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player10Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player10Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player10Id));
		}
		
		if (Bridge.IsProductPurchased (Player11Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player11Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player11Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player11Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player11Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player11Id));
		}
		
		if (Bridge.IsProductPurchased (Player12Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player12Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player12Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player12Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player12Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player12Id));
		}
		
		if (Bridge.IsProductPurchased (Player13Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player13Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player13Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player13Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player13Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player13Id));
		}
		
		if (Bridge.IsProductPurchased (Player14Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player14Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player14Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player14Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player14Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player14Id));
		}
		
		if (Bridge.IsProductPurchased (Player15Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player15Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player15Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player15Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player15Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player15Id));
		}
		
		if (Bridge.IsProductPurchased (Player16Id)) {
			if (!GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player16Id))) {
				ShopCharacter.instance.UnlockCar (AppEventHandler.GetPlayerIndex(Player16Id), false);
			}
		} else if (GameData.LoadUnlockCar (AppEventHandler.GetPlayerIndex(Player16Id)) && !GameData.LoadUnlockCarBox(AppEventHandler.GetPlayerIndex(Player16Id))) {
			ShopCharacter.instance.RefundCar (AppEventHandler.GetPlayerIndex(Player16Id));
		}

		if (Bridge.IsProductPurchased (Skin05Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin05Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin05Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin05Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin05Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin05Id));
		}
		
		if (Bridge.IsProductPurchased (Skin06Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin06Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin06Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin06Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin06Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin06Id));
		}
		
		if (Bridge.IsProductPurchased (Skin07Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin07Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin07Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin07Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin07Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin07Id));
		}

		if (Bridge.IsProductPurchased (Skin08Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin08Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin08Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin08Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin08Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin08Id));
		}

		if (Bridge.IsProductPurchased (Skin09Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin09Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin09Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin09Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin09Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin09Id));
		}

		if (Bridge.IsProductPurchased (Skin10Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin10Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin10Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin10Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin10Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin10Id));
		}

		if (Bridge.IsProductPurchased (Skin11Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin11Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin11Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin11Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin11Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin11Id));
		}

		if (Bridge.IsProductPurchased (Skin12Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin12Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin12Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin12Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin12Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin12Id));
		}

		if (Bridge.IsProductPurchased (Skin13Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin13Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin13Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin13Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin13Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin13Id));
		}

		if (Bridge.IsProductPurchased (Skin14Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin14Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin14Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin14Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin14Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin14Id));
		}

		if (Bridge.IsProductPurchased (Skin15Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin15Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin15Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin15Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin15Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin15Id));
		}

		if (Bridge.IsProductPurchased (Skin16Id)) {
			if (!GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin16Id))) {
				ShopCharacter.instance.UnlockSkin (AppEventHandler.GetSkinIndex(Skin16Id), false);
			}
		} else if (GameData.LoadUnlockSkin (AppEventHandler.GetSkinIndex(Skin16Id)) && !GameData.LoadUnlockSkinBox(AppEventHandler.GetSkinIndex(Skin16Id))) {
			ShopCharacter.instance.RefundSkin (AppEventHandler.GetSkinIndex(Skin16Id));
		}
	}

	static bool canShowAd = true;
	void OnCompleteMessage (bool result){

		if (GameData.LoadBuyingNutsFromSaveMe()) {
			GameData.SaveBuyingNutsFromSaveMe(false);
			GameController.instace.ResetSaveMe();
		}	
		
	}
	#endregion

	IEnumerator EnableMailBtt(){
		
		yield return 0;
		
		GUIController.instance.EnableMailBtt ();
	}
}
