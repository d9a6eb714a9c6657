/*
 * Keeps the menu and race screens in step with the game. Awake sorts the panels into main panels,
 * screen overlays and three tab sets, and each Open method shows one member of a group and hides
 * the rest. Start fills the labels from saved data, shows the free box and banners, and opens the
 * main menu. During a race, Pause, Resume and Update run a countdown that clears the game's pause
 * flag when it ends. The label methods turn shop, upgrade and mission data into text, reading
 * ShopCharacter, Missions and GameData through their static handles.
 */
using UnityEngine;
using System;

/// <summary>
/// The menu and race panels and their labels. Opening a main panel hides the other main panels and the
/// overlays that belong to a screen; a tab hides its sibling tabs; the news and wait overlays stay until
/// they are closed.
/// </summary>
public class GUIController : MonoBehaviour
{
	public enum RewardType
	{
		Box = 0
	}

	[Header("MAIN PANELS")]
	public GameObject panelIni;						// main menu
	public GameObject panelPlayer;					// cars, skins and upgrades
	public GameObject panelMission;					// missions
	public GameObject panelShop;					// shop
	public GameObject panelOptions;					// options
	public GameObject panelGame;					// race
	public GameObject panelScore;					// race results

	[Header("TABS")]
	public GameObject panelCar;						// player: cars
	public GameObject panelSkin;					// player: skins
	public GameObject panelUpgrades;				// player: upgrades
	public GameObject panelMissionGP;				// missions: game play
	public GameObject panelMissionDaily;			// missions: daily
	public GameObject panelMissionCollect;			// missions: collect
	public GameObject panelCoins;					// shop: coins
	public GameObject panelBills;					// shop: bills
	public GameObject panelBuyConsum;				// shop: consumables
	public GameObject panelBuyBox;					// shop: boxes

	[Header("OVERLAYS")]
	public GameObject panelBuyBoxInfo;				// what a box holds
	public GameObject panelReward;					// box reward
	public GameObject panelConsumibles;				// race: consumables
	public GameObject panelPause;					// race: pause
	public GameObject panelResume;					// race: countdown before play goes on
	public GameObject panelSaveMe;					// race: save me
	public GameObject panelNews;					// news of a new version
	public GameObject panelWait;					// waiting for the store
	public float waitTime;							// seconds the wait panel shows

	[Header("LABELS")]
	public UILabel totalCoins;						// coins
	public UILabel totalBills;						// bills
	public UILabel highScore;						// high score
	public UILabel impulseAmount;					// impulses owned
	public UILabel shieldAmount;					// shields owned
	public UILabel fullMultiplyAmount;				// full multiplies owned
	public UILabel language;						// current language
	public UILabel sound;							// sound on or off
	public UILabel reward;							// box reward
	public UILabel resumeCount;						// countdown before play goes on
	public UILabel nitroCost;						// next nitro level price
	public UILabel magnetCost;						// next magnet level price
	public UILabel multScoreCost;					// next score multiplier level price
	public UILabel nitroBar;						// nitro level
	public UILabel magnetBar;						// magnet level
	public UILabel multScoreBar;					// score multiplier level
	/// <summary>
	/// carPrices and skinPrices need at least as many labels as the shop has cars and skins.
	/// missions needs as many labels as a group has missions.
	/// </summary>
	public UILabel[] carPrices;						// a label a car
	public UILabel[] skinPrices;					// a label a skin
	public UILabel[] missions;						// a label a mission of the group

	[Header("BUTTONS")]
	public UIButton[] buyMissionButtons;			// a button a mission of the group
	public GameObject[] buyCoinsButtons;			// coin packs
	public GameObject[] buyBillsButtons;			// bill packs
	/// <summary>
	/// ShowBanner reads entries 1 and 2, so at least three banners are needed.
	/// </summary>
	public GameObject[] bannersBtt;					// pack banners
	public GameObject freeBoxBtt;					// free box
	public GameObject mailBtt;						// mail
	public GameObject facebookBtt;					// facebook
	public GameObject twitterBtt;					// twitter
	public GameObject googlePlusBtt;				// google plus

	[Header("EFFECTS")]
	public GameObject nitroSpark;
	public GameObject magnetSpark;
	public GameObject multSpark;
	public GameObject impulseSpark;
	public GameObject shieldSpark;
	public GameObject fullMultSpark;

	public GameObject cameraScore;					// camera of the results
	public GameObject pedestal3D;					// showroom pedestal

	[HideInInspector]
	public bool facebookInstalled;					// the social apps on the device
	[HideInInspector]
	public bool twitterInstalled;
	[HideInInspector]
	public bool googlePlusInstalled;
	[HideInInspector]
	public bool socialNetworkReward;				// a social page was opened online: coins on return

	public static GUIController instance;			// instance

	/// <summary>
	/// Panel groups built in Awake from the inspector fields. OpenMainPanel and OpenTab switch
	/// within them.
	/// </summary>
	private GameObject[] mainPanels;
	private GameObject[] screenOverlays;
	private GameObject[] playerTabs;
	private GameObject[] missionTabs;
	private GameObject[] shopTabs;
	private bool resuming;							// countdown before play goes on
	private float resumeLeft;						// seconds left of it

	void Awake()
	{
		// The groups hold the objects the fields point to when Awake runs, so later changes to a
		// field are not seen by OpenMainPanel or OpenTab.
		instance = this;
		mainPanels = new GameObject[] { panelIni, panelPlayer, panelMission, panelShop, panelOptions, panelGame, panelScore };
		screenOverlays = new GameObject[] { panelBuyBoxInfo, panelReward, panelConsumibles, panelPause, panelResume, panelSaveMe };
		playerTabs = new GameObject[] { panelCar, panelSkin, panelUpgrades };
		missionTabs = new GameObject[] { panelMissionGP, panelMissionDaily, panelMissionCollect };
		shopTabs = new GameObject[] { panelCoins, panelBills, panelBuyConsum, panelBuyBox };
	}

	void Start()
	{
		// Labels are filled from saved data before the main menu opens. FreeBox may reset the free
		// boxes first, so the button reflects a reset that has just become due.
		SetTotalCoins(GameData.LoadCoin());
		SetTotalBills(GameData.LoadBill());
		SetHighScore(GameData.LoadHighScore());
		SetImpulseAmount(GameData.LoadImpulses());
		SetShieldAmount(GameData.LoadShields());
		SetFullMultiplyAmount(GameData.LoadFullMultiplys());
		language.text = I2.Loc.LocalizationManager.CurrentLanguage;
		UpdateSoundBtt();
		ShowBanner();
		FreeBox();
		OpenPanelIni();

		// the news is shown on the first launch of a new version; any other launch keeps the version as seen
		if (!AppEventHandler.FirstTimeNewVersion())
			AppEventHandler.UpdateToNewVersion();
	}

	void Update()
	{
		// Example: Resume(3) starts a 3-second countdown. At 1/30 s frames the label reads 3 for
		// about the first 30 frames, then 2, then 1. After about 90 frames the panel hides and the
		// pause flag clears.
		if (resuming)
		{
			resumeLeft -= Time.deltaTime;
			// The label is written before the end check, so the last frame writes whatever time is
			// left, zero or slightly below.
			resumeCount.text = Math.Ceiling(resumeLeft).ToString();
			if (resumeLeft <= 0.0f)
			{
				resuming = false;
				panelResume.SetActive(false);
				// Resume does not touch the pause flag itself, so play goes on only when the
				// countdown ends here.
				GameAttribute.gameAttribute.pause = false;
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Panels
	//-------------------------------------------------------------------------------------------------------------------------
	private void OpenMainPanel(GameObject panel)
	{
		// Shows exactly one main panel, or none if panel is not in the group, and hides every
		// screen overlay. Tabs are untouched, so a tab keeps its own state under a hidden panel.
		foreach (GameObject p in mainPanels)
			p.SetActive(p == panel);
		foreach (GameObject p in screenOverlays)
			p.SetActive(false);
	}

	private void OpenTab(GameObject[] tabs, GameObject tab)
	{
		// Shows only tab among tabs. A tab from another group hides them all.
		foreach (GameObject t in tabs)
			t.SetActive(t == tab);
	}

	public void OpenPanelIni()
	{
		OpenMainPanel(panelIni);
		ShopCharacter.instance.InitPlayersPos();
	}

	public void OpenPanelPlayer()
	{
		// Opening the player panel always lands on the car tab, which also refreshes the car
		// prices.
		OpenMainPanel(panelPlayer);
		ShopCharacter.instance.ShopPlayersPos();
		OpenPanelCar();
	}

	public void OpenPanelCar()
	{
		OpenTab(playerTabs, panelCar);
		ShowCarPrices();
	}

	public void OpenPanelSkin()
	{
		OpenTab(playerTabs, panelSkin);
		ShowSkinPrices();
	}

	public void OpenPanelUpgrades()
	{
		OpenTab(playerTabs, panelUpgrades);
		// Costs and bars are refreshed each time the tab opens, using the currently selected car.
		SetUpgradeItemsCost();
		UpdateUpgradeBars("Nitro");
		UpdateUpgradeBars("Magnet");
		UpdateUpgradeBars("MultScore");
	}

	public void OpenPanelMission()
	{
		OpenMainPanel(panelMission);
		// Mission labels are refreshed after the game-play tab opens. They show the current group
		// whichever tab is shown.
		OpenPanelMissionGP();
		UpdateMissions();
	}

	public void OpenPanelMissionGP() { OpenTab(missionTabs, panelMissionGP); }
	public void OpenPanelMissionDaily() { OpenTab(missionTabs, panelMissionDaily); }
	public void OpenPanelMissionCollect() { OpenTab(missionTabs, panelMissionCollect); }

	/// <summary>
	/// The downbar's shop button opens the coins tab, the main menu's opens the boxes tab.
	/// </summary>
	public void OpenPanelShop(bool fromDownbar)
	{
		OpenMainPanel(panelShop);
		if (fromDownbar)
			OpenPanelCoins();
		else
			OpenPanelBuyBox();
	}

	public void OpenPanelCoins() { OpenTab(shopTabs, panelCoins); }
	public void OpenPanelBills() { OpenTab(shopTabs, panelBills); }
	public void OpenPanelBuyConsum() { OpenTab(shopTabs, panelBuyConsum); }
	public void OpenPanelBuyBox() { OpenTab(shopTabs, panelBuyBox); }

	public void OpenPanelOptions() { OpenMainPanel(panelOptions); }

	public void OpenPanelBuyBoxInfo() { panelBuyBoxInfo.SetActive(true); }
	public void ClosePanelBuyBoxInfo() { panelBuyBoxInfo.SetActive(false); }

	public void OpenPanelNews() { panelNews.SetActive(true); }

	public void ClosePanelNews()
	{
		panelNews.SetActive(false);
		// Closing the news marks the version as seen and writes saved data to disk right away.
		AppEventHandler.UpdateToNewVersion();
		GameData.SaveToDisk();
	}

	public void OpenPanelReward(RewardType type)
	{
		panelReward.SetActive(true);
		if (type == RewardType.Box)
		{
			// Showing a box reward uses up a box through UseBox. For a car or skin, amount is the
			// index of the won entry and its name is shown. Otherwise the label reads the amount
			// followed by the item's enum name.
			ShopCharacter.BoxItemInfo bi = ShopCharacter.instance.UseBox();
			if (bi.item == ShopCharacter.BoxItem.Car)
				reward.text = ShopCharacter.instance.players[bi.amount].name;
			else if (bi.item == ShopCharacter.BoxItem.Skin)
				reward.text = ShopCharacter.instance.skins[bi.amount].name;
			else
				reward.text = bi.amount + " " + bi.item;
		}
	}

	public void OpenPanelWait()
	{
		panelWait.SetActive(true);
		// Invoke looks up ClosePanelWait by name after waitTime seconds, so renaming that method
		// leaves the panel open. A second call before then schedules a second close.
		Invoke("ClosePanelWait", waitTime);
	}

	private void ClosePanelWait()
	{
		panelWait.SetActive(false);
	}

	public void OpenPanelScore()
	{
		OpenMainPanel(panelScore);
		// The results camera turns on with the results panel. OpenMainPanel does not hide it when
		// another panel opens.
		cameraScore.SetActive(true);
	}

	/// <summary>
	/// activeSelf ignores the parent, so a tab reports open even while its main panel is hidden.
	/// </summary>
	public bool IsPanelIni() { return panelIni.activeSelf; }
	public bool IsPanelCar() { return panelCar.activeSelf; }
	public bool IsPanelSkin() { return panelSkin.activeSelf; }
	public bool IsPanelUpgrades() { return panelUpgrades.activeSelf; }
	public bool IsPanelMissionGP() { return panelMissionGP.activeSelf; }
	public bool IsPanelMissionDaily() { return panelMissionDaily.activeSelf; }
	public bool IsPanelMissionCollect() { return panelMissionCollect.activeSelf; }
	public bool IsPanelCoins() { return panelCoins.activeSelf; }
	public bool IsPanelBills() { return panelBills.activeSelf; }
	public bool IsPanelBuyConsum() { return panelBuyConsum.activeSelf; }
	public bool IsPanelBuyBox() { return panelBuyBox.activeSelf; }
	public bool IsPanelConsumibles() { return panelConsumibles.activeSelf; }
	public bool IsPanelPause() { return panelPause.activeSelf; }
	public bool IsPanelSaveMe() { return panelSaveMe.activeSelf; }

	//-------------------------------------------------------------------------------------------------------------------------
	// Race
	//-------------------------------------------------------------------------------------------------------------------------
	public void Play()
	{
		// The race panel opens first, so every menu panel and overlay is already hidden when the
		// race starts.
		OpenMainPanel(panelGame);
		ShopCharacter.instance.DisableSkinDommy();
		GameController.instace.StartGame();
	}

	public void Home()
	{
		GameController.instace.EndPlaying();
		OpenPanelIni();
	}

	public void OpenPanelConsumibles() { panelConsumibles.SetActive(true); }
	public void ClosePanelConsumibles() { panelConsumibles.SetActive(false); }

	public void Pause()
	{
		panelPause.SetActive(true);
		// The pause panel shows before the game attribute pauses. Resume later hides it and starts
		// the countdown.
		GameAttribute.gameAttribute.Pause();
	}

	public void Resume(float seconds)
	{
		// Swaps the pause panel for the countdown panel. Seconds of zero or less end the countdown
		// on the next Update.
		panelPause.SetActive(false);
		panelResume.SetActive(true);
		resumeLeft = seconds;
		resuming = true;
	}

	public bool IsResuming()
	{
		return resuming;
	}

	public void OpenPanelSaveMe() { panelSaveMe.SetActive(true); }
	public void SaveMeOff() { panelSaveMe.SetActive(false); }

	/// <summary>
	/// Each item coroutine runs on this component, not on the shop, so it stops if this object is
	/// deactivated or destroyed.
	/// </summary>
	public void UseImpulse() { StartCoroutine(ShopCharacter.instance.UseImpulse()); }
	public void UseShield() { StartCoroutine(ShopCharacter.instance.UseShield()); }
	public void UseFullMultiply() { StartCoroutine(ShopCharacter.instance.UseFullMultiply()); }

	//-------------------------------------------------------------------------------------------------------------------------
	// Labels
	//-------------------------------------------------------------------------------------------------------------------------
	public void SetTotalCoins(int coins) { totalCoins.text = coins.ToString(); }
	public void SetTotalBills(int bills) { totalBills.text = bills.ToString(); }
	public void SetHighScore(int score) { highScore.text = score.ToString(); }
	public void SetImpulseAmount(int amount) { impulseAmount.text = amount.ToString(); }
	public void SetShieldAmount(int amount) { shieldAmount.text = amount.ToString(); }
	public void SetFullMultiplyAmount(int amount) { fullMultiplyAmount.text = amount.ToString(); }
	public void UpdateSoundBtt() { sound.text = GameData.LoadSound() ? "ON" : "OFF"; }

	private string PriceText(float price, ShopCharacter.PriceType type, string productId)
	{
		// Real-money prices come from AlleTro.Bridge as localized text keyed by product id. Coin
		// and bill prices are the number plus a unit, e.g. 2000 coins or 25 bills.
		if (type == ShopCharacter.PriceType.Euros)
			return AlleTro.Bridge.getProductLocalizedPrice(productId);
		return price + (type == ShopCharacter.PriceType.Coin ? " coins" : " bills");
	}

	public void ShowCarPrices()
	{
		for (int i = 0; i < ShopCharacter.instance.players.Length; i++)
		{
			ShopCharacter.CharacterData d = ShopCharacter.instance.players[i];
			// An unlocked entry shows the purchased text instead of a price. The label reads the
			// entry's name followed by the price text.
			d.priceText = d.isUnLock ? ShopCharacter.textPurchased : PriceText(d.price, d.priceType, AppEventHandler.GetPlayerId(i));
			carPrices[i].text = d.name + " " + d.priceText;
		}
	}

	public void ShowSkinPrices()
	{
		for (int i = 0; i < ShopCharacter.instance.skins.Length; i++)
		{
			ShopCharacter.SkinData d = ShopCharacter.instance.skins[i];
			d.priceText = d.isUnLock ? ShopCharacter.textPurchased : PriceText(d.price, d.priceType, AppEventHandler.GetSkinId(i));
			skinPrices[i].text = d.name + " " + d.priceText;
		}
	}

	private string UpgradeCost(ShopCharacter.ItemData[] levels, int level)
	{
		// A level at or past the end of the level array reads as purchased, e.g. level 5 when
		// there are five levels.
		return level >= levels.Length ? ShopCharacter.textPurchased : PriceText(levels[level].price, levels[level].priceType, null);
	}

	// The next level's price of each upgrade of the selected car.
	public void SetUpgradeItemsCost()
	{
		ShopCharacter.CharacterData d = ShopCharacter.instance.players[ShopCharacter.instance.GetSelectedCar()];
		nitroCost.text = UpgradeCost(ShopCharacter.instance.nitroLevels, d.nitroLevel);
		magnetCost.text = UpgradeCost(ShopCharacter.instance.magnetLevels, d.magnetLevel);
		multScoreCost.text = UpgradeCost(ShopCharacter.instance.multScoreLevels, d.multScoreLevel);
	}

	public void UpdateUpgradeBars(string item)
	{
		ShopCharacter.CharacterData d = ShopCharacter.instance.players[ShopCharacter.instance.GetSelectedCar()];
		// Draws the level as bars padded with dots to the number of levels, so level 2 of five
		// gives ||... . An unknown item name changes nothing.
		if (item == "Nitro")
			nitroBar.text = new string('|', d.nitroLevel).PadRight(ShopCharacter.instance.nitroLevels.Length, '.');
		else if (item == "Magnet")
			magnetBar.text = new string('|', d.magnetLevel).PadRight(ShopCharacter.instance.magnetLevels.Length, '.');
		else if (item == "MultScore")
			multScoreBar.text = new string('|', d.multScoreLevel).PadRight(ShopCharacter.instance.multScoreLevels.Length, '.');
	}

	// The current group's missions: done, or their price.
	public void UpdateMissions()
	{
		// Labels show the group that starts at Missions' first index, so missions and missionPrice
		// must hold that index plus the label count.
		int first = Missions.instance.GetFirstMissionInGroup();
		for (int i = 0; i < missions.Length; i++)
		{
			Missions.Mission m = Missions.instance.missions[first + i];
			bool done = GameData.LoadMissionDone(first + i);
			missions[i].text = m.key + " " + m.target + " " + (done ? ShopCharacter.textPurchased : ShopCharacter.instance.missionPrice[first + i] + " coins");
			// A done mission's buy button is hidden, and Click checks this before delivering a
			// mission tap.
			buyMissionButtons[i].gameObject.SetActive(!done);
		}
	}

	// The banners of the unlock-all packs show while the pack is not owned.
	public void ShowBanner()
	{
		// Banner 1 belongs to the unlock-all-skins pack and banner 2 to the unlock-all-cars pack.
		// The other banners are left as they are.
		bannersBtt[1].SetActive(!GameData.LoadUnlockAllSkins());
		bannersBtt[2].SetActive(!GameData.LoadUnlockAllCars());
	}

	public void NitroSpark() { nitroSpark.SetActive(true); }
	public void MagnetSpark() { magnetSpark.SetActive(true); }
	public void MultSpark() { multSpark.SetActive(true); }
	public void ImpulseSpark() { impulseSpark.SetActive(true); }
	public void ShieldSpark() { shieldSpark.SetActive(true); }
	public void FullMultSpark() { fullMultSpark.SetActive(true); }

	//-------------------------------------------------------------------------------------------------------------------------
	// Buttons
	//-------------------------------------------------------------------------------------------------------------------------
	public void FreeBox()
	{
		// A due reset runs before availability is checked, so the button reflects that reset.
		if (ShopCharacter.instance.IsFreeBoxResetTime())
			ShopCharacter.instance.ResetFreeBox();
		freeBoxBtt.SetActive(ShopCharacter.instance.IsFreeBoxAvailable());
	}

	/// <summary>
	/// These only hide their buttons, and Click refuses a tap on a hidden free box or social
	/// button.
	/// </summary>
	public void DisableFreeBoxBtt() { freeBoxBtt.SetActive(false); }
	public void EnableMailBtt() { mailBtt.SetActive(true); }
	public void DisableFacebookButton() { facebookBtt.SetActive(false); }
	public void DisableTwitterButton() { twitterBtt.SetActive(false); }
	public void DisableGooglePlusButton() { googlePlusBtt.SetActive(false); }
}
