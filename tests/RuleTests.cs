/*
 * Checks the shop, billing and timing rules the race jobs depend on, mostly by calling the shop
 * and event handlers directly and reading saved data back. Box openings are made repeatable by
 * queueing the values UnityEngine.Random will return, and free-box timing is steered by rewriting
 * the stored tick timestamps before the game is resumed. Store tests on Android use Bridge to open
 * the store, set prices and mark purchases before the scene loads, then answer the dialogs the
 * game raises with Dialog.Answer. Every test begins from a new scene, relying on the static state
 * of the one built last.
 */
using AlleTro;
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules and error paths the jobs rest on.
/// </summary>
public class RuleTests
{
	/// <summary>
	/// Queues the band roll first, then the integer draws in order, so UseBox reads them in that
	/// order; a draw that is never read stays in the queue.
	/// </summary>
	private static ShopCharacter.BoxItemInfo Open(ShopCharacter shop, float band, params int[] draws)
	{
		UnityEngine.Random.next.Enqueue(band);
		foreach (int draw in draws)
			UnityEngine.Random.next.Enqueue(draw);
		return shop.UseBox();
	}

	/// <summary>
	/// Compares the item and its amount.
	/// </summary>
	private static void Is(ShopCharacter.BoxItem item, int amount, ShopCharacter.BoxItemInfo box)
	{
		Assert.Equal(item, box.item);
		Assert.Equal(amount, box.amount);
	}

	[Fact]
	public void BoxBandsAndTheirFallThroughAtTheCap()
	{
		ShopCharacter shop = Play.Start().shop;

		// Each band picks one item kind: 10 a shield, 30 an impulse, 50 a full multiply, 60 coins,
		// 95 a bill, then rarer items above 98.
		Is(ShopCharacter.BoxItem.Shield, 3, Open(shop, 10.0f, 80));
		Is(ShopCharacter.BoxItem.Impulse, 2, Open(shop, 30.0f, 50));
		Is(ShopCharacter.BoxItem.FullMultiply, 4, Open(shop, 50.0f, 90));
		Is(ShopCharacter.BoxItem.Coin, 5000, Open(shop, 60.0f, 96));
		Is(ShopCharacter.BoxItem.Bill, 1, Open(shop, 95.0f, 44));
		// a car not sold for money: car 3 is, so the draw goes on to car 4
		Is(ShopCharacter.BoxItem.Car, 4, Open(shop, 98.0f, 0, 3, 4));
		Assert.True(shop.IsPlayerUnlocked(4) && GameData.LoadUnlockCarBox(4));
		// A skin won from a box is stored with its own box-unlock flag, as the car was.
		Is(ShopCharacter.BoxItem.Skin, 1, Open(shop, 99.0f, 0, 1));
		Assert.True(GameData.LoadUnlockSkinBox(1));
		Is(ShopCharacter.BoxItem.Superpack_Coins, 50000, Open(shop, 99.6f, 0));
		Is(ShopCharacter.BoxItem.Superpack_Bills, 100, Open(shop, 100.0f, 0));
		// Totals: 3 shields owned, 5000 + 50000 coins, and bills 1 + 100 = 101.
		Assert.Equal(3, shop.GetShieldsOwned());
		Assert.Equal(5000 + 50000, GameData.LoadCoin());
		Assert.Equal(101, GameData.LoadBill());

		// With 9 shields owned, band 10 falls through to the next item, an impulse; with impulses
		// and full multiplys also at 9 it falls through to 200 coins.
		shop.SetShieldsOwned(9);
		Is(ShopCharacter.BoxItem.Impulse, 1, Open(shop, 10.0f, 0));
		shop.SetImpulsesOwned(9);
		shop.SetFullMultiplysOwned(9);
		Is(ShopCharacter.BoxItem.Coin, 200, Open(shop, 10.0f, 0));
		// Once the car pack is bought, the car band gives a skin instead.
		shop.BuyPack(AppEventHandler.PackCarsId);
		Is(ShopCharacter.BoxItem.Skin, 2, Open(shop, 98.0f, 0, 2));
	}

	[Fact]
	public void SaveMeSpendsSavedBillsFirstAndOffersTheSmallestPackOnMobile()
	{
		// On mobile only saved bills pay: the 6 saved drop by the cost of 5 to 1, and the 2 race
		// bills stay untouched.
		GameScene scene = Play.Played(RuntimePlatform.Android, () => GameData.SaveBill(6));
		Play.Race(scene);
		GameAttribute.gameAttribute.bill = 2;
		scene.Crash();
		scene.Frame();
		scene.Click("OnClickGPSaveMe");
		Assert.Equal(1, GameData.LoadBill());
		Assert.Equal(2, GameAttribute.gameAttribute.bill);

		// short of bills, no store: a message, the countdown held until it is answered
		scene.Wait(2.1f);
		scene.Crash();
		scene.Frame();
		scene.Click("OnClickGPSaveMe");
		// Now 1 saved + 2 race = 3 against a cost of 5, so 2 more are needed; without a store
		// there is nothing to buy.
		Assert.Equal(Play.Term("TEXTOS/TEXTO_19"), Play.DialogTitle());
		Assert.StartsWith("You need 2 more bills.", Dialog.open[0].message);
		// Six seconds on, the save-me panel is still shown because the countdown waits for the
		// dialog.
		scene.Wait(6.0f);
		Assert.True(scene.gui.IsPanelSaveMe());
		Dialog.Answer(true);
		scene.Wait(5.5f);
		Assert.Equal("Score", scene.OpenPanels());

		// with the store: the smallest pack that covers the cost, bought, then the save goes on
		scene = Play.Played(RuntimePlatform.Android, () => { GameData.SaveBill(3); Bridge.OpenStore(true); Bridge.SetPrice(AppEventHandler.HeapOfNutsId, "1,99 EUR"); });
		// The cost is raised to 40: 3 saved leaves 37 short, so the smallest pack that covers it,
		// 50 bills, is offered.
		GameController.instace.saveMeCost = 40;
		Play.Race(scene);
		scene.Crash();
		scene.Frame();
		scene.Click("OnClickGPSaveMe");
		Assert.Equal("You need 37 more bills. Buy 50 bills for 1,99 EUR?", Dialog.open[0].message);
		Dialog.Answer(true);
		scene.Wait(0.3f);
		// After the purchase the save goes on: 3 + 50 − 40 = 13 bills, and the save-me purchase
		// flag is cleared.
		Assert.Equal(13, GameData.LoadBill());
		Assert.Equal(1.0f, GameAttribute.gameAttribute.life);
		Assert.False(GameData.LoadBuyingNutsFromSaveMe());

		// a video skipped saves nothing, and no pack covers the cost: no dialog; either way the countdown goes on
		foreach (string handler in new[] { "OnClickGPSaveMeVideo", "OnClickGPSaveMe" })
		{
			scene = Play.Played(RuntimePlatform.Android, () => Bridge.OpenStore(true));
			// A cost of 200 is set so that no pack covers it.
			GameController.instace.saveMeCost = 200;
			Play.Race(scene);
			scene.Crash();
			scene.Frame();
			scene.Click(handler);
			// The ad is closed as skipped, so the video grants nothing.
			if (GoogleMobileAds.Api.AdScreen.IsOpen)
				GoogleMobileAds.Api.AdScreen.Close(false);
			Assert.Empty(Dialog.open);
			scene.Wait(5.5f);
			Assert.Equal("Score", scene.OpenPanels());
		}
	}

	[Fact]
	public void ShortOfMoneyThePackThatCoversThePriceIsOffered()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () => { GameData.SaveCoin(300); Bridge.OpenStore(true); Bridge.SetPrice(AppEventHandler.PileOfCoinsId, "4,99 EUR"); });
		// 300 coins against the car's price leaves 4700 short; the 5000-coin pack is offered at
		// the price set through Bridge.
		scene.Click("OnClickMMBuyCar", 10);
		Assert.Equal(Play.Term("TEXTOS/TEXTO_03"), Play.DialogTitle());
		Assert.Equal("You need 4700 more coins. Buy 5000 coins for 4,99 EUR?", Dialog.open[0].message);
		Dialog.Answer(true);
		scene.Wait(0.1f);
		// Buying the pack adds its coins, 300 + 5000 = 5300, but does not go on to buy the car.
		Assert.Equal(5300, GameData.LoadCoin());
		Assert.False(scene.shop.IsPlayerUnlocked(10));

		scene.Click("OnClickMMBuySkin", 2);
		// No price was set for this pack, so the message shows nothing before the question mark.
		Assert.Equal("You need 10 more bills. Buy 10 bills for ?", Dialog.open[0].message);
		Dialog.Answer(false);
		scene.Wait(0.1f);
		Assert.Equal(0, GameData.LoadBill());

		// Play.Start defaults to the Linux player and does not open the store, so the message says
		// the store is unavailable.
		scene = Play.Start();
		scene.Click("OnClickMMBuyMission", 0);
		Assert.Equal("You need 500 more coins. The store is not available now.", Dialog.open[0].message);
	}

	[Fact]
	public void UpgradeLevelIsClampedForItsPriceAndCapped()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => { GameData.SaveNitroLevel(4, 0); GameData.SaveBill(20); });

		// Level 4 with 20 bills: the upgrade costs 10, reaches level 5 and the cost label reads
		// DONE!.
		Assert.True(scene.shop.UpgradeNitro());
		Assert.Equal(5, GameData.LoadNitroLevel(0));
		Assert.Equal(10, GameData.LoadBill());
		Assert.Equal("DONE!", scene.gui.nitroCost.text);

		// At the top level the upgrade is refused with no charge and no dialog.
		Assert.False(scene.shop.UpgradeNitro());
		Assert.Equal(5, GameData.LoadNitroLevel(0));
		Assert.Equal(10, GameData.LoadBill());
		Assert.Empty(Dialog.open);
	}

	[Fact]
	public void ConsumablesAreNotSoldPastTheirCap()
	{
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => { GameData.SaveImpulses(9); GameData.SaveCoin(0); });

		// With 9 impulses and no coins the buy fails without a short-of-money dialog, so the count
		// is checked before the money.
		Assert.False(scene.shop.BuyImpulse());
		Assert.Equal(9, scene.shop.GetImpulsesOwned());
		Assert.Empty(Dialog.open);
	}

	private static void Ago(string key, TimeSpan time)
	{
		// Stores the moment that lies the given span in the past as UTC ticks in text, the form
		// the free-box timers are read in.
		PlayerPrefs.SetString(key, (DateTime.UtcNow - time).Ticks.ToString());
	}

	[Fact]
	public void FreeBoxWaitsBetweenBoxesCountsThemAndResets()
	{
		GameScene scene = Play.Start();
		for (int box = 1; box <= 3; box++)
		{
			Assert.True(scene.gui.freeBoxBtt.activeSelf);
			scene.Click("OnClickMMFreeBox");
			Assert.Equal(box, GameData.LoadFreeBoxCount());
			Assert.False(scene.gui.freeBoxBtt.activeSelf);
			// Twenty-nine minutes after a box is too soon; 31 minutes brings the button back on
			// the next resume, and ApplicationPause(false) triggers that check.
			Ago("FreeBoxUsedTime", TimeSpan.FromMinutes(29));
			Engine.ApplicationPause(false);
			Assert.False(scene.gui.freeBoxBtt.activeSelf);
			Ago("FreeBoxUsedTime", TimeSpan.FromMinutes(31));
			Engine.ApplicationPause(false);
		}
		// After three boxes the button stays hidden even once the wait has passed.
		Assert.False(scene.gui.freeBoxBtt.activeSelf);

		// The reset time 25 hours ago clears the count and shows the button again.
		Ago("FreeBoxResetTime", TimeSpan.FromHours(25));
		Engine.ApplicationPause(false);
		Assert.Equal(0, GameData.LoadFreeBoxCount());
		Assert.True(scene.gui.freeBoxBtt.activeSelf);
	}

	[Fact]
	public void StoreErrorsAreToldAndASaveMePurchaseIsCancelled()
	{
		GameScene scene = Play.Played(RuntimePlatform.Android, () => { Bridge.OpenStore(false); Bridge.MarkPurchased(AppEventHandler.NoAdsId); });
		// The no-ads product is already marked as purchased, so buying it shows the already-owned
		// title.
		scene.Click("OnClickMMNoAds");
		Assert.Equal(Play.Term("TEXTOS/TEXTO_40"), Play.DialogTitle());
		Dialog.Answer(true);

		// the buyer cancels the pack offered by save-me: the countdown starts again
		Play.Race(scene);
		scene.Crash();
		scene.Frame();
		scene.Click("OnClickGPSaveMe");
		// Accepting the pack offer while the store does not complete the purchase leaves no buying
		// state and no dialog, and the countdown still ends on the score panel.
		Dialog.Answer(true);
		scene.Frame();
		Assert.False(GameData.LoadBuyingNutsFromSaveMe());
		Assert.False(scene.shop.buying);
		Assert.Empty(Dialog.open);
		scene.Wait(5.5f);
		Assert.Equal("Score", scene.OpenPanels());

		string[,] errors = {
			{ "BILLING_RESPONSE_RESULT_BILLING_UNAVAILABLE", "TEXTOS/TEXTO_37" },
			{ "BILLING_RESPONSE_RESULT_ITEM_ALREADY_OWNED", "TEXTOS/TEXTO_40" },
			{ "BILLING_RESPONSE_RESULT_ERROR", "TEXTOS/TEXTO_35" } };
		// Each billing error code maps to its own dialog title, clears the buying flag at once,
		// and has cleared the save-me purchase flag once the dialog is answered.
		for (int i = 0; i < errors.GetLength(0); i++)
		{
			GameData.SaveBuyingNutsFromSaveMe(true);
			scene.shop.buying = true;
			scene.events.OnProductConsumed(false, AppEventHandler.BunchOfNutsId, errors[i, 0]);
			Assert.Equal(Play.Term(errors[i, 1]), Play.DialogTitle());
			Assert.False(scene.shop.buying);
			Dialog.Answer(true);
			Assert.False(GameData.LoadBuyingNutsFromSaveMe());
		}
	}

	[Fact]
	public void StoreSyncGrantsOwnedItemsAndTakesBackRefundedOnes()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () =>
		{
			Bridge.OpenStore(true);
			foreach (string id in new[] { AppEventHandler.StackOfCoinsId, AppEventHandler.NoAdsId, AppEventHandler.Player06Id, AppEventHandler.Skin07Id, AppEventHandler.PackSkinsId })
				Bridge.MarkPurchased(id);
			GameData.SaveCoinsx2(true);
			GameData.SaveUnlockCar(true, 8);
			GameData.SaveUnlockCar(true, 11);
			GameData.SaveUnlockCarBox(true, 11);
		});
		scene.Frame();

		// The stack of coins gives 1000 coins; the Player06 and Skin07 ids unlock car 5 and skin
		// 6, and the skin pack unlocks every skin.
		Assert.Equal(1000, GameData.LoadCoin());
		Assert.True(GameController.instace.noAds);
		Assert.True(scene.shop.IsPlayerUnlocked(5));
		Assert.True(GameData.LoadUnlockSkin(6));
		Assert.True(scene.shop.AllSkinsUnlocked());
		// Coinsx2 and car 8 were saved locally but not purchased, so the sync takes them back; car
		// 11 stays because it was won from a box.
		Assert.False(GameController.instace.coinsx2 || GameData.LoadCoinsx2());
		Assert.False(scene.shop.IsPlayerUnlocked(8) || GameData.LoadUnlockCar(8));
		Assert.True(scene.shop.IsPlayerUnlocked(11));
	}

	[Fact]
	public void ProductIdsAndIndexesMapBothWays()
	{
		// Car ids go round trip from 2 to 15, skin ids from 4 to 15; car 1 and skin 3 have no id,
		// and an id of the other kind gives -1.
		for (int i = 2; i < 16; i++)
			Assert.Equal(i, AppEventHandler.GetPlayerIndex(AppEventHandler.GetPlayerId(i)));
		for (int i = 4; i < 16; i++)
			Assert.Equal(i, AppEventHandler.GetSkinIndex(AppEventHandler.GetSkinId(i)));
		Assert.Equal(string.Empty, AppEventHandler.GetPlayerId(1));
		Assert.Equal(string.Empty, AppEventHandler.GetSkinId(3));
		Assert.Equal(-1, AppEventHandler.GetPlayerIndex(AppEventHandler.Skin05Id));
		Assert.Equal(-1, AppEventHandler.GetSkinIndex(AppEventHandler.Player03Id));
	}

	[Fact]
	public void TheTapThatOpensAPanelDoesNotAlsoOpenItsTab()
	{
		GameScene scene = Play.Start();

		// Both taps come in the same frame, so the coins tab stays open; after a frame the bills
		// tab opens.
		scene.callbacks.OnClickOpenShop();
		scene.callbacks.OnClickOpenShopBills();
		Assert.True(scene.gui.IsPanelCoins());

		scene.Frame();
		scene.callbacks.OnClickOpenShopBills();
		Assert.True(scene.gui.IsPanelBills());
	}

	[Fact]
	public void ProgressAndSoundAreKeptAcrossARestart()
	{
		GameScene scene = Play.Start();
		for (int i = 0; i < 6; i++)
			scene.Click("OnClickMMFreeCoins");
		scene.Click("OnClickMMBuyCar", 1);
		scene.Click("OnClickSound");

		// The second start passes fresh false, and the coins, the selected unlocked car and the
		// muted sound are all read back from what the first start saved.
		scene = Play.Start(RuntimePlatform.LinuxPlayer, null, false);

		Assert.Equal("100", scene.gui.totalCoins.text);
		Assert.Equal(1, scene.shop.GetSelectedCar());
		Assert.True(scene.shop.IsPlayerUnlocked(1));
		Assert.Equal("OFF", scene.gui.sound.text);
		Assert.True(AudioListener.pause);
	}
}
