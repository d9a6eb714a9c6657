using AlleTro;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the menus and the shop, from the start to the store.
/// </summary>
public class MenuJobTests
{
	[Fact]
	public void StartBringsBackSavedProgressAndSetsUpTheDevice()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () =>
		{
			GameData.SaveCoin(700);
			GameData.SaveBill(8);
			GameData.SaveUnlockCar(true, 1);
			GameData.SaveSelectPlayer(1);
			GameData.SaveUnlockSkin(true, 2);
			GameData.SaveSelectSkin(2);
			GameData.SaveNitroLevel(3, 1);
			GameData.SaveImpulses(2);
		});

		// Every value saved in the set-up lambda has to reappear in the shop and the labels once
		// loading is complete.
		Assert.True(PatternSystem.instance.GetLoadingComplete());
		Assert.Equal("700", scene.gui.totalCoins.text);
		Assert.Equal("8", scene.gui.totalBills.text);
		Assert.Equal(1, scene.shop.GetSelectedCar());
		Assert.True(scene.shop.GetPlayer().activeSelf);
		Assert.Equal(2, scene.shop.GetSelectedSkin());
		Assert.Same(scene.shop.skins[2].skin, scene.shop.skinsMaterial.textures["_MainTex"]);
		Assert.Equal(3, scene.shop.players[1].nitroLevel);
		Assert.Equal(2, scene.shop.GetImpulsesOwned());
		Assert.Equal("Bike 2", scene.shop.players[1].name);
		Assert.True(AppLovin.initialized);
		Assert.True(AppEventHandler.isRewardedAdmobAvailable());
		// loading complete: the interstitial is requested and, with the tutorial pending, the player signed in
		Assert.True(AppEventHandler.isStaticAdmobAvailable());
		Assert.True(Bridge.IsPlayerConnected);
		Assert.True(GameData.LoadPlayerConnected());
	}

	[Fact]
	public void ChangeLanguageCyclesTheLanguages()
	{
		GameScene scene = Play.Start();

		// The first click moves from English to Spanish and retranslates terms at once, and the
		// second click wraps back to English.
		scene.Click("OnClickMMChangeLanguage");
		Assert.Equal("Spanish", scene.gui.language.text);
		Assert.Equal("Salir", Play.Term("TEXTOS/TEXTO_48"));

		scene.Click("OnClickMMChangeLanguage");
		Assert.Equal("English", scene.gui.language.text);
	}

	[Fact]
	public void MenuNavigationOpensPanelsAndTabs()
	{
		GameScene scene = Play.Start();

		scene.Click("OnClickOpenPlayer");
		// OpenPanels lists the open panels joined by commas, so opening a panel also shows which
		// tab it opens on, such as Car for Player and Coins for Shop.
		Assert.Equal("Player,Car", scene.OpenPanels());
		scene.Click("OnClickOpenPlayerSkin");
		Assert.Equal("Player,Skin", scene.OpenPanels());
		scene.Click("OnClickOpenPlayerUpgrades");
		Assert.Equal("Player,Upgrades", scene.OpenPanels());
		scene.Click("OnClickOpenMission");
		scene.Click("OnClickOpenMissionDaily");
		Assert.Equal("Mission,MissionDaily", scene.OpenPanels());
		scene.Click("OnClickOpenMissionCollect");
		scene.Click("OnClickOpenMissionGP");
		Assert.Equal("Mission,MissionGP", scene.OpenPanels());
		scene.Click("OnClickOpenShop");
		Assert.Equal("Shop,Coins", scene.OpenPanels());
		scene.Click("OnClickOpenShopBills");
		scene.Click("OnClickOpenShopConsum");
		Assert.Equal("Shop,BuyConsum", scene.OpenPanels());
		scene.Click("OnClickOpenShopIni");
		Assert.Equal("Shop,BuyBox", scene.OpenPanels());
		scene.Click("OnClickOpenShopCoins");
		scene.Click("OnClickOpenShopBox");
		// The info panel opens on top of BuyBox, and only closing it brings the list back down to
		// two.
		scene.Click("OnClickMMOpenBoxInfo");
		Assert.Equal("Shop,BuyBox,BuyBoxInfo", scene.OpenPanels());
		scene.Click("OnClickMMCloseBoxInfo");
		scene.Click("OnClickOpenOptions");
		Assert.Equal("Options", scene.OpenPanels());
		scene.Click("OnClickGPOpenConsumibles");
		Assert.True(scene.gui.IsPanelConsumibles());
		scene.Click("OnClickGPCloseConsumibles");
		scene.Click("OnClickOpenIni");
		Assert.Equal("Ini", scene.OpenPanels());
		// News is opened directly on the gui, since no click opens it here, and closing it must
		// leave only Ini open.
		scene.gui.OpenPanelNews();
		scene.Click("OnClickMMCloseNews");
		Assert.Equal("Ini", scene.OpenPanels());
	}

	[Fact]
	public void BuyBikePaysAndSelectsItOrSelectsAnUnlockedOne()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveCoin(600));
		scene.Click("OnClickOpenPlayer");

		// The 600 coins fall to 100, so bike 1 costs 500 and is selected at once after being
		// bought.
		scene.Click("OnClickMMBuyCar", 1);
		Assert.True(GameData.LoadUnlockCar(1));
		Assert.Equal(1, GameData.LoadSelectPlayer());
		Assert.Equal(100, GameData.LoadCoin());
		Assert.Equal("Bike 2 DONE!", scene.gui.carPrices[1].text);

		// Bike 0 is already unlocked, so clicking it only selects it and the coins stay at 100.
		scene.Click("OnClickMMBuyCar", 0);
		Assert.Equal(0, scene.shop.GetSelectedCar());
		Assert.Equal(100, GameData.LoadCoin());
	}

	[Fact]
	public void BuySkinPaysInBills()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveBill(12));

		// The bills go from 12 to 2, so skin 2 costs 10 bills, and buying it also selects it.
		scene.Click("OnClickMMBuySkin", 2);

		Assert.True(scene.shop.IsSkinUnlocked(2));
		Assert.Equal(2, GameData.LoadSelectSkin());
		Assert.Equal(2, GameData.LoadBill());
	}

	[Fact]
	public void RealMoneyBikeGoesToTheStore()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () => Bridge.OpenStore(true));

		// With the store opened beforehand, bike 3 is unlocked and selected without any coins
		// being paid, and buying is false again once the purchase is answered.
		scene.Click("OnClickMMBuyCar", 3);

		Assert.True(scene.shop.IsPlayerUnlocked(3));
		Assert.Equal(3, scene.shop.GetSelectedCar());
		Assert.False(scene.shop.buying);
	}

	[Fact]
	public void BuyMissionMarksItDone()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveCoin(500));
		scene.Click("OnClickOpenMission");

		// All 500 coins are spent, and the mission's buy button is hidden so it cannot be paid
		// twice.
		scene.Click("OnClickMMBuyMission", 1);

		Assert.True(GameData.LoadMissionDone(1));
		Assert.Equal(0, GameData.LoadCoin());
		Assert.EndsWith("DONE!", scene.gui.missions[1].text);
		Assert.False(scene.gui.buyMissionButtons[1].gameObject.activeSelf);
	}

	[Fact]
	public void UpgradesRaiseTheSelectedBikesLevels()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveCoin(750));
		scene.Click("OnClickOpenPlayer");
		scene.Click("OnClickOpenPlayerUpgrades");

		// The three upgrades together use up all 750 coins and each raises bike 0, the one
		// selected, to level 1.
		scene.Click("OnClickMMUpgradeNitro");
		scene.Click("OnClickMMUpgradeMagnet");
		scene.Click("OnClickMMUpgradeMultScore");

		Assert.Equal(1, GameData.LoadNitroLevel(0));
		Assert.Equal(1, GameData.LoadMagnetLevel(0));
		Assert.Equal(1, GameData.LoadMultScoreLevel(0));
		Assert.Equal(0, GameData.LoadCoin());
		// The bar shows one mark out of five places for level 1, and the score multiplier's next
		// level is priced at 500 coins.
		Assert.Equal("|....", scene.gui.nitroBar.text);
		Assert.Equal("500 coins", scene.gui.multScoreCost.text);
		Assert.True(scene.gui.multSpark.activeSelf);
	}

	[Fact]
	public void BuyBoxOpensItsReward()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveCoin(1000));
		// The next two draws of Random.Range return these queued values instead of random ones,
		// which fixes what the box gives; the int draw gets 0 after truncation.
		UnityEngine.Random.next.Enqueue(60.0f);
		UnityEngine.Random.next.Enqueue(0);

		scene.Click("OnClickMMBuyBox");

		Assert.True(scene.gui.panelReward.activeSelf);
		Assert.Equal("200 Coin", scene.gui.reward.text);
		// The coins go 1000 minus the box price plus a 200 reward to end at 200, so the box costs
		// 1000, and buying it completes mission 0.
		Assert.Equal(200, GameData.LoadCoin());
		Assert.Equal(1, GameData.LoadTotalMagicBoxes());
		Assert.True(GameData.LoadMissionDone(0));
	}

	[Fact]
	public void BuyConsumablesAddsThem()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => { GameData.SaveCoin(500); GameData.SaveBill(3); });

		// Between them the three buys use up exactly 500 coins and 3 bills.
		scene.Click("OnClickMMBuyImpulse");
		scene.Click("OnClickMMBuyShield");
		scene.Click("OnClickMMBuyFullMultiply");

		Assert.Equal(1, GameData.LoadImpulses());
		Assert.Equal(1, GameData.LoadShields());
		Assert.Equal("1", scene.gui.fullMultiplyAmount.text);
		Assert.Equal(0, GameData.LoadCoin());
		Assert.Equal(0, GameData.LoadBill());
		Assert.True(scene.gui.impulseSpark.activeSelf);
	}

	[Fact]
	public void FreeCoinsAreGivenOffMobileAndWatchedOnMobile()
	{
		GameScene scene = Play.Start();
		// Off mobile the coins are paid at once without any ad.
		scene.Click("OnClickMMFreeCoins");
		Assert.Equal(100, GameData.LoadCoin());

		scene = Play.Played(RuntimePlatform.Android);
		scene.Click("OnClickMMFreeCoins");
		Assert.True(GoogleMobileAds.Api.AdScreen.IsOpen);
		// The stub's Show has already cleared loaded on the video and no frame has run to load
		// another, so this second click finds no video.
		string shown = Play.Output(() => scene.Click("OnClickMMFreeCoins"));
		Assert.Contains("Device: message No video", shown);
		// A close that counts as watched fires OnAdRewarded before OnAdClosed, and that is what
		// pays the 100 coins; free coins do not add to the free box count.
		GoogleMobileAds.Api.AdScreen.Close();
		Assert.Equal(100, GameData.LoadCoin());
		Assert.Equal(0, GameData.LoadFreeBoxCount());
	}

	[Fact]
	public void FreeBoxIsOpenedAtOnceOffMobileAndAfterTheVideoOnMobile()
	{
		GameScene scene = Play.Start();
		scene.Click("OnClickMMFreeBox");
		Assert.True(scene.gui.panelReward.activeSelf);
		Assert.Equal(1, GameData.LoadFreeBoxCount());
		Assert.False(scene.gui.freeBoxBtt.activeSelf);

		scene = Play.Played(RuntimePlatform.Android);
		scene.Click("OnClickMMFreeBox");
		// A video skipped before its end only closes, so no reward panel opens and the count stays
		// at 0.
		GoogleMobileAds.Api.AdScreen.Close(false);
		// This frame lets the next video load before the second try.
		scene.Frame();
		Assert.False(scene.gui.panelReward.activeSelf);
		Assert.Equal(0, GameData.LoadFreeBoxCount());
		scene.Click("OnClickMMFreeBox");
		Assert.False(scene.gui.panelReward.activeSelf);
		GoogleMobileAds.Api.AdScreen.Close();
		Assert.True(scene.gui.panelReward.activeSelf);
		Assert.Equal(1, GameData.LoadFreeBoxCount());
	}

	[Fact]
	public void StorePurchasesAreGrantedOrAnsweredWithTheStoresDialog()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () => Bridge.OpenStore(true));
		scene.Click("OnClickMMNoAds");
		scene.Click("OnClickGPCoinsx2");
		// With the store opened, every purchase is granted: no ads, double coins, the packs' 5000
		// coins, 300 bills and 3 shields, and every skin.
		scene.Click("OnClickPackCoins", 1);
		scene.Click("OnClickPackBills", 3);
		scene.Click("OnClickPack", 3);
		scene.Click("OnClickPack", 1);
		// Runs one frame so that answers the stubs deliver at the end of a frame have arrived
		// before the checks.
		scene.Frame();

		Assert.True(GameController.instace.noAds && GameData.LoadNoAds());
		Assert.True(GameController.instace.coinsx2);
		Assert.Equal(5000, GameData.LoadCoin());
		Assert.Equal(300, GameData.LoadBill());
		Assert.Equal(3, scene.shop.GetShieldsOwned());
		Assert.True(scene.shop.AllSkinsUnlocked());
		Assert.False(scene.gui.bannersBtt[1].activeSelf);
		Assert.False(scene.shop.buying);

		scene = Play.Start(RuntimePlatform.Android);
		// Without the store opened, the store's dialog titled TEXTO_37 answers the click, nothing
		// is paid and buying is false again.
		scene.Click("OnClickPackCoins", 0);
		Assert.Equal(Play.Term("TEXTOS/TEXTO_37"), Play.DialogTitle());
		Assert.False(scene.shop.buying);
		Assert.Equal(0, GameData.LoadCoin());
	}

	[Fact]
	public void RestoreGivesBackOwnedPurchases()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () => Bridge.OpenStore(true));
		// Marks double coins as already bought, so the restore has something to give back.
		Bridge.MarkPurchased(AppEventHandler.DoubleCoinsId);

		scene.Click("OnClickOMRestore");
		// The wait panel shows at once while the restored purchase is already granted, and it is
		// gone after 2.1 seconds.
		Assert.True(scene.gui.panelWait.activeSelf);

		Assert.True(GameController.instace.coinsx2);
		Assert.True(GameData.LoadCoinsx2());
		scene.Wait(2.1f);
		Assert.False(scene.gui.panelWait.activeSelf);
	}

	[Fact]
	public void SoundSwitchesOffAndOn()
	{
		GameScene scene = Play.Start();

		scene.Click("OnClickSound");
		Assert.False(GameData.LoadSound());
		// Switching sound off pauses the listener, and switching it back on unpauses it at full
		// volume.
		Assert.True(AudioListener.pause);
		Assert.Equal("OFF", scene.gui.sound.text);

		scene.Click("OnClickSound");
		Assert.True(GameData.LoadSound());
		Assert.False(AudioListener.pause);
		Assert.Equal(1.0f, AudioListener.volume);
	}

	[Fact]
	public void LeaderboardAsksToSignInThenShowsTheBoard()
	{
		// Three saved connection attempts keep the player signed out at the start.
		GameScene scene = Play.Played(RuntimePlatform.LinuxPlayer, () => GameData.SavePlayerConnectionAttemps(3));
		Assert.False(Bridge.IsPlayerConnected);

		scene.Click("OnClickOMLeaderboard");
		// A signed-out click asks with the TEXTO_44 dialog; answering yes and running a frame
		// signs in and shows the board.
		Assert.Equal(Play.Term("TEXTOS/TEXTO_44"), Play.DialogTitle());
		string shown = Play.Output(() => { Dialog.Answer(true); scene.Frame(); });
		Assert.Contains("Leaderboard " + AppEventHandler.LeaderboardId + ": local player", shown);
		Assert.True(GameData.LoadPlayerConnected());

		// Once signed in, the board opens without any dialog.
		shown = Play.Output(() => scene.Click("OnClickOMLeaderboard"));
		Assert.Contains("Leaderboard " + AppEventHandler.LeaderboardId, shown);
		Assert.Empty(Dialog.open);
	}

	[Fact]
	public void SignInLoadsTheScoreAndUnlocksAchievements()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () =>
		{
			// The board holds 12000, which beats the saved 3000, so after sign-in the local high
			// score becomes 12000 and one achievement unlocks.
			Bridge.reportScore(12000, AppEventHandler.LeaderboardId);
			GameData.SaveHighScore(3000);
		});

		Assert.Equal(12000, GameData.LoadHighScore());
		Assert.Equal("12000", scene.gui.highScore.text);
		Assert.Equal(new[] { "achievement_slow_dirtbike" }, Bridge.achievements);

		scene = Play.Start(RuntimePlatform.LinuxPlayer, () =>
		{
			Bridge.reportScore(12000, AppEventHandler.LeaderboardId);
			// This time the saved 20000 is higher and reaches the board, and two achievements
			// unlock.
			GameData.SaveHighScore(20000);
		});
		Assert.Contains("Leaderboard " + AppEventHandler.LeaderboardId + ": local player 20000", Play.Output(() => Bridge.showLeaderboard(AppEventHandler.LeaderboardId)));
		Assert.Equal(2, Bridge.achievements.Count);
	}

	[Fact]
	public void RateMailAndCrossPromotionReachTheDevice()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, null, true, true);

		string shown = Play.Output(() =>
		{
			scene.Click("OnClickOMRateUs");
			scene.Click("OnClickMail");
			scene.Click("OnClickMMCrossPromotionUp");
			scene.Click("OnClickMMCrossPromotionDown");
		});

		Assert.Contains("Device: rating page opened", shown);
		Assert.Contains("Device: mail to support@studio.example: Support (ANDROID - V2.1.3)", shown);
		Assert.Contains("Analytics: Cross Promotion /  / First Icon", shown);
		Assert.Contains("Analytics: Cross Promotion /  / Second Icon", shown);

		Application.internetReachability = NetworkReachability.NotReachable;
		// Once the network is unreachable, UniRate prints nothing for the rating click.
		Assert.DoesNotContain("rating", Play.Output(() => scene.Click("OnClickOMRateUs")));
	}

	[Fact]
	public void SocialButtonsPayCoinsOnReturnWhenOnline()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, null, true, true);

		Assert.Contains("Device: open https://www.facebook.com/ExampleStudio", Play.Output(() => scene.Click("OnClickFacebookButton")));
		Assert.False(scene.gui.facebookBtt.activeSelf);
		// The coins are paid on the pause and resume that follow the page, 200 in total.
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		Assert.Equal(200, GameData.LoadCoin());

		Application.internetReachability = NetworkReachability.NotReachable;
		// Offline, these clicks pay nothing and leave the Twitter button showing.
		scene.Click("OnClickTwitterButton");
		scene.Click("OnClickGoogleButton");
		Engine.ApplicationPause(true);
		Engine.ApplicationPause(false);
		Assert.Equal(200, GameData.LoadCoin());
		Assert.True(scene.gui.twitterBtt.activeSelf);
	}
}
