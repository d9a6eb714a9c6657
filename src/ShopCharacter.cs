/*
 * Runs the garage, shop and menu staging for the player's cars and skins. It loads unlock flags,
 * upgrade levels and consumable counts from GameData into the serialized CharacterData and
 * SkinData arrays and into private counters. It then spends or grants coins and bills through
 * AddCoins and AddBills, which save each change and refresh the menu totals. Real-money purchases
 * start a store request. A soft-currency purchase the player can't afford opens a dialog offering
 * the first pack, in array order, that covers the cost. Each frame it swings the menu camera and
 * flashes the selected car's lights, until StartAnimation hands the scene over to the race intro.
 */
using UnityEngine;
using System.Collections;
using System;

/// <summary>
/// One scene component that Awake stores in the static instance field. Several methods reach fields
/// through instance rather than this, among them Init, the upgrade methods and the free box checks.
/// </summary>
public class ShopCharacter : MonoBehaviour
{
	/// <summary>
	/// Per-car record edited in the Inspector. Start overwrites name from localization, and Init
	/// overwrites isUnLock and the three levels from saved data, so Inspector values typed into
	/// those fields don't last past Init.
	/// </summary>
	[Serializable]
	public class CharacterData
	{
		public GameObject player;					// game object car reference
		public string name;							// car name to display
		public MeshRenderer skinRenderer;			// mesh renderer of skin car
		/// <summary>
		/// Compared as a float with the integer balance but cast to int when charged or passed to
		/// the top-up dialog. So a price of 99.5 needs 100 coins to pass the check and then charges
		/// 99.
		/// </summary>
		public float price;							// car price
		[HideInInspector]
		public string priceText;					// car price text
		public PriceType priceType;					// type of price: coins, bills, euros
		public bool isUnLock;						// is car unlocked
		/// <summary>
		/// Each level is an index into nitroLevels, magnetLevels or multScoreLevels, and an upgrade
		/// is refused once the level equals that array's length.
		/// </summary>
		public int nitroLevel;						// nitro level
		public int magnetLevel;						// magnet level
		public int multScoreLevel;					// multscore level
		public bool cameraNearer;					// camera nearer flag
		public string achievementId;				// car achievement id
	}

	/// <summary>
	/// Per-skin record; the selected skin's texture is written into the shared skinsMaterial, so
	/// every object using that material changes together.
	/// </summary>
	[Serializable]
	public class SkinData
	{
		public Texture skin;						// skin texture to fill if already unlocked
		public string name;							// skin name to display
		public float price;							// skin price
		[HideInInspector]
		public string priceText;					// skin price text
		public PriceType priceType;					// type of price: coins, bills, euros
		public bool isUnLock;						// is skin unlocked
		public string achievementId;				// skin achievement id

	}

	/// <summary>
	/// Price row for an upgrade level, a consumable or the box; price is an int here, unlike car
	/// and skin prices. The buy methods handle only Coin and Bill, and any other type makes them
	/// return false without charging.
	/// </summary>
	[Serializable]
	public class ItemData
	{
		public int price;							// price
		public PriceType priceType;					// type of price: coins, bills
	}

	public enum PriceType
	{
		Coin = 0,
		Bill = 1,
		Euros = 2
	}

	public enum BoxItem
	{
		Impulse = 0,
		Shield = 1,
		FullMultiply = 2,
		Coin = 3,
		Bill = 4,
		Car = 5,
		Skin = 6,
		Superpack_Coins = 7,
		Superpack_Bills = 8,
	}

	/// <summary>
	/// Result of one UseBox roll; for Car and Skin, amount holds the index of the unlocked car or
	/// skin rather than a quantity.
	/// </summary>
	public class BoxItemInfo
	{
		public BoxItem item;						//object obtained
		public int amount;							//amount of object
	}

	public const string textPurchased = "DONE!";	// purchased text

	/// <summary>
	/// When set, Init resumes each car's AnimatorController and plays its idle state;
	/// StartAnimation and ResetAnimation call CharacterRun whether or not this is set.
	/// </summary>
	public bool charactersWithBones = false;		// characters with bones
	/// <summary>
	/// The one material whose _MainTex SelectSkin replaces with the chosen skin texture.
	/// </summary>
	public Material skinsMaterial;					// skins material

	[Header("CAR DATAS")]
	public SkinData[] skins;						// skin datas
	public CharacterData[] players;					// cars datas

	public GameObject enemyFollow;					// enemy follow car game object
	public ItemData[] nitroLevels;					// nitro levels prices
	public ItemData[] magnetLevels;					// magnet levels prices
	public ItemData[] multScoreLevels;				// mult score levels prices
	public ItemData shield;							// shield price type and amount
	/// <summary>
	/// The three private owned counts mirror saved values: the Add and Use methods change the cache
	/// and save it in the same call, and the Buy methods and UseBox compare them with
	/// GameController's consumibleItemsMax.
	/// </summary>
	private int shieldsOwned;						// shield amount
	public ItemData fullMultiply;					// full multiply price type and amount
	private int fullMultiplysOwned;					// full multiply amount
	public ItemData box;							// box price type and amount
	public ItemData impulse;						// impulse price type and amount
	private int impulsesOwned;						// impulse amount
	/// <summary>
	/// Indexed by absolute mission number, which is the group's first mission plus the offset
	/// passed to BuyMission.
	/// </summary>
	public int[] missionPrice;                      // mission prices

	[Header("ECONOMY DATAS")]
	public int freeCoins;							// coins obtained if user watch a video		
	/// <summary>
	/// maxFreeBoxes caps boxes between resets; freeBoxWaitPeriod is added as minutes to the last
	/// use time and freeBoxResetPeriod as hours to the last reset time.
	/// </summary>
	public int maxFreeBoxes;                        // amount of maximum free boxes per day.
	public int freeBoxWaitPeriod;                   // minutes to wait for next free box.
	public int freeBoxResetPeriod;                  // hours to reset the counter of free boxes.
	/// <summary>
	/// Entry i is granted by the i-th product in the lists of AskForCoinsPackage and
	/// AskForBillsPackage, so the order must match them; BuyPackCoins and BuyPackBills read entries
	/// 0 to 3.
	/// </summary>
	public int[] buyCoinsAmount;					// amount of coins to buy from pack
	public int[] buyBillsAmount;					// amount of bills to buy from pack

	[Header("BUY PACK INI")]
	public int buyPackIniImpulses;					// amount of impulses
	public int buyPackIniShields;					// amount of shields
	public int buyPackIniFullMults;                 // amount of full multipliers

	[Header("SOCIAL STUFF")]
	public int coinsSocialRw;						// coins gained per social networking like and share

	public float startPosZ;							// start position car

	/// <summary>
	/// Set by StartAnimation and ResetAnimation, cleared by EndAnimation, and read through
	/// IsAnimation; enemyAnim works the same way with the enemy methods.
	/// </summary>
	private bool anim = false;						// flag animation car is running
	private bool enemyAnim = false;					// flag animation enemy car is running

	[Header("PLAYING CAMERA")]
	public Vector3 camRot;							// camera rotation
	public float camDespIni;						// camera desp ini
	public float camDistIni;						// camera distance
	public float camDistMax;						// camera max distance
	public float camDistMin;						// camera min distance
	public float camHeight;							// camera height
	public AnimationClip animacionIni;				// camera animation start
	public AnimationClip animacionRace;				// camera animation race

	/// <summary>
	/// While true, Update drives CamSpring; StartAnimation and ResetAnimation clear it and Init
	/// sets it again.
	/// </summary>
	private bool camSpring = true;					// flag spring effect for camera
	private float camDist;							// camara distance var
	private float camDesp;							// camara desp var
	/// <summary>
	/// Direction of the menu camera swing: true moves toward camDistMin, false toward camDistMax.
	/// </summary>
	private bool camCloser;							// camera closer flag
	/// <summary>
	/// Time.time of the last frame the distance changed; the hold at each end of the swing is
	/// measured from it.
	/// </summary>
	private float camUpdateTime;					// camera time flag
	/// <summary>
	/// While true, Update flashes the selected car's police and head lights; StartAnimation clears
	/// it and Init sets it again.
	/// </summary>
	private bool lightsMM = true;					// flag manage lights main menu

	/// <summary>
	/// Index into players for the shown car, read by CamPos, the light flashers, the upgrades and
	/// GetPlayer, so it must stay within players.
	/// </summary>
	private int carIndex;							// car selected index
	private int skinIndex;							// skin selected index

	private Vector3 getMousePos;					// position of mouse
	private string getKeyDir;						// char key pressed

	/// <summary>
	/// Each timer holds the Time.time of that light's last on or off switch, and the flasher
	/// compares the elapsed time with the length of the current phase.
	/// </summary>
	private bool policeLightsOn;					// flag police lights
	private float policeLightsTime;					// timer change beetween  police lights on/off
	private bool headLightsOn;						// flag head lights
	private float headLightsTime;					// timer change beetween head lights on/off

	/// <summary>
	/// Each flag is true from the start of its Use coroutine until it ends, including the time
	/// spent waiting for the consumables panel or pause to close.
	/// </summary>
	private bool usingImpulse;						// flag is using an impulse
	private bool usingShield;						// flag is using a shield
	private bool usingFullMultiply;					// flag is using a full multiply
	[HideInInspector]
	public bool watchingFreeCoins;					// flag the rewarded video is the free coins one

	/// <summary>
	/// Set to true before each real-money store request this class starts, whether from a car, a
	/// skin or a confirmed pack dialog.
	/// </summary>
	[HideInInspector]
	public bool buying;								// flag is buying
	public float buyingEnd;							// flag to check if it's finished buying.

	public GameObject sidewalksBehind;				// sidewalks behind gameobject
	public GameObject buildingsBehind;				// buildings behind gameobject

	public GameObject skinMM;						// character rider main menu reference

	/// <summary>
	/// Init poses these at their first frame; StartAnimation plays all of them together.
	/// </summary>
	public Animation[] bankDoors;					// doors opening anim at play begin
	public Animation[] bankPolices;					// police opening anim at play begin

    public static ShopCharacter instance;			// instance

	/// <summary>
	/// Clears saved progress by category: skins, cars, each car's three upgrade levels plus the
	/// consumable counts, both currencies, no-ads, coins x2 and missions. It writes only GameData,
	/// not the cached arrays or counters, and doesn't flush to disk. Every category but skins is
	/// inside the car loop, so with an empty players array only skins are reset.
	/// </summary>
	private void ResetData(bool resetSkins, bool resetPlayers, bool resetItems, bool coins, bool noAds, bool coinsx2, bool missions)
	{
		for (int i = 0;i < skins.Length;i++)
		{		
			if (resetSkins)
				GameData.SaveUnlockSkin (false, i);
		}

		for (int i = 0; i < players.Length; i++)
		{
			if (resetPlayers)
				GameData.SaveUnlockCar (false, i);
			if (resetItems)
			{
				GameData.SaveNitroLevel (0, i);
				GameData.SaveMagnetLevel (0, i);
				GameData.SaveMultScoreLevel (0, i);
				GameData.SaveImpulses (0);
				GameData.SaveShields (0);
				GameData.SaveFullMultiplys (0);
			}
			if (coins)
			{
				GameData.SaveCoin (0);
				GameData.SaveBill (0);
			}
			if (noAds)
				GameData.SaveNoAds (false);
			if (coinsx2)
				GameData.SaveCoinsx2 (false);
			if (missions)
				Missions.instance.ResetMissions ();
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Awake
	//-------------------------------------------------------------------------------------------------------------------------
	void Awake ()
	{
		// Assigned before anything else, so components whose code runs after this Awake can reach
		// the shop through instance.
		instance = this;

		// init enemy car
		InitEnemyFollow();

		// trick to force sounds to work
		// doors
		for (int i = 0; i < bankDoors.Length; i++)
			bankDoors[i].Stop();

		// polices
		for (int i = 0; i < bankPolices.Length; i++)
			bankPolices[i].Stop(); 

		// turn off player audio source
		for (int i = 0; i < players.Length; i++)
		{
			// Car audio is switched off from the start; nothing in this class turns it back on.
			players[i].player.GetComponent<AudioSource>().enabled = false;
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Start
	//-------------------------------------------------------------------------------------------------------------------------
	void Start ()
	{ 		
		// Names are localized first, then Init loads saved state; Init is public and can be called
		// again later to return the menu to its start state.
		SetNames ();
		Init ();
	}

	/// <summary>
	/// Builds a two-digit term from each slot's 1-based position, so index 0 gives CARS/CAR_01 and
	/// index 11 gives CARS/CAR_12, then stores the translation in name. From index 99 on, the
	/// number has three digits, for example CAR_100.
	/// </summary>
	private void SetNames()
	{
		// Only the first registered language source is consulted for every car and skin term.
		I2.Loc.LanguageSource lang = I2.Loc.LocalizationManager.Sources[0];


		for (int i = 0; i < players.Length; i++)
		{
			string term = "CARS/CAR_";
			int number = i + 1;
			if (number < 10)
			{
				term += "0" + number;
			}
			else
			{
				term += number;
			}
			players[i].name = lang.GetTermTranslation(term);
		}

		for (int i = 0; i < skins.Length; i++)
		{
			string term = "SKINS/SKIN_";
			int number = i + 1;
			if (number < 10)
			{
				term += "0" + number;
			}
			else
			{
				term += number;
			}
			skins[i].name = lang.GetTermTranslation(term);
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Init
	//-------------------------------------------------------------------------------------------------------------------------
	public void Init ()
	{		
		// Init returns the menu to its start state. It reloads every car's lock state and levels
		// and the consumable counts, parks every car at the start, then shows only the saved car,
		// applies the saved skin and places the camera.
		ShowSidewalksBehind();

		//init particles at start
		StartCoroutine (InitParticles ());

		// init flag
		camSpring = true;

		// init player index
		carIndex = GameData.LoadSelectPlayer();
		// The timers restart from now, so the first police flash comes three seconds after Init
		// and the first head light switch after the controller's headLightsOff time.
		policeLightsOn = false;
		policeLightsTime = Time.time;
		headLightsOn = false;
		headLightsTime = Time.time;
		lightsMM = true;

		// Every car is activated for setup, and SelectCar after the loop deactivates all but
		// carIndex.
		for (int i = 0; i < players.Length; i++)
		{
			// init controller variables
			Controller c = players[i].player.GetComponent<Controller>();	
			// Police lights start off and the driving controller is disabled while the car stands
			// in the menu.
			c.TurnPoliceLightsOff();
			c.enabled = false;

			// init players
			players[i].player.SetActive(true);

			// init players charcters
			if (instance.charactersWithBones)
			{
				players[i].player.GetComponent<AnimatorController>().Resume ();
				players[i].player.GetComponent<AnimatorController>().SetPlayerId(i);
				players[i].player.GetComponent<AnimatorController>().PlayerIdle();
			}

			// init players position
			InitPlayerPos(i);

			// init dummy skin
			InitSkinDommy ();

			// player unlocked
			InitUnlockPlayer(i);

			// nitro level players
			InitNitro(i);
			// magnet level players
			InitMagnet(i);
			// mult score level players
			InitMultScore(i);
			// shield level players
			InitShield ();
			// fullmultiply  level players
			InitFullMultiply ();
			// impulse  level players
			InitImpulse ();

		}

		// select current player
		SelectCar(carIndex);

		// If the saved skin index is out of range, SelectSkin leaves the material unchanged while
		// skinIndex keeps the bad value.
		skinIndex = GameData.LoadSelectSkin();

		for (int i = 0; i < skins.Length; i++)
		{
			// Skins are resolved after the car loop; skin 0 is forced unlocked and saved on every
			// Init, like car 0.
			InitUnlockSkin(i);
		}

		SelectSkin(skinIndex);

		// init camera
		camDist = camDistIni;
		camDesp = camDespIni;

		// Rotation is set before CamPos because CamPos offsets the camera along its own forward
		// vector.
		CameraFollow.instace.transform.localRotation = Quaternion.Euler(camRot.x, camRot.y, camRot.z);
		CameraFollow.instace.transform.localPosition = CamPos (CameraFollow.instace.transform.forward);

		// close doors and polices to avoid effect when init
		for (int i = 0; i < bankDoors.Length; i++)
		{
			// Rewind, Play, Sample and Stop apply the clip's first frame at once and leave it
			// stopped, so doors and police hold their start pose until StartAnimation plays them.
			bankDoors[i].Rewind();
			bankDoors[i].Play ();
			bankDoors[i].Sample ();
			bankDoors[i].Stop();
		}

		for (int i = 0; i < bankPolices.Length; i++)
		{
			bankPolices[i].Rewind();
			bankPolices[i].Play ();
			bankPolices[i].Sample ();
			bankPolices[i].Stop();
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	//	player position settings
	//-------------------------------------------------------------------------------------------------------------------------
	public void InitPlayersPos()
	{
		for (int i = 0; i < players.Length; i++)
		{
			InitPlayerPos(i);
		}
	}
	/// <summary>
	/// Start pose on the road: x and y at 0, z at startPosZ, no rotation, all in the parent's local
	/// space.
	/// </summary>
	private void InitPlayerPos(int i)
	{
		players[i].player.transform.localPosition = GetIniPlayerPos ();
		players[i].player.transform.localRotation = GetIniPlayerRot ();
	}

	/// <summary>
	/// Shows the menu rider and restarts its Animator at the state named Ini.
	/// </summary>
	public void InitSkinDommy()
	{
		skinMM.SetActive (true);
		skinMM.GetComponent<Animator> ().Play ("Ini");
	}
	public void DisableSkinDommy()
	{
		skinMM.SetActive (false);
	}

	public void ShopPlayersPos()
	{
		for (int i = 0; i < players.Length; i++)
		{
			ShopPlayerPos(i);
		}
	}
	/// <summary>
	/// Places and turns the car to match the shop pedestal, using GetShopPlayerPos and
	/// GetShopPlayerRot.
	/// </summary>
	private void ShopPlayerPos(int i)
	{
		players[i].player.transform.localPosition = GetShopPlayerPos ();
		players[i].player.transform.localRotation = GetShopPlayerRot ();
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Unlock propeceties settings
	//-------------------------------------------------------------------------------------------------------------------------
	private void InitUnlockSkin(int nskin)
	{
		// Slot 0 is the free default: it is marked unlocked and written to disk every time Init
		// runs. Any other slot is unlocked when its own saved flag or the saved unlock-all flag is
		// set.
		if (nskin == 0)
		{
			skins[nskin].isUnLock = true;
			GameData.SaveUnlockSkin(true, nskin);
			GameData.SaveToDisk();
		}
		else
			skins[nskin].isUnLock = (GameData.LoadUnlockSkin(nskin)) || (GameData.LoadUnlockAllSkins());
	}
	/// <summary>
	/// Same rule as for skins: car 0 is always unlocked and saved, and the others follow their own
	/// flag or the unlock-all-cars flag.
	/// </summary>
	private void InitUnlockPlayer(int nplayer)
	{
		if (nplayer == 0)
		{
			players[nplayer].isUnLock = true;
			GameData.SaveUnlockCar(true, nplayer);
			GameData.SaveToDisk();
		}
		else
			players[nplayer].isUnLock = (GameData.LoadUnlockCar(nplayer)) || (GameData.LoadUnlockAllCars());
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Level settings
	//-------------------------------------------------------------------------------------------------------------------------
	private void InitNitro(int nplayer)
	{
		// Copies the saved level into the cached record. The upgrade methods read the saved level
		// for the price and the cached one for the cap, and then save the cached one, so the two
		// stay equal.
		players[nplayer].nitroLevel = GameData.LoadNitroLevel(nplayer);
	}
	private void InitMagnet(int nplayer)
	{
		players[nplayer].magnetLevel = GameData.LoadMagnetLevel(nplayer);
	}
	private void InitMultScore(int nplayer)
	{
		players[nplayer].multScoreLevel = GameData.LoadMultScoreLevel(nplayer);
	}
	private void InitShield()
	{
		shieldsOwned = GameData.LoadShields();
	}
	private void InitFullMultiply()
	{
		fullMultiplysOwned = GameData.LoadFullMultiplys();
	}

	private void InitImpulse()
	{
		impulsesOwned = GameData.LoadImpulses();
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Particles at first level
	//-------------------------------------------------------------------------------------------------------------------------
	private IEnumerator InitParticles()
	{
		// Time.time counts seconds since the game started. After the first three seconds of play
		// the loop doesn't run at all, and the particles activate inside the StartCoroutine call
		// itself.
		while (Time.time < 3.0f)
		{
			// Waits one step per pass, choosing the kind of wait by whether time is paused.
			if (Time.timeScale == 0.0f)
				yield return new WaitForFixedUpdate();
			else
				yield return 0;
		}
		// Bill particles sit 2.5 units behind the camera on z and dust particles at the camera's
		// z; Update keeps both there every frame.
		GameController.instace.billParticles.SetActive (true);
		GameController.instace.billParticles.transform.position = new Vector3 (GameController.instace.billParticles.transform.position.x, 
			GameController.instace.billParticles.transform.position.y, CameraFollow.instace.transform.position.z - 2.5f);
		GameController.instace.roadParticles.SetActive (true);

		GameController.instace.dustParticles.SetActive (true);
		GameController.instace.dustParticles.transform.position = new Vector3 (GameController.instace.dustParticles.transform.position.x, 
			GameController.instace.dustParticles.transform.position.y, CameraFollow.instace.transform.position.z);
	}


	//-------------------------------------------------------------------------------------------------------------------------
	// Player position settings
	//-------------------------------------------------------------------------------------------------------------------------
	public Vector3 GetIniPlayerPos()
	{
		return new Vector3(0, 0, startPosZ);
	}
	public Quaternion GetIniPlayerRot()
	{
		return Quaternion.Euler(0.0f, 0.0f, 0.0f);
	}

	/// <summary>
	/// Pedestal position nudged 0.2 units along its forward and 0.2 along its up; a pedestal at
	/// (1,0,0) facing +z with up +y gives (1,0.2,0.2).
	/// </summary>
	public Vector3 GetShopPlayerPos()
	{
		return GUIController.instance.pedestal3D.transform.position + 
			GUIController.instance.pedestal3D.transform.forward * 0.2f +
			GUIController.instance.pedestal3D.transform.up * 0.2f;
	}
	public Quaternion GetShopPlayerRot()
	{
		return GUIController.instance.pedestal3D.transform.rotation;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Update
	//-------------------------------------------------------------------------------------------------------------------------
	void Update ()
	{
		// The camera swing and light flashing act only while their flags are set; the particle
		// tracking below runs every frame, in the menu and during play.
		CamSpring ();
		if (lightsMM)
		{
			PlayerPoliceLights ();
			PlayerHeadLights();
		}

		GameController.instace.billParticles.transform.position = new Vector3(GameController.instace.billParticles.transform.position.x, 
			GameController.instace.billParticles.transform.position.y, CameraFollow.instace.transform.position.z - 2.5f);
		GameController.instace.dustParticles.transform.position = new Vector3(GameController.instace.dustParticles.transform.position.x, 
			GameController.instace.dustParticles.transform.position.y, CameraFollow.instace.transform.position.z);
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// camara movement
	//-------------------------------------------------------------------------------------------------------------------------
	private void CamSpring()
	{
		if (camSpring)
		{	
			// The per-frame step is scaled by the device's pixel size: 0.0005 / 0.5 gives 0.001
			// units each frame. The step is applied per frame, not per second, so swing speed
			// follows the frame rate.
			float pixelAjust = 0.0005f / GUIResolution.instance.GetDevice().pixelSize;
			// Seconds the camera holds at each end of its swing before turning.
			float wait = 2.0f;

			// closer or further
			if (camCloser)
			{
				// closer
				if (camDist > camDistMin)
				{
					// camUpdateTime follows the last moving frame, so the hold starts once the
					// limit is passed. With min 4, max 6 and a step of 0.001, each leg takes 2000
					// frames, then the camera rests two seconds.
					camDist -= pixelAjust;
					camUpdateTime = Time.time;
				}
				else
				{
					// see if has to wait
					if(Time.time - camUpdateTime > wait)
					{
						camCloser = false;
					}
				}
			}
			else
			{
				// further
				if (camDist < camDistMax)
				{
					camDist += pixelAjust;
					camUpdateTime = Time.time;

				}
				else
				{
					// see if has to wait
					if(Time.time - camUpdateTime > wait)
						camCloser = true;				
				}
			}

			// Recomputed every frame so the camera keeps following the selected car while the
			// distance changes.
			CameraFollow.instace.transform.position =  CamPos(CameraFollow.instace.transform.forward);
		}
	}

	/// <summary>
	/// Car x and z at camHeight, pulled back along the camera's forward by camDist and shifted on
	/// world z by camDesp. For example, a car at (0,0,10), camHeight 3, forward (0,0,1), camDist 5
	/// and camDesp 1 give (0,3,6).
	/// </summary>
	private Vector3 CamPos(Vector3 camForward)
	{
		return new Vector3(players[carIndex].player.transform.position.x, 
			camHeight,
			players[carIndex].player.transform.position.z) -
			camForward * camDist +
			Vector3.forward * camDesp;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Players
	//-------------------------------------------------------------------------------------------------------------------------
	public bool AllPlayersUnlocked()
	{
		for (int i = 0; i < players.Length; i++)
		{
			if (!IsPlayerUnlocked(i))
				return false;
		}
		return true;
	}

	/// <summary>
	/// Euros-priced cars are skipped, so a false result means a car is still left for coins, bills
	/// or boxes; UseBox relies on that before searching for one.
	/// </summary>
	public bool AllNonRealMoneyPlayerUnlocked()
	{
		for (int i = 0; i < players.Length; i++)
		{
			if ((players[i].priceType != PriceType.Euros) && !IsPlayerUnlocked(i))
				return false;
		}
		return true;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Skins
	//-------------------------------------------------------------------------------------------------------------------------
	public bool AllSkinsUnlocked()
	{
		for (int i = 0; i < skins.Length; i++)
		{
			if (!IsSkinUnlocked(i))
				return false;
		}
		return true;
	}

	public bool AllNonRealMoneySkinsUnlocked()
	{
		for (int i = 0; i < skins.Length; i++)
		{
			if ((skins[i].priceType != PriceType.Euros) && !IsSkinUnlocked(i))
				return false;
		}
		return true;
	}

	public bool IsCurrentPlayerUnlocked()
	{
		return IsPlayerUnlocked(carIndex);
	}

	public bool IsCurrentSkinUnlocked()
	{
		return IsSkinUnlocked(skinIndex);
	}

	/// <summary>
	/// No bounds check; index must be within players, and IsSkinUnlocked has the same rule for
	/// skins.
	/// </summary>
	public bool IsPlayerUnlocked(int index)
	{
		return players[index].isUnLock;
	}

	public bool IsSkinUnlocked(int index)
	{
		return skins[index].isUnLock;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Buy stuff
	// select if unlocked, unlock and select if coins or info messages, purchase item if selected with real money
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyCar(int index)
	{
		// An owned car is selected and saved as current. A coin or bill car is bought if the
		// balance covers its price, otherwise the top-up dialog opens. A real-money car only
		// starts a store request, and this method doesn't unlock it.
		if (players[index].isUnLock)
		{
			// is already unlocked, so select
			carIndex = index;
			GameData.SaveSelectPlayer(carIndex);
			// price to none
			GUIController.instance.ShowCarPrices();
			SelectCar(carIndex);
		}
		else
		{
			if (players[index].priceType == PriceType.Coin)
			{
				//coins
				if (GameData.LoadCoin() >= players[index].price)
				{
					// The price is negated and cast, so AddCoins subtracts it; the balance was
					// checked first, so it can't drop below zero here.
					AddCoins((int)-players[index].price);	
					// alert we got a new car
					UnlockCar(index, true);
				}
				else
					AskForCoinsPackage((int)players[index].price);
			}
			else if (players[index].priceType == PriceType.Bill)
			{
				//bills
				if (GameData.LoadBill() >= players[index].price)
				{
					AddBills((int)-players[index].price);	
					// alert we got a new car
					UnlockCar(index, true);
				}
				else
					AskForBillsPackage((int)players[index].price);
			}
			else if (players[index].priceType == PriceType.Euros)
			{
				buying = true;
				AlleTro.Bridge.buyProduct(AppEventHandler.GetPlayerId(index));
			}
		}
	}

	public void BuySkin(int index)
	{
		// Same three outcomes as BuyCar, applied to skins, the saved skin selection and the skin
		// store ids.
		if (skins[index].isUnLock)
		{
			// is already unlocked, so select
			skinIndex = index;
			GameData.SaveSelectSkin(skinIndex);
			// price to none
			GUIController.instance.ShowSkinPrices();
			SelectSkin(skinIndex);
		}
		else
		{
			if (skins[index].priceType == PriceType.Coin)
			{
				//coins
				if (GameData.LoadCoin() >= skins[index].price)
				{
					AddCoins((int)-skins[index].price);	
					// alert we got a new skin
					UnlockSkin(index, true);
				}
				else
					AskForCoinsPackage((int)skins[index].price);
			}
			else if (skins[index].priceType == PriceType.Bill)
			{
				//bills
				if (GameData.LoadBill() >= skins[index].price)
				{
					AddBills((int)-skins[index].price);
					// alert we got a new skin
					UnlockSkin(index, true);
				}
				else
					AskForBillsPackage((int)skins[index].price);
			}
			else if (skins[index].priceType == PriceType.Euros)
			{
				buying = true;
				AlleTro.Bridge.buyProduct(AppEventHandler.GetSkinId(index));
			}
		}
	}

	public void SelectCar(int index)
	{
		// An out-of-range index returns without changing anything, which after Init's loop leaves
		// every car active; otherwise only the car at index stays active.
		if (index < 0 || index >= players.Length)
			return;

		for (int i = 0; i < players.Length; i++)
		{
			if (i == index)
				players[i].player.SetActive(true); else players[i].player.SetActive(false);
		}
	}

	public void SelectSkin(int index)
	{
		// Changes the shared material rather than any one renderer, so every object using
		// skinsMaterial shows the new texture; an out-of-range index leaves it as it was.
		if (index < 0 || index >= skins.Length)
			return;

		for (int i = 0; i < skins.Length; i++)
		{
				skinsMaterial.SetTexture("_MainTex", skins[index].skin);
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Unlock
	//-------------------------------------------------------------------------------------------------------------------------
	public void UnlockCarBox(int index)
	{
		// Records that this car came from a box, in a flag separate from the purchase flag, then
		// unlocks and selects it like a purchase.
		GameData.SaveUnlockCarBox(true, index);
		UnlockCar (index, true); 
	}

	public void UnlockSkinBox(int index)
	{
		GameData.SaveUnlockSkinBox(true, index);
		UnlockSkin (index, true);
	}

	public void UnlockCar(int index, bool autoselect)
	{
		// Cached and saved flags change together so IsPlayerUnlocked and the next Init agree. With
		// autoselect the car becomes current and its index is saved. Every path plays the buy
		// sound, flushes to disk and logs an event with the 1-based car number.
		players[index].isUnLock = true;

		// save data
		GameData.SaveUnlockCar(true, index);
		if (autoselect)
		{
			carIndex = index;
			GameData.SaveSelectPlayer(carIndex);
			// price to none
			GUIController.instance.ShowCarPrices();
			SelectCar(carIndex);
		}
		SoundManager.instance.PlayingSound("BuyClic");
		GameData.SaveToDisk();
		AlleTro.Bridge.logEventGoogleAnalytics("Car Purchased", "Car " + (index + 1));
	}
	public void UnlockSkin(int index, bool autoselect)
	{
		skins[index].isUnLock = true;

		// save data
		GameData.SaveUnlockSkin(true, index);
		if (autoselect)
		{
			skinIndex = index;
			GameData.SaveSelectSkin(skinIndex);
			// price to none
			GUIController.instance.ShowSkinPrices();
			SelectSkin(skinIndex);
		}
		SoundManager.instance.PlayingSound("BuyClic");
		GameData.SaveToDisk();
		AlleTro.Bridge.logEventGoogleAnalytics("Skin Purchased", "Skin " + (index + 1));
	}

	/// <summary>
	/// Relocks the car in memory and on disk. If the unlock-all-cars flag is still saved, the next
	/// Init unlocks it again.
	/// </summary>
	public void RefundCar(int index)
	{		
		Debug.Log("ISREFUNDINGCAR");
		players[index].isUnLock = false;

		// save data
		GameData.SaveUnlockCar(false, index);
		GameData.SaveToDisk();
	}
	public void RefundSkin(int index)
	{		
		skins[index].isUnLock = false;

		// save data
		GameData.SaveUnlockSkin(false, index);
		GameData.SaveToDisk();
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Mission
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyMission(int nMission)
	{
		// update mission index
		int nm = Missions.instance.GetFirstMissionInGroup() + nMission;

		// coins type
		if (GameData.LoadCoin() >= missionPrice[nm])
		{
			// nMission is relative to the current group: a group starting at 6 with nMission 2
			// gives nm 8, so missionPrice[8] is charged. Missions are paid only in coins, and the
			// logged label uses nm + 1.
			AddCoins(-missionPrice[nm]);
			// set the mission as done
			GameData.SaveMissionDone(nm, true);

			// update in gui
			GUIController.instance.UpdateMissions();
			SoundManager.instance.PlayingSound("BuyClic");
			AlleTro.Bridge.logEventGoogleAnalytics("Mission Purchased", "Mission: " + (nm + 1));
			GameData.SaveToDisk();
		}
		else
			AskForCoinsPackage (missionPrice[nm]);
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Buy packages
	//-------------------------------------------------------------------------------------------------------------------------
	private void AskForCoinsPackage(int price)
	{
		// The shortfall shown to the player. For example, a price of 1000 with 300 coins
		// owned gives 700.
		int shortfall = price - GameData.LoadCoin();
		// Product ids in the same order as buyCoinsAmount; entry i of one must describe entry i of
		// the other.
		string[] coinsProds = new string [] {"com.alletro.dirtbikeexplorationracing.stackofcoins",
											"com.alletro.dirtbikeexplorationracing.pileofcoins",
											"com.alletro.dirtbikeexplorationracing.vaultofcoins",
											"com.alletro.dirtbikeexplorationracing.mountainofcoins"};

		// Picks the first pack, in array order, whose amount plus the balance reaches price, then
		// stops. With price 1000, balance 300 and amounts 500 then 1500, the first gives 800, too
		// few, so the second is offered. If none suffices, nothing is shown.
		for (int i = 0; i < buyCoinsAmount.Length; i++)
		{
			if (GameData.LoadCoin () + buyCoinsAmount[i] >= price) {
				// With the store ready, a confirm dialog shows shortfall, pack size and localized
				// price, and the product id is saved for OnBuyMoreCoinsDialogComplete. Otherwise a
				// store load starts and an info dialog shows only the shortfall.
				if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
					Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_03"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_04") + shortfall.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_05") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_06") + buyCoinsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_07") + 
						AlleTro.Bridge.getProductLocalizedPrice(coinsProds[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_08"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
					GameData.SavePackageToBuy(coinsProds[i]);
					d.OnComplete += OnBuyMoreCoinsDialogComplete;
					break;
				} else {
					AlleTro.Bridge.loadStore();
					Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_15"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_16") + shortfall.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_17") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_18"));
					break;
				}
			}
		}
	}

	/// <summary>
	/// Same flow as AskForCoinsPackage for bills, with its own texts and products; it shares the
	/// completion handler because that handler reads the saved product id, not the currency.
	/// </summary>
	private void AskForBillsPackage(int price)
	{
		int shortfall = price - GameData.LoadBill();
		string[] billsProds = new string [] {"com.alletro.dirtbikeexplorationracing.bunchofnuts",
											"com.alletro.dirtbikeexplorationracing.heapofnuts",
											"com.alletro.dirtbikeexplorationracing.crateofnuts",
											"com.alletro.dirtbikeexplorationracing.mountainofbills"};
		for (int i = 0; i < buyBillsAmount.Length; i++)
		{
			if (GameData.LoadBill () + buyBillsAmount[i] >= price) {
				if (AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
					Dialog d = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") + shortfall.ToString() + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12") +  buyBillsAmount[i].ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") + 
						AlleTro.Bridge.getProductLocalizedPrice(billsProds[i]) + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
					GameData.SavePackageToBuy(billsProds[i]);
					d.OnComplete += OnBuyMoreCoinsDialogComplete;
					break; 
				} else {
					AlleTro.Bridge.loadStore();
					Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") + shortfall.ToString() + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") + 
						Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
					break;
				}
			}
		}
	}

	/// <summary>
	/// On a true result, marks a purchase in progress and buys whichever product id the dialog's
	/// opener saved last.
	/// </summary>
	private void OnBuyMoreCoinsDialogComplete(bool result) {
		if (result) {
			instance.buying = true;
			AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Level stuff
	//-------------------------------------------------------------------------------------------------------------------------
	public bool UpgradeNitro()
	{
		// The saved level picks the price row, clamped so it never passes the last row. With four
		// rows, level 2 pays row 2 and becomes 3. At level 4 row 3 is priced but the cap check
		// fails, so nothing is charged; if the balance is short, the top-up dialog still opens.
		int level = GameData.LoadNitroLevel(carIndex);
		if (level >= instance.nitroLevels.Length)
			level = instance.nitroLevels.Length - 1;

		// coins bought
		if (nitroLevels[level].priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= nitroLevels[level].price)
			{							
				// The cap uses the cached level, which InitNitro and the save below keep equal to
				// the saved one.
				if (players[carIndex].nitroLevel < nitroLevels.Length)
				{
					AddCoins(-nitroLevels[level].price);
					players[carIndex].nitroLevel++;	
					GameData.SaveNitroLevel(players[carIndex].nitroLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Car: " + carIndex + " - Level: " + players[carIndex].nitroLevel);

					return true;
				}
			} else if (GameData.LoadCoin() < nitroLevels[level].price) {
				AskForCoinsPackage(nitroLevels[level].price);
			}
		}
		// bills bought
		else if (nitroLevels[level].priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= nitroLevels[level].price)
			{					
				if (players[carIndex].nitroLevel < nitroLevels.Length)
				{
					AddBills(-nitroLevels[level].price);
					players[carIndex].nitroLevel++;	
					GameData.SaveNitroLevel(players[carIndex].nitroLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "Nitro", "Car: " + carIndex + " - Level: " + players[carIndex].nitroLevel);

					return true;
				}
			} else if (GameData.LoadBill() < nitroLevels[level].price) {
				AskForBillsPackage(nitroLevels[level].price);
			}
		}
		// Reached on a short balance, at the cap, or for a row priced in anything but coins or
		// bills.
		return false;
	}

	public bool UpgradeMagnet()
	{	
		// Same rules as UpgradeNitro, applied to magnetLevels and each car's magnet level.
		int level = GameData.LoadMagnetLevel(carIndex);
		if (level >= instance.magnetLevels.Length)
			level = instance.magnetLevels.Length - 1;

		// coins bought
		if (magnetLevels[level].priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= magnetLevels[level].price)
			{						
				if (players[carIndex].magnetLevel < magnetLevels.Length)
				{
					AddCoins(-magnetLevels[level].price);
					players[carIndex].magnetLevel++;	
					GameData.SaveMagnetLevel(players[carIndex].magnetLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Car: " + carIndex + " - Level: " + players[carIndex].magnetLevel);

					return true;
				}
			} else if (GameData.LoadCoin() < magnetLevels[level].price) {
				AskForCoinsPackage(magnetLevels[level].price);
			}
		}
		// bills bought
		else if (magnetLevels[level].priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= magnetLevels[level].price)
			{					
				if (players[carIndex].magnetLevel < magnetLevels.Length)
				{
					AddBills(-magnetLevels[level].price);
					players[carIndex].magnetLevel++;	
					GameData.SaveMagnetLevel(players[carIndex].magnetLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "Magnet", "Car: " + carIndex + " - Level: " + players[carIndex].magnetLevel);

					return true;
				}
			} else if (GameData.LoadBill() < magnetLevels[level].price) {
				AskForBillsPackage(magnetLevels[level].price);
			}
		}

		return false;
	}

	public bool UpgradeMultScore()
	{
		// Same rules as UpgradeNitro, applied to multScoreLevels; analytics logs it under the
		// ScoreX2 label.
		int level = GameData.LoadMultScoreLevel(carIndex);
		if (level >= instance.multScoreLevels.Length)
			level = instance.multScoreLevels.Length - 1;

		// coins bought
		if (multScoreLevels[level].priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= multScoreLevels[level].price)
			{						
				if (players[carIndex].multScoreLevel < multScoreLevels.Length)
				{
					AddCoins(-multScoreLevels[level].price);

					players[carIndex].multScoreLevel++;	
					GameData.SaveMultScoreLevel(players[carIndex].multScoreLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Car: " + carIndex + " - Level: " + players[carIndex].multScoreLevel);

					return true;
				}
			} else if (GameData.LoadCoin() < multScoreLevels[level].price) {
				AskForCoinsPackage(multScoreLevels[level].price);
			}
		}
		// bills bought
		else if (multScoreLevels[level].priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= multScoreLevels[level].price)
			{					
				if (players[carIndex].multScoreLevel < multScoreLevels.Length)
				{
					AddBills(-multScoreLevels[level].price);
					players[carIndex].multScoreLevel++;	
					GameData.SaveMultScoreLevel(players[carIndex].multScoreLevel, carIndex);

					// update in gui
					GUIController.instance.SetUpgradeItemsCost();
					GameData.SaveToDisk();
					AlleTro.Bridge.logEventGoogleAnalytics("Item Upgraded", "ScoreX2", "Car: " + carIndex + " - Level: " + players[carIndex].multScoreLevel);

					return true;
				}
			} else if (GameData.LoadBill() < multScoreLevels[level].price) {
				AskForBillsPackage(multScoreLevels[level].price);
			}
		}

		return false;
	}

	/// <summary>
	/// Only takes the price and returns true when paid; the reward comes from UseBox, which this
	/// method doesn't call.
	/// </summary>
	public bool BuyBox()
	{
		// coins bought
		if (box.priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= box.price)
			{
				AddCoins(-box.price);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Box");
				return true;
			} else if (GameData.LoadCoin() < box.price) {
				AskForCoinsPackage(box.price);
			}
		}
		// bills bought
		else if (box.priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= box.price)
			{					
				AddBills(-box.price);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Box");
				return true;
			} else if (GameData.LoadBill() < box.price) {
				AskForBillsPackage(box.price);
			}
		}
		return false;
	}

	public BoxItemInfo UseBox()
	{ 
		// update missions
		if (Missions.instance.IsMissionKeyActive("USE_MAGIC_BOX"))
		{
			// The mission counter for opened boxes advances only while that mission key is active,
			// and is saved at once.
			Missions.instance.totalMagicBoxes++;
			GameData.SaveTotalMagicBoxes(Missions.instance.totalMagicBoxes);
			GameData.SaveToDisk();
		}

		BoxItemInfo bi = new BoxItemInfo();

		// rParam is a float from 0 to 101 and rParamS an int from 0 to 99, each drawn once and
		// shared by all branches.
		float rParam = UnityEngine.Random.Range(0f, 101f);
		int rParamS = UnityEngine.Random.Range(0, 100);

		// Branches are tested in order on one roll, so a capped consumable passes its band on.
		// rParam 10 with shields at consumibleItemsMax gives impulses if those are under the cap,
		// else full multiplies, else coins. Uncapped bands: below 25 shield, 25 to 40 impulse, 40
		// to 55 full multiply, 55 to 92.5 coins.
		if ((rParam < 25f) && (shieldsOwned < GameController.instace.consumibleItemsMax))
		{
			bi.item = BoxItem.Shield;
			// Quantity from rParamS: 0 to 44 gives 1, 45 to 69 gives 2, 70 to 84 gives 3, 85 to 94
			// gives 4, 95 to 99 gives 5, so a single item comes 45 times in 100.
			if (rParamS < 45)
				bi.amount = 1;
			else if (rParamS < 70)
				bi.amount = 2;
			else if (rParamS < 85)
				bi.amount = 3;
			else if (rParamS < 95)
				bi.amount = 4;
			else 
				bi.amount = 5;
			AddShields(bi.amount);
		}
		else if ((rParam < 40f) && (impulsesOwned < GameController.instace.consumibleItemsMax))
		{
			bi.item = BoxItem.Impulse;
			if (rParamS < 45)
                bi.amount = 1;
			else if (rParamS < 70)
				bi.amount = 2;
			else if (rParamS < 85)
				bi.amount = 3;
			else if (rParamS < 95)
				bi.amount = 4;
			else 
				bi.amount = 5;
			AddImpulses(bi.amount);
		}
		else if ((rParam < 55f) && (fullMultiplysOwned < GameController.instace.consumibleItemsMax))
		{
			bi.item = BoxItem.FullMultiply;
			if (rParamS < 45)
                bi.amount = 1;
			else if (rParamS < 70)
				bi.amount = 2;
			else if (rParamS < 85)
				bi.amount = 3;
			else if (rParamS < 95)
				bi.amount = 4;
			else 
				bi.amount = 5;
			AddFullMultiplys(bi.amount);
		}
        else if (rParam < 92.5)
		{
			// Coins use the same rParamS bands, giving 200, 500, 1000, 2500 or 5000.
			bi.item = BoxItem.Coin;
			if (rParamS < 45)
				bi.amount = 200;
			else if (rParamS < 70)
				bi.amount = 500;
			else if (rParamS < 85)
				bi.amount = 1000;
			else if (rParamS < 95)
				bi.amount = 2500;
			else 
				bi.amount = 5000;
            AddCoins(bi.amount);
		}
		else if (rParam < 97.5)
		{
			// Bills use the same rParamS bands, giving 1, 3, 5, 7 or 10.
			bi.item = BoxItem.Bill;
			if (rParamS < 45)
                bi.amount = 1;
			else if (rParamS < 70)
				bi.amount = 3;
			else if (rParamS < 85)
				bi.amount = 5;
			else if (rParamS < 95)
				bi.amount = 7;
			else 
				bi.amount = 10;
            AddBills(bi.amount);
		}
		else if (rParam < 98.5 && !AllNonRealMoneyPlayerUnlocked())
		{
			// Taken for rParam 97.5 to 98.5 only while a locked car not priced in euros exists,
			// which is why the retry loop below always ends: it draws random indices until it hits
			// such a car. Otherwise the roll falls through to the skin branch and the superpacks.
			bi.item = BoxItem.Car;
            int r = 0;
            do
            {
                r = UnityEngine.Random.Range(0, players.Length);
            }
            while(players[r].priceType == PriceType.Euros || IsPlayerUnlocked(r));
			// The car is unlocked and selected at once, and its index is returned in amount.
			UnlockCarBox(r);
            bi.amount = r;
		}
		else if (rParam < 99.5 && !AllNonRealMoneySkinsUnlocked())
		{
			// Same as the car branch for rParam up to 99.5, with skins and UnlockSkinBox.
			bi.item = BoxItem.Skin;
            int r = 0;
            do
            {
                r = UnityEngine.Random.Range(0, skins.Length);
            }
            while(skins[r].priceType == PriceType.Euros || IsSkinUnlocked(r));
			UnlockSkinBox(r);
            bi.amount = r;
		}
		else if (rParam < 99.75f)
		{
			// Covers rParam 99.5 to 99.75, and lower rolls whose car or skin branch was skipped
			// because nothing was left to unlock.
			bi.item = BoxItem.Superpack_Coins;
			bi.amount = 50000;
            AddCoins(bi.amount);
		}
        else
        {
            // Every roll from 99.75 up to the top of 101 lands here.
            bi.item = BoxItem.Superpack_Bills;
            bi.amount = 100;
            AddBills(bi.amount);
        }

		return bi;
	}
		
	//-------------------------------------------------------------------------------------------------------------------------
	// Impulse 
	//-------------------------------------------------------------------------------------------------------------------------
	public bool BuyImpulse()
	{		
		// Refused before any price check when the count is at the cap, so no top-up dialog opens
		// in that case.
		if (impulsesOwned >= GameController.instace.consumibleItemsMax)
			return false;

		// coins bought
		if (impulse.priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= impulse.price)
			{
				AddCoins(-impulse.price);
				AddImpulses (1);

				// The logged count is the one after adding the new impulse.
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);
				return true;
			} else if (GameData.LoadCoin() < impulse.price) {				
				AskForCoinsPackage(impulse.price);
			}
		}
		// bills bought
		else if (impulse.priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= impulse.price)
			{
				AddBills(-impulse.price);
				AddImpulses(1);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Impulse", "Owned: " + impulsesOwned);
				return true;
			} else if (GameData.LoadBill() < impulse.price) {
				AskForBillsPackage(impulse.price);
			}
		}

		return false;
	}

	/// <summary>
	/// Negative amounts are accepted and subtract; cache, save, disk flush and HUD count change
	/// together.
	/// </summary>
	public void AddImpulses(int amount)
	{
		impulsesOwned += amount;
		GameData.SaveImpulses(impulsesOwned);
		GameData.SaveToDisk();
		// update in gui
		GUIController.instance.SetImpulseAmount(impulsesOwned);
	}

	public IEnumerator UseImpulse()
	{
		// Raised before the wait so UseShield, which waits on IsUsingImpulse, holds back until
		// this coroutine ends.
		usingImpulse = true;
		if (instance.GetImpulsesOwned() > 0)
		{
			// Spending waits while the consumables panel is open or the game is paused.
			while(GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause)
			{
				if (Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}

			AlleTro.Bridge.logEventGoogleAnalytics("Item Used", "Impulse", "Owned: " + impulsesOwned);
			impulsesOwned--;
			GameData.SaveImpulses(impulsesOwned);
			// update in gui
			GUIController.instance.SetImpulseAmount(impulsesOwned);
			GameData.SaveToDisk();

			// update missions
			if (Missions.instance.IsMissionKeyActive("USE_IMPULSE"))
				Missions.instance.totalImpulses++;

			// The impulse fires on the current player controller after the new count is saved.
			GameController.instace.GetPlayerController().Impulse();
		}
		// One more frame passes before the flag drops, so a shield queued in the same frame still
		// waits.
		if (Time.timeScale == 0.0f)
			yield return new WaitForFixedUpdate();
		else
			yield return 0;
		usingImpulse = false;
	}

	public bool IsUsingImpulse()
	{
		return usingImpulse;
	}

	public void SetImpulsesOwned(int num)
	{
		impulsesOwned = num;
	}

	public int GetImpulsesOwned()
	{
		return impulsesOwned;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Shield 
	//-------------------------------------------------------------------------------------------------------------------------
	public bool BuyShield()
	{
		// Same flow as BuyImpulse, with the shield price, count and cap.
		if (shieldsOwned >= GameController.instace.consumibleItemsMax)
			return false;

		// coins bought
		if (shield.priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= shield.price)
			{				
				AddCoins(-shield.price);
				AddShields(1);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);
				return true;
			} else if (GameData.LoadCoin() < shield.price) {				
				AskForCoinsPackage(shield.price);
			}
		}
		// bills bought
		else if (shield.priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= shield.price)
			{
				AddBills(-shield.price);
				AddShields(1);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Shield", "Owned: " + shieldsOwned);
				return true;
			} else if (GameData.LoadBill() < shield.price) {
				AskForBillsPackage(shield.price);
			}
		}

		return false;
	}
	public void AddShields(int amount)
	{
		shieldsOwned += amount;
		GameData.SaveShields(shieldsOwned);
		GameData.SaveToDisk();
		// update in gui
		GUIController.instance.SetShieldAmount(shieldsOwned);
	}

	public IEnumerator UseShield()
	{
		usingShield = true;
		// In the tutorial the shield fires without spending or saving a shield; only the HUD count
		// is refreshed.
		if (GameController.instace.IsDoingTutorial())
		{
			GUIController.instance.SetShieldAmount (shieldsOwned);
			GameController.instace.GetPlayerController().Shield();
		}
		else if (instance.GetShieldsOwned() > 0)
		{
			// Besides panel and pause, waits while an impulse coroutine runs, so a shield isn't
			// spent during one.
			while(GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause
				|| IsUsingImpulse())
			{
				if (Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}

			AlleTro.Bridge.logEventGoogleAnalytics("Item Used", "Shield", "Owned: " + shieldsOwned);
			shieldsOwned--;
			GameData.SaveShields(shieldsOwned);
			// update in gui
			GUIController.instance.SetShieldAmount(shieldsOwned);
			GameData.SaveToDisk();

			// update missions
			if (Missions.instance.IsMissionKeyActive("USE_SHIELD"))
				Missions.instance.totalShields++;

			GameController.instace.GetPlayerController().Shield();
		}
		// Unlike UseImpulse, the flag drops in the same frame the shield fires.
		usingShield = false;
	}

	public bool IsUsingShield()
	{
		return usingShield;
	}

	public void SetShieldsOwned(int num)
	{
		shieldsOwned = num;
	}
	public int GetShieldsOwned()
	{
		return shieldsOwned;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// FullMultiply 
	//-------------------------------------------------------------------------------------------------------------------------
	public bool BuyFullMultiply()
	{
		// Same flow as BuyImpulse, with the full multiply price, count and cap.
		if (fullMultiplysOwned >= GameController.instace.consumibleItemsMax)
			return false;

		// coins bought
		if (fullMultiply.priceType == PriceType.Coin)
		{		
			if (GameData.LoadCoin() >= fullMultiply.price)
			{				
				AddCoins(-fullMultiply.price);
				AddFullMultiplys(1);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);
				return true;
			} else if (GameData.LoadCoin() < fullMultiply.price) {				
				AskForCoinsPackage(fullMultiply.price);
			}
		}
		// bills bought
		else if (fullMultiply.priceType == PriceType.Bill)
		{		
			if (GameData.LoadBill() >= fullMultiply.price)
			{
				AddBills(-fullMultiply.price);
				AddFullMultiplys(1);
				AlleTro.Bridge.logEventGoogleAnalytics("Item Bought", "Full Multiply", "Owned: " + fullMultiplysOwned);
				return true;
			} else if (GameData.LoadBill() < fullMultiply.price) {
				AskForBillsPackage(fullMultiply.price);
			}
		}

		return false;
	}
	public void AddFullMultiplys(int amount)
	{		
		fullMultiplysOwned += amount;
		GameData.SaveFullMultiplys(fullMultiplysOwned);
		GameData.SaveToDisk();
		// update in gui
		GUIController.instance.SetFullMultiplyAmount(fullMultiplysOwned);
	}

	public IEnumerator UseFullMultiply()
	{
		usingFullMultiply = true;
		// Same flow as UseImpulse, without waiting on impulses and without the extra frame before
		// the flag clears.
		if (instance.GetFullMultiplysOwned() > 0)
		{			
			while(GUIController.instance.IsPanelConsumibles() || GameAttribute.gameAttribute.pause)
			{
				if (Time.timeScale == 0.0f)
					yield return new WaitForFixedUpdate();
				else
					yield return 0;
			}
			AlleTro.Bridge.logEventGoogleAnalytics("Item Used", "Full Multiply", "Owned: " + fullMultiplysOwned);
			fullMultiplysOwned--;
			GameData.SaveFullMultiplys(fullMultiplysOwned);
			// update in gui
			GUIController.instance.SetFullMultiplyAmount(fullMultiplysOwned);
			GameData.SaveToDisk();

			// update missions
			if (Missions.instance.IsMissionKeyActive("USE_FULLMULTIPLY"))
				Missions.instance.totalFullMultiplys++;

			GameController.instace.GetPlayerController().FullMultiply();
		}
		usingFullMultiply = false;
	}

	public bool IsUsingFullMultiply()
	{
		return usingFullMultiply;
	}

	public void SetFullMultiplysOwned(int num)
	{
		fullMultiplysOwned = num;
	}
	public int GetFullMultiplysOwned()
	{
		return fullMultiplysOwned;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Enemy follow
	//-------------------------------------------------------------------------------------------------------------------------
	private void InitEnemyFollow()
	{
		// Gives the chaser a fixed object name and disables its ControllerEnemyFollow.
		enemyFollow.name = "EnemyFollow";
		enemyFollow.GetComponent<ControllerEnemyFollow>().enabled = false;
	}

	/// <summary>
	/// Shows the chaser five units behind its parent's origin with no rotation, and marks the enemy
	/// intro as running until EndEnemyAnimation.
	/// </summary>
	public void StartEnemyAnimation()
	{		
		enemyAnim = true;	

		// enemy car
		enemyFollow.SetActive(true);

		StopCoroutine("WaitInput");
		StopCoroutine("MoveToCar");

		enemyFollow.transform.localPosition = new Vector3(0.0f, 0.0f, -5.0f);
		enemyFollow.transform.localRotation = Quaternion.Euler(0.0f, 0.0f, 0.0f);
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Animation car at start
	//-------------------------------------------------------------------------------------------------------------------------
	public void StartAnimation()
	{
		// Hands the scene from menu to race intro: camera swing and light flashing stop, every
		// coroutine on this component is stopped, including a pending InitParticles, head lights
		// follow day or night, and camera, doors and police play their intros.
		anim = true;

		camSpring = false;
		lightsMM = false;

		StopAllCoroutines();


		// palce player car and lights off
		players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff();
		// CharacterRun is called whether or not charactersWithBones is set, so the selected car
		// needs an AnimatorController here.
		players[carIndex].player.GetComponent<AnimatorController> ().CharacterRun();

		if (SettingMaterial.instance.IsNight ()) {
			players[carIndex].player.GetComponent<Controller>().TurnHeadLightsOn();
			enemyFollow.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOn();
		} else {
			players[carIndex].player.GetComponent<Controller>().TurnHeadLightsOff();
			enemyFollow.GetComponent<ControllerEnemyFollow>().TurnHeadLightsOff();
		}

		// animation of camera
		CameraFollow.instace.GetComponent<Animation>().Play("Ini");

		for (int i = 0; i < bankDoors.Length; i++)
		{
			bankDoors[i].Play ();
		}
		for (int i = 0; i < bankPolices.Length; i++)
		{
			bankPolices[i].Play ();
		}

		// The pilot is disabled only when GameController already has a player controller.
		if(GameController.instace.GetPlayerController() != null)
		{
			GameController.instace.GetPlayerController().DisablePilot();
		}
	}

	/// <summary>
	/// A lighter restart: stops the camera swing and sets the rider running, but leaves coroutines
	/// and animations alone, and the light flashing keeps running because lightsMM stays set.
	/// </summary>
	public void ResetAnimation()
	{
		anim = true;

		camSpring = false;
		players[carIndex].player.GetComponent<AnimatorController> ().CharacterRun();
	}

	public void EndEnemyAnimation()
	{
		enemyAnim = false;
	}
	//-------------------------------------------------------------------------------------------------------------------------
	// End animation
	//-------------------------------------------------------------------------------------------------------------------------
	public void EndAnimation()
	{
		// Clears the intro flag and stops the camera's Animation; camSpring stays off until Init
		// runs again.
		anim = false;

		CameraFollow.instace.GetComponent<Animation>().Stop();
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// General
	//-------------------------------------------------------------------------------------------------------------------------
	public bool IsEnemyAnimation()
	{
		return enemyAnim;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// General
	//-------------------------------------------------------------------------------------------------------------------------
	public bool IsAnimation()
	{
		return anim;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Buy/Refund other stuff
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyNoAds()
	{		
		// The live flag and the saved flag change together, so the effect is immediate and
		// persists; the refund and coins x2 methods follow the same pattern.
		GameController.instace.noAds = true;
		GameData.SaveNoAds(true);
		GameData.SaveToDisk();
	}
	public void RefundNoAds()
	{		
		GameController.instace.noAds = false;
		GameData.SaveNoAds(false);
		GameData.SaveToDisk();
	}
	//-------------------------------------------------------------------------------------------------------------------------
	// Buy/Refund other stuff
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyCoinsx2()
	{		
		GameController.instace.coinsx2 = true;
		GameData.SaveCoinsx2(true);
		GameData.SaveToDisk();
	}
	public void RefundCoinsx2()
	{		
		GameController.instace.coinsx2 = false;
		GameData.SaveCoinsx2(false);
		GameData.SaveToDisk();
	}
	//-------------------------------------------------------------------------------------------------------------------------
	// Buy pack
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyPack(string packId)
	{
		// Dispatches a completed real-money pack by product id; an id that matches none of the
		// three does nothing.
		if (packId == "com.alletro.dirtbikeexplorationracing.pack_01")
		{
			BuyPackIni();
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.pack02")
		{
			BuyPackUnlockAllSkins();
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.pack03")
		{
			BuyPackUnlockAllCars();
		}
	}
		//IniPack
	private void BuyPackIni()
	{
		// Grants the configured count of each consumable; each Add call saves and flushes on its
		// own.
		SoundManager.instance.PlayingSound("BuyClic");
		AlleTro.Bridge.logEventGoogleAnalytics("Buy Pack", "Pack Ini");
		AddImpulses(buyPackIniImpulses);
		AddShields(buyPackIniShields);
		AddFullMultiplys(buyPackIniFullMults);
		GUIController.instance.ShowBanner();
	}
		// Pack all skins
	private void BuyPackUnlockAllSkins()
	{
		// unlock flag
		GameData.SaveUnlockAllSkins(true);
		// The saved all-skins flag keeps skins unlocked on later Inits, and the loop updates the
		// cached records for this session; no per-skin flags are written.
		GameData.SaveToDisk();
		
		SoundManager.instance.PlayingSound("BuyClic");
		AlleTro.Bridge.logEventGoogleAnalytics("Buy Pack", "Unlock All Skins");
		for (int i = 0; i < skins.Length; i++)
		{
			skins[i].isUnLock = true;
		}

		GUIController.instance.ShowBanner();
	}
		//Pack all cars
	private void BuyPackUnlockAllCars()
	{
		// unlock flag
		GameData.SaveUnlockAllCars(true);
		GameData.SaveToDisk();
		
		SoundManager.instance.PlayingSound("BuyClic");
		AlleTro.Bridge.logEventGoogleAnalytics("Buy Pack", "Unlock All Cars");
		for (int i = 0; i < players.Length; i++)
		{
			players[i].isUnLock = true;
		}
		GUIController.instance.ShowBanner();
	}

	public void RefundPack(string packId)
	{
		// Only the two unlock-all packs are reversed; other ids do nothing.
		if (packId == "com.alletro.dirtbikeexplorationracing.pack02")
		{
			RefundPackUnlockAllSkins();
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.pack03")
		{
			RefundPackUnlockAllCars();
		}
	}
	private void RefundPackUnlockAllSkins()
	{
		// Once the flag is cleared, a skin stays unlocked only if its own saved flag is set, which
		// covers skin 0, bought skins and box-won skins.
		GameData.SaveUnlockAllSkins(false);
		GameData.SaveToDisk();
		for (int i = 0; i < skins.Length; i++)
		{
			if (!GameData.LoadUnlockSkin(i))
				skins[i].isUnLock = false;
		}		
	}
	private void RefundPackUnlockAllCars()
	{
		GameData.SaveUnlockAllCars(false);
		GameData.SaveToDisk();
		for (int i = 0; i < players.Length; i++)
		{
			if (!GameData.LoadUnlockCar(i))
				players[i].isUnLock = false;
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Buy pack bills or coins
	//-------------------------------------------------------------------------------------------------------------------------
	public void BuyPackCoins(string packId)
	{
		SoundManager.instance.PlayingSound("BuyClic");
		// An id that matches no pack leaves the amount at 0. The sound still plays, and 0 coins are
		// added. The array indices must match the product order used in AskForCoinsPackage.
		int amount = 0;
		// select type - well... if there are parametres on google or itunes i don't have to do it here....
		if (packId == "com.alletro.dirtbikeexplorationracing.stackofcoins")
		{
			amount = buyCoinsAmount[0];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.pileofcoins")
		{
			amount = buyCoinsAmount[1];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.vaultofcoins")
		{
			amount = buyCoinsAmount[2];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.mountainofcoins")
		{
			amount = buyCoinsAmount[3];
		}
		AddCoins(amount);
	}
	public void BuyPackBills(string packId)
	{
		SoundManager.instance.PlayingSound("BuyClic");
		// Same mapping as BuyPackCoins, using the bills products and buyBillsAmount.
		int amount = 0;
		// select type - well... if there are parametres on google or itunes i don't have to do it here....
		if (packId == "com.alletro.dirtbikeexplorationracing.bunchofnuts")
		{
			amount = buyBillsAmount[0];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.heapofnuts")
		{
			amount = buyBillsAmount[1];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.crateofnuts")
		{
			amount = buyBillsAmount[2];
		}
		else if (packId == "com.alletro.dirtbikeexplorationracing.mountainofbills")
		{
			amount = buyBillsAmount[3];
		}
		// save and in current
		AddBills(amount);

		// If the bills came from the save-me offer, the marker is cleared. If the run is still on
		// with no life left, DoSaveMe runs 0.1 seconds later through Invoke, which finds it by
		// method name, so renaming DoSaveMe breaks this.
		if (GameData.LoadBuyingNutsFromSaveMe( )) {
			GameData.SaveBuyingNutsFromSaveMe( false );
			if ( GameController.instace.IsPlaying( ) && GameAttribute.gameAttribute.life <= 0f ) {
				Invoke( "DoSaveMe" , 0.1f );
			}
		}
	}

	/// <summary>
	/// Resumes the save-me countdown, then runs the save-me button handler as if it had been
	/// clicked.
	/// </summary>
	private void DoSaveMe() {
		GameController.instace.ResumeSaveMeCountDown( );
		GUICallbacks.instance.OnClickGPSaveMe( );
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Free coins 
	//-------------------------------------------------------------------------------------------------------------------------
	public void FreeCoins()
	{
		// On devices other than Android and iPhone, the coins are granted directly. On mobile,
		// they are granted when the video closes.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			// When the rewarded ad call returns true, watchingFreeCoins records that this video
			// pays coins; FreeBox clears it for the box reward.
			if(AppEventHandler.showAdMobRewardedAd())
			{
				watchingFreeCoins = true;
			}
			else
			{
				// On false, the ad call is made again and a localized message is shown; no reward
				// is given here.
				AppEventHandler.showAdMobRewardedAd();
				AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		} else {
			SoundManager.instance.PlayingSound("BuyClic");
			AddCoins(freeCoins);
		}
	}

	public void FreeBox()
	{
		// Same ad flow as FreeCoins with the flag cleared; off mobile the box is granted at once
		// through UseFreeBox.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if(AppEventHandler.showAdMobRewardedAd())
			{
				watchingFreeCoins = false;
			}
			else
			{
				AppEventHandler.showAdMobRewardedAd();
				AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		} else {
			SoundManager.instance.PlayingSound("BuyClic");
			UseFreeBox();
		}
	}

	/// <summary>
	/// Counts this box toward maxFreeBoxes, stamps the wait timer, opens the box reward panel and
	/// disables the free box button.
	/// </summary>
	public void UseFreeBox()
	{
		GameData.SaveFreeBoxCount(GameData.LoadFreeBoxCount() + 1);
		GameData.SaveFreeBoxUsedTime();
		GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
		GUIController.instance.DisableFreeBoxBtt();
	}

	/// <summary>
	/// Starts a new period by stamping the reset time and zeroing the count.
	/// </summary>
	public void ResetFreeBox()
	{
		GameData.SaveFreeBoxResetTime();
		GameData.SaveFreeBoxCount(0);
	}

	/// <summary>
	/// The saved value is read as DateTime ticks; a last use at 10:00 with freeBoxWaitPeriod 30
	/// gives 10:30.
	/// </summary>
	public DateTime GetNextFreeBoxTime() {
		return new DateTime (GameData.LoadFreeBoxUsedTime ()).AddMinutes (freeBoxWaitPeriod);
	}

	/// <summary>
	/// Compared with DateTime.UtcNow, so the saved time must be in UTC ticks for the wait to come
	/// out right.
	/// </summary>
	public bool IsFreeBoxUsableTime() {
		return DateTime.UtcNow.Ticks > GetNextFreeBoxTime().Ticks;
	}

	public bool MaxFreeBoxes() {
		return GameData.LoadFreeBoxCount () >= instance.maxFreeBoxes;
	}

	/// <summary>
	/// Needs both a free box left and the wait over; MaxFreeBoxes reports only the first condition,
	/// inverted.
	/// </summary>
	public bool IsFreeBoxAvailable() {
		return GameData.LoadFreeBoxCount () < instance.maxFreeBoxes && instance.IsFreeBoxUsableTime ();
	}

	public DateTime GetNextFreeBoxResetTime() {
		return new DateTime (GameData.LoadFreeBoxResetTime () ).AddHours (freeBoxResetPeriod);
	}

	/// <summary>
	/// A saved value of 0 means no reset was ever stamped and counts as due; a reset at 08:00 with
	/// freeBoxResetPeriod 24 is due after 08:00 next day.
	/// </summary>
	public bool IsFreeBoxResetTime() {
		return GameData.LoadFreeBoxResetTime() == 0 || DateTime.UtcNow.Ticks > GetNextFreeBoxResetTime().Ticks;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Free Save Me
	//-------------------------------------------------------------------------------------------------------------------------
	public void FreeSaveMe()
	{
		// On mobile, a true result from the ad call pauses the save-me countdown, and a false one
		// only shows a message. Elsewhere the video-complete handler runs directly.
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
			if(AppEventHandler.showAdMobRewardedAd())
			{
				GameController.instace.PauseSaveMeCountDown();
			}
			else
			{
				AlleTro.Bridge.showMessage(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_27"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_28"));
			}
		} else {
			GUICallbacks.instance.OnGPSaveMeVideoComplete( );
		}
	}

	// Add amount of coins and update main menu 
	public void AddCoins(int amount)
	{
		// Reads, adds and writes in one step, and a negative amount spends. No floor is applied
		// here, so callers check the balance first, as the buy methods do.
		GameData.SaveCoin(GameData.LoadCoin() + amount);
		GameData.SaveToDisk();
		GUIController.instance.SetTotalCoins(GameData.LoadCoin());
	}
	// Add amount of bills and update main menu 
	public void AddBills(int amount)
	{
		GameData.SaveBill(GameData.LoadBill() + amount);
		GameData.SaveToDisk();
		GUIController.instance.SetTotalBills(GameData.LoadBill());
	}

	/***************** GETS & SETS ****************/
	public GameObject GetPlayer()
	{
		// Returns the shown car object; carIndex must be valid.
		return players[carIndex].player;
	}
	public GameObject GetEnemy()
	{
		return enemyFollow;
	}
	public int GetSelectedCar()
	{
		return carIndex;
	}
	public Texture GetSkin()
	{
		return skins[skinIndex].skin;
	}
	public int GetSelectedSkin()
	{
		return skinIndex;
	}

	/***************** Pilots ****************/
	public void EnablePilots()
	{
		// Switches the rider on every car, selected or not.
		for (int i = 0; i < players.Length; i++)
		{
			players[i].player.GetComponent<Controller>().EnablePilot();
		}
	}
	public void DisablePilots()
	{
		for (int i = 0; i < players.Length; i++)
		{
			players[i].player.GetComponent<Controller>().DisablePilot();
		}
	}

	public void EnablePilot(int i)
	{
		players[i].player.GetComponent<Controller>().EnablePilot();
	}

	public void DisablePilot(int i)
	{
		players[i].player.GetComponent<Controller>().DisablePilot();
	}

	public void ShowSidewalksBehind()
	{
		// The two backdrops are exclusive: exactly one of sidewalks and buildings is active after
		// either call.
		sidewalksBehind.SetActive(true);
		buildingsBehind.SetActive(false);
	}

	public void ShowBuildingsBehind()
	{
		sidewalksBehind.SetActive(false);
		buildingsBehind.SetActive(true);
	}

	/***************** Lights ****************/
	private void PlayerPoliceLights()
	{	
		// Flashes on a four-second cycle: after more than three seconds off the lights go on, and
		// after more than one second on they go off, each switch restarting the timer. The current
		// state is applied again every frame in between.
		if (policeLightsOn)
		{
			if (Time.time - policeLightsTime > 1.0f)
			{
				players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff();
				policeLightsOn = false;
				policeLightsTime = Time.time;
			}
			else
			{
				players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOn();
			}
		}
		else
		{
			if (Time.time - policeLightsTime > 3.0f)
			{
				players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOn();
				policeLightsOn = true;
				policeLightsTime = Time.time;
			}
			else
			{
				players[carIndex].player.GetComponent<Controller>().TurnPoliceLightsOff();
			}
		}
	}

	private void PlayerHeadLights()
	{	
		// Same cycle as the police lights, with on and off lengths from the selected car's
		// Controller; with headLightsOn 0.5 and headLightsOff 2, the lights come on for just over
		// half a second after each two-second gap.
		Controller c = players[carIndex].player.GetComponent<Controller>();
		if (headLightsOn)
		{
			if (Time.time - headLightsTime > c.headLightsOn)
			{
				c.TurnHeadLightsOff();
				headLightsOn = false;
				headLightsTime = Time.time;
			}
			else
			{
				c.TurnHeadLightsOn();
			}
		}
		else
		{
			if (Time.time - headLightsTime > c.headLightsOff)
			{
				c.TurnHeadLightsOn();
				headLightsOn = true;
				headLightsTime = Time.time;
			}
			else
			{
				c.TurnHeadLightsOff();
			}
		}
	}

}
