/*
 * Builds a runnable copy of the game's scene and plays it for a host program. Build creates the
 * objects and components, sets their public fields and prices, and fills the shop. Start then
 * loads the scene and runs frames until the pattern system reports that loading is complete. After
 * that, Frame and Wait advance in fixed steps of FrameTime, and Click and Crash act for a tap or a
 * hit. Summary and State read labels, saved data and flags back as text. The scene's fields hold
 * the handles that Click and the readers use, so Build has to run before any other member.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's scene as the engine would load it: its objects, filled with the values their inspectors
/// hold, woken by the engine, then run frame by frame. The example and the tests both play through it.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Every Engine.Frame call gets this step, so 3 seconds of play is about 90 frames.
	/// </summary>
	public const float FrameTime = 1.0f / 30.0f;

	/// <summary>
	/// Build sets these handles: the object whose public methods Click invokes, the shop, the GUI,
	/// and the car and skin grids with the buy buttons placed under them.
	/// </summary>
	public AppEventHandler events;
	public GUICallbacks callbacks;
	public ShopCharacter shop;
	public GUIController gui;
	public GUIGrid carGrid;
	public GUIGrid skinGrid;
	public UIButton buyCar;
	public UIButton buySkin;

	/// <summary>
	/// Makes a new root object with the given name and returns the component of type T added to it.
	/// </summary>
	private static T Add<T>(string name) where T : Component, new()
	{
		return new GameObject(name).AddComponent<T>();
	}

	/// <summary>
	/// Makes a named object under parent, so it counts as active in the hierarchy only while parent
	/// is.
	/// </summary>
	private static GameObject Child(string name, GameObject parent)
	{
		GameObject child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// Makes count unparented objects named with the given name plus their index, e.g.
	/// Objects("Pattern", 5) gives Pattern0 to Pattern4. A count of zero gives an empty array.
	/// </summary>
	private static GameObject[] Objects(string name, int count)
	{
		return Enumerable.Range(0, count).Select(i => new GameObject(name + i)).ToArray();
	}

	private static UIButton Button(GameObject gameObject)
	{
		return gameObject.AddComponent<UIButton>();
	}

	/// <summary>
	/// A new run of the game on this device. A fresh install starts with no saved progress.
	/// </summary>
	public static GameScene Build(RuntimePlatform platform, bool online, bool freshInstall)
	{
		Engine.Reset();
		// A fresh install deletes the saved preferences file before anything loads. File.Delete
		// does not throw when the file is already gone. Without the flag, progress saved by
		// earlier runs carries over.
		if (freshInstall)
			File.Delete(PlayerPrefs.path);
		// Platform and reachability are set before any object is created. Online means a
		// local-network connection, offline means none.
		Application.platform = platform;
		Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
		GameScene scene = new GameScene();

		PatternSystem patterns = Add<PatternSystem>("PatternSystem");
		patterns.patterns = Objects("Pattern", 5);
		patterns.patternLength = 50.0f;

		GameController game = Add<GameController>("GameController");
		game.consumibleItemsMax = 9;
		game.resumeTime = 3.0f;
		game.billParticles = new GameObject("BillParticles");
		game.roadParticles = new GameObject("RoadParticles");
		game.dustParticles = new GameObject("DustParticles");
		game.introTime = 2.0f;
		game.maxLife = 1.0f;
		game.saveMeCost = 5;
		game.saveMeTime = 5.0f;
		game.tutorialSteps = new string[] { "impulse", "shield", "fullmultiply" };
		game.tutorialStageTime = 2.0f;
		Add<GameAttribute>("GameAttribute");

		Missions missions = Add<Missions>("Missions");
		string[] keys = { "USE_MAGIC_BOX", "USE_IMPULSE", "USE_SHIELD", "USE_FULLMULTIPLY" };
		// Nine missions, three groups of three, matching the three mission labels. The keys cycle
		// through the four names and the target rises by one for each group. For example, i = 5
		// gives keys[1] with target 2, and i = 8 gives keys[0] with target 3.
		missions.missions = Enumerable.Range(0, 9).Select(i => new Missions.Mission { key = keys[i % 4], target = 1 + i / 3 }).ToArray();

		SoundManager sounds = Add<SoundManager>("SoundManager");
		sounds.sounds = new AudioSource[] { Child("BuyClic", sounds.gameObject).AddComponent<AudioSource>() };
		CameraFollow camera = Add<CameraFollow>("Camera");
		camera.gameObject.AddComponent<Animation>();
		camera.offset = new Vector3(0.0f, 2.0f, -6.0f);
		SettingMaterial setting = Add<SettingMaterial>("SettingMaterial");
		setting.nightFrom = 20;
		setting.nightTo = 7;
		GUIResolution resolution = Add<GUIResolution>("GUIResolution");
		resolution.devices = new GUIResolution.Device[] {
			new GUIResolution.Device { name = "phone", height = 720, pixelSize = 1.0f },
			new GUIResolution.Device { name = "tablet", height = 1536, pixelSize = 2.0f } };

		// the GUI: every panel, label and effect is an object of its own, named as its field; panels,
		// effects and the results camera start hidden
		GUIController gui = scene.gui = Add<GUIController>("GUI");
		// GetFields returns public fields only, so the GUI's private panel groups are left alone.
		// Array fields match neither branch and are filled further down.
		foreach (FieldInfo field in typeof(GUIController).GetFields())
		{
			if (field.FieldType == typeof(GameObject))
			{
				// Each child is named exactly after its field, which OpenPanels depends on when it
				// strips the panel prefix.
				field.SetValue(gui, Child(field.Name, gui.gameObject));
				((GameObject)field.GetValue(gui)).SetActive(!field.Name.StartsWith("panel") && !field.Name.EndsWith("Spark") && field.Name != "cameraScore");
			}
			else if (field.FieldType == typeof(UILabel))
				field.SetValue(gui, Child(field.Name, gui.gameObject).AddComponent<UILabel>());
		}
		// Tabs are moved under their main panel. OpenPanels tests activeInHierarchy, so a tab
		// counts as open only while its main panel is open too.
		foreach (GameObject tab in new GameObject[] { gui.panelCar, gui.panelSkin, gui.panelUpgrades })
			tab.transform.parent = gui.panelPlayer.transform;
		foreach (GameObject tab in new GameObject[] { gui.panelMissionGP, gui.panelMissionDaily, gui.panelMissionCollect })
			tab.transform.parent = gui.panelMission.transform;
		foreach (GameObject tab in new GameObject[] { gui.panelCoins, gui.panelBills, gui.panelBuyConsum, gui.panelBuyBox })
			tab.transform.parent = gui.panelShop.transform;
		gui.waitTime = 2.0f;
		// Sixteen price labels each for cars and skins, one for each shop entry made in FillShop,
		// because ShowCarPrices and ShowSkinPrices index these arrays by shop entry.
		gui.carPrices = Objects("CarPrice", 16).Select(o => o.AddComponent<UILabel>()).ToArray();
		gui.skinPrices = Objects("SkinPrice", 16).Select(o => o.AddComponent<UILabel>()).ToArray();
		gui.missions = Objects("Mission", 3).Select(o => o.AddComponent<UILabel>()).ToArray();
		gui.buyMissionButtons = Objects("BuyMission", 3).Select(Button).ToArray();
		gui.buyCoinsButtons = Objects("BuyCoins", 4);
		gui.buyBillsButtons = Objects("BuyBills", 4);
		gui.bannersBtt = Objects("Banner", 4);
		// The GUI keeps pack and banner buttons as plain objects, so each one gets a UIButton that
		// Click later fetches with GetComponent.
		foreach (GameObject button in gui.buyCoinsButtons.Concat(gui.buyBillsButtons).Concat(gui.bannersBtt))
			Button(button);
		// The grids sit under their tabs and the buy buttons under the grids. Click sets a grid's
		// focusedElement before it taps that grid's button.
		scene.carGrid = Child("CarGrid", gui.panelCar).AddComponent<GUIGrid>();
		scene.buyCar = Button(Child("BuyCar", scene.carGrid.gameObject));
		scene.skinGrid = Child("SkinGrid", gui.panelSkin).AddComponent<GUIGrid>();
		scene.buySkin = Button(Child("BuySkin", scene.skinGrid.gameObject));

		scene.events = Add<AppEventHandler>("AppEventHandler");
		scene.events.gameObject.AddComponent<GoogleAnalyticsV3>();
		scene.callbacks = Add<GUICallbacks>("GUICallbacks");

		scene.shop = Add<ShopCharacter>("ShopCharacter");
		FillShop(scene.shop);
		return scene;
	}

	// A price a slot: slot 1 of three in coins, slot 2 in bills, slot 0 for real money where the store
	// sells it, else in coins.
	private static ShopCharacter.PriceType PriceType(int i, bool soldForMoney)
	{
		// For example, i = 4 gives Coin, i = 5 gives Bill, and i = 6 gives Euros when soldForMoney
		// is true, otherwise Coin.
		return i % 3 == 1 ? ShopCharacter.PriceType.Coin : i % 3 == 2 ? ShopCharacter.PriceType.Bill
			: soldForMoney ? ShopCharacter.PriceType.Euros : ShopCharacter.PriceType.Coin;
	}

	private static float Price(int i, ShopCharacter.PriceType type)
	{
		// Coins cost 500 per slot index and bills 5, so coin slot 4 costs 2000 and bill slot 5
		// costs 25. Real-money slots get 0 because their shown price comes from AlleTro.Bridge.
		// Coin slot 0 also costs 0.
		return type == ShopCharacter.PriceType.Coin ? 500 * i : type == ShopCharacter.PriceType.Bill ? 5 * i : 0;
	}

	private static void FillShop(ShopCharacter shop)
	{
		shop.skinsMaterial = new Material { name = "Skins" };
		shop.players = new ShopCharacter.CharacterData[16];
		shop.skins = new ShopCharacter.SkinData[16];
		for (int i = 0; i < 16; i++)
		{
			// Each car is its own object with a Controller, one police light, one head light, a
			// pilot that starts hidden, and a rider animator.
			GameObject car = new GameObject("Car" + i);
			Controller controller = car.AddComponent<Controller>();
			controller.policeLights = new GameObject[] { Child("PoliceLight", car) };
			controller.headLights = new GameObject[] { Child("HeadLight", car) };
			controller.headLightsOn = 0.5f;
			controller.headLightsOff = 0.5f;
			controller.pilot = Child("Pilot", car);
			controller.pilot.SetActive(false);
			controller.speed = 20.0f;
			controller.impulseSpeed = 2.0f;
			controller.itemTime = 5.0f;
			car.AddComponent<AnimatorController>().rider = Child("Rider", car).AddComponent<Animator>();
			car.AddComponent<AudioSource>();
			// A slot counts as sold for money only when AppEventHandler returns a non-empty
			// product id for it. Cars and skins are checked separately, so the same slot can be
			// priced differently for each.
			ShopCharacter.PriceType carPrice = PriceType(i, AppEventHandler.GetPlayerId(i) != string.Empty);
			shop.players[i] = new ShopCharacter.CharacterData { player = car, price = Price(i, carPrice), priceType = carPrice, achievementId = "achievement_car_" + i };
			ShopCharacter.PriceType skinPrice = PriceType(i, AppEventHandler.GetSkinId(i) != string.Empty);
			shop.skins[i] = new ShopCharacter.SkinData { skin = new Texture { name = "Skin" + i }, price = Price(i, skinPrice), priceType = skinPrice, achievementId = "achievement_skin_" + i };
		}

		// Five upgrade levels: the first four cost 250, 500, 750 and 1000 coins, and the fifth
		// costs 10 bills. Nitro, magnet and score all share this one array, so changing an entry
		// changes all three.
		ShopCharacter.ItemData[] levels = Enumerable.Range(0, 5).Select(l => l < 4
			? new ShopCharacter.ItemData { price = 250 * (l + 1), priceType = ShopCharacter.PriceType.Coin }
			: new ShopCharacter.ItemData { price = 10, priceType = ShopCharacter.PriceType.Bill }).ToArray();
		shop.nitroLevels = levels;
		shop.magnetLevels = levels;
		shop.multScoreLevels = levels;
		shop.impulse = new ShopCharacter.ItemData { price = 200, priceType = ShopCharacter.PriceType.Coin };
		shop.shield = new ShopCharacter.ItemData { price = 300, priceType = ShopCharacter.PriceType.Coin };
		shop.fullMultiply = new ShopCharacter.ItemData { price = 3, priceType = ShopCharacter.PriceType.Bill };
		shop.box = new ShopCharacter.ItemData { price = 1000, priceType = ShopCharacter.PriceType.Coin };
		// One price per mission, indexed the same way as Missions.missions.
		shop.missionPrice = Enumerable.Repeat(500, 9).ToArray();

		shop.freeCoins = 100;
		shop.maxFreeBoxes = 3;
		shop.freeBoxWaitPeriod = 30;
		shop.freeBoxResetPeriod = 24;
		shop.buyCoinsAmount = new int[] { 1000, 5000, 12000, 30000 };
		shop.buyBillsAmount = new int[] { 10, 50, 120, 300 };
		shop.buyPackIniImpulses = 3;
		shop.buyPackIniShields = 3;
		shop.buyPackIniFullMults = 3;
		shop.coinsSocialRw = 200;

		shop.camRot = new Vector3(10.0f, 0.0f, 0.0f);
		shop.camDespIni = 0.0f;
		shop.camDistIni = 6.0f;
		shop.camDistMax = 6.5f;
		shop.camDistMin = 5.5f;
		shop.camHeight = 2.0f;
		shop.animacionIni = new AnimationClip { name = "Ini" };
		shop.animacionRace = new AnimationClip { name = "Race" };

		shop.enemyFollow = new GameObject("Enemy");
		ControllerEnemyFollow enemy = shop.enemyFollow.AddComponent<ControllerEnemyFollow>();
		enemy.headLights = new GameObject[] { Child("HeadLight", shop.enemyFollow) };
		enemy.speed = 15.0f;
		shop.enemyFollow.SetActive(false);
		shop.sidewalksBehind = new GameObject("SidewalksBehind");
		shop.buildingsBehind = new GameObject("BuildingsBehind");
		shop.skinMM = new GameObject("RiderMainMenu");
		shop.skinMM.AddComponent<Animator>();
		shop.bankDoors = Objects("BankDoor", 2).Select(o => o.AddComponent<Animation>()).ToArray();
		shop.bankPolices = Objects("BankPolice", 2).Select(o => o.AddComponent<Animation>()).ToArray();
	}

	/// <summary>
	/// The scene loads: its objects wake, then frames run until the loading completes.
	/// </summary>
	public void Start()
	{
		Engine.Load();
		// Frames run until the pattern system reports loading complete. If it never does, this
		// loop never ends.
		while (!PatternSystem.instance.GetLoadingComplete())
			Frame();
		Frame();
	}

	public void Frame()
	{
		Engine.Frame(FrameTime);
	}

	public void Wait(float seconds)
	{
		// Adds FrameTime until the total reaches seconds. Zero or a negative value runs no frame,
		// and 1 second runs about 30 frames, with float rounding possibly adding one.
		for (float t = 0.0f; t < seconds; t += FrameTime)
			Frame();
	}

	/// <summary>
	/// The player taps the button of a GUICallbacks handler, then a frame runs. The slot is the grid's
	/// focus for cars and skins, else the button of the handler's row (missions, packs, banners).
	/// </summary>
	public void Click(string handler, int slot = 0)
	{
		// The grid slot is set before the tap so the handler sees the chosen car or skin. For row
		// buttons, a slot outside the array throws before any handler runs. Any other handler
		// leaves UIButton.current as it was.
		if (handler == "OnClickMMBuyCar")
		{
			carGrid.focusedElement = slot;
			UIButton.current = buyCar;
		}
		else if (handler == "OnClickMMBuySkin")
		{
			skinGrid.focusedElement = slot;
			UIButton.current = buySkin;
		}
		else if (handler == "OnClickMMBuyMission")
			UIButton.current = gui.buyMissionButtons[slot];
		else if (handler == "OnClickPackCoins")
			UIButton.current = gui.buyCoinsButtons[slot].GetComponent<UIButton>();
		else if (handler == "OnClickPackBills")
			UIButton.current = gui.buyBillsButtons[slot].GetComponent<UIButton>();
		else if (handler == "OnClickPack")
			UIButton.current = gui.bannersBtt[slot].GetComponent<UIButton>();
		// Only public GUICallbacks methods whose names start with OnClick are accepted. Any other
		// name throws ArgumentException.
		MethodInfo method = typeof(GUICallbacks).GetMethod(handler);
		if (method == null || !handler.StartsWith("OnClick"))
			throw new ArgumentException("no handler " + handler);
		// the engine delivers a tap only to a shown button: these the game hides and shows itself
		GameObject button = handler == "OnClickMMFreeBox" ? gui.freeBoxBtt
			: handler == "OnClickFacebookButton" ? gui.facebookBtt
			: handler == "OnClickTwitterButton" ? gui.twitterBtt
			: handler == "OnClickGoogleButton" ? gui.googlePlusBtt
			: handler == "OnClickMMBuyMission" || handler == "OnClickPack" ? UIButton.current.gameObject : null;
		// A null button means no visibility check, so handlers not listed above are always
		// delivered.
		if (button != null && !button.activeInHierarchy)
			throw new InvalidOperationException("the button of " + handler + " is hidden");
		// The handler is called with no arguments. An exception inside it arrives wrapped in a
		// TargetInvocationException, which Program unwraps through InnerException.
		method.Invoke(callbacks, null);
		Frame();
	}

	/// <summary>
	/// The rider hits something, as the physics would report: down, unless a shield is on.
	/// </summary>
	public void Crash()
	{
		// A hit sets life to zero, which stops Controller.Update from moving the car. With a
		// shield on, nothing changes.
		if (!GameController.instace.GetPlayerController().IsShielded())
			GameAttribute.gameAttribute.life = 0.0f;
	}

	public string OpenPanels()
	{
		// Lists the panel fields whose objects are shown and drops the five-letter prefix, so
		// panelIni becomes Ini. The order is whatever GetFields returns.
		return string.Join(",", typeof(GUIController).GetFields()
			.Where(f => f.FieldType == typeof(GameObject) && f.Name.StartsWith("panel") && ((GameObject)f.GetValue(gui)).activeInHierarchy)
			.Select(f => f.Name.Substring(5)));
	}

	/// <summary>
	/// What the player sees at a glance.
	/// </summary>
	public string Summary()
	{
		// Program compares this line before and after each command, so every value added here gets
		// printed whenever it changes. Race values appear only while a race is playing.
		return "[" + OpenPanels() + "] coins " + GameData.LoadCoin() + ", bills " + GameData.LoadBill()
			+ ", bike " + shop.GetSelectedCar() + ", skin " + shop.GetSelectedSkin() + ", " + gui.language.text
			+ (gui.panelReward.activeSelf ? ", reward " + gui.reward.text : "")
			+ (GameAttribute.gameAttribute.isPlaying ? ", race " + (int)GameAttribute.gameAttribute.distance + " m, life " + GameAttribute.gameAttribute.life + ", run bills " + GameAttribute.gameAttribute.bill : "")
			+ (Dialog.open.Count > 0 ? ", dialog open" : "") + (GoogleMobileAds.Api.AdScreen.IsOpen ? ", ad open" : "");
	}

	public string State()
	{
		// Adds labels and flags to Summary that Program prints only on request. If a dialog is
		// open, the last one is shown with its title and message.
		return Summary()
			+ "\nsound " + gui.sound.text + ", high score " + gui.highScore.text
			+ "\nimpulses " + gui.impulseAmount.text + ", shields " + gui.shieldAmount.text + ", full multiplies " + gui.fullMultiplyAmount.text
			+ "\nbikes: " + string.Join("; ", gui.carPrices.Select(l => l.text))
			+ "\nskins: " + string.Join("; ", gui.skinPrices.Select(l => l.text))
			+ "\nupgrades: nitro " + gui.nitroBar.text + " " + gui.nitroCost.text + ", magnet " + gui.magnetBar.text + " " + gui.magnetCost.text + ", score " + gui.multScoreBar.text + " " + gui.multScoreCost.text
			+ "\nmissions: " + string.Join("; ", gui.missions.Select(l => l.text))
			+ "\nfree box " + (gui.freeBoxBtt.activeSelf ? "ready" : "not ready") + ", tutorial " + (GameData.LoadTutorial() ? "pending" : "done")
			+ ", no ads " + GameController.instace.noAds + ", coins x2 " + GameController.instace.coinsx2
			+ ", signed in " + AlleTro.Bridge.IsPlayerConnected + ", notifications " + AlleTro.Bridge.notifications.Count
			+ (Dialog.open.Count > 0 ? "\ndialog: " + Dialog.open.Last().title + " | " + Dialog.open.Last().message : "");
	}
}
