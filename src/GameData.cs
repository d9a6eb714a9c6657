/*
 * Wraps Unity's PlayerPrefs in typed load and save pairs for money, options, unlocks, upgrades,
 * purchases, free-box times, sign-in state and mission progress. Flags are stored as the ints 1
 * and 0, and tick counts as decimal strings, through the private helpers just below. Callers make
 * several saves and then one SaveToDisk. GameController.EndPlaying adds the race's bills, may
 * raise the high score, copies the mission counters and then writes once. Missions.Update marks
 * each finished mission and writes at once.
 */
using UnityEngine;
using System;

/// <summary>
/// The player's saved progress, one PlayerPrefs key a value (a key an index for cars, skins and
/// missions). Values live in memory until SaveToDisk writes them.
/// </summary>
public static class GameData
{
	/// <summary>
	/// Only a stored 1 reads as true, so a stored 2 gives false. A missing key returns the default,
	/// which goes in as 1 or 0.
	/// </summary>
	private static bool GetBool(string key, bool defaultValue) { return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1; }
	private static void SetBool(string key, bool value) { PlayerPrefs.SetInt(key, value ? 1 : 0); }
	/// <summary>
	/// A missing key reads as "0", which gives 0. long.Parse throws if the stored text is not a
	/// whole number within long's range.
	/// </summary>
	private static long GetLong(string key) { return long.Parse(PlayerPrefs.GetString(key, "0")); }

	/// <summary>
	/// None of the Save methods here call this, so every caller chooses when pending values are
	/// written.
	/// </summary>
	public static void SaveToDisk() { PlayerPrefs.Save(); }

	// money
	public static int LoadCoin() { return PlayerPrefs.GetInt("Coin", 0); }
	public static void SaveCoin(int coins) { PlayerPrefs.SetInt("Coin", coins); }
	/// <summary>
	/// GameController.EndPlaying adds each race's bills to this total: with 120 stored and 35
	/// picked up, 155 is saved.
	/// </summary>
	public static int LoadBill() { return PlayerPrefs.GetInt("Bill", 0); }
	public static void SaveBill(int bills) { PlayerPrefs.SetInt("Bill", bills); }
	/// <summary>
	/// EndPlaying truncates the race distance to an int before comparing, and saves it only if it
	/// is strictly greater. A run of 812.9 therefore ties a stored 812 and leaves it unchanged.
	/// </summary>
	public static int LoadHighScore() { return PlayerPrefs.GetInt("HighScore", 0); }
	public static void SaveHighScore(int score) { PlayerPrefs.SetInt("HighScore", score); }

	// options
	public static bool LoadSound() { return GetBool("Sound", true); }
	public static void SaveSound(bool on) { SetBool("Sound", on); }
	/// <summary>
	/// True means the tutorial is still to be played, and new players start with it on.
	/// GameController reads this every frame while a race is on, and stores false after the last
	/// tutorial step.
	/// </summary>
	public static bool LoadTutorial() { return GetBool("Tutorial", true); }
	public static void SaveTutorial(bool pending) { SetBool("Tutorial", pending); }
	public static string LoadBundleVersion() { return PlayerPrefs.GetString("BundleVersion", string.Empty); }
	public static void SaveBundleVersion(string version) { PlayerPrefs.SetString("BundleVersion", version); }

	// cars and skins
	public static int LoadSelectPlayer() { return PlayerPrefs.GetInt("SelectPlayer", 0); }
	public static void SaveSelectPlayer(int car) { PlayerPrefs.SetInt("SelectPlayer", car); }
	public static int LoadSelectSkin() { return PlayerPrefs.GetInt("SelectSkin", 0); }
	public static void SaveSelectSkin(int skin) { PlayerPrefs.SetInt("SelectSkin", skin); }
	/// <summary>
	/// Each index gets its own key, built by appending the number, so car 3 uses "UnlockCar3".
	/// </summary>
	public static bool LoadUnlockCar(int car) { return GetBool("UnlockCar" + car, false); }
	/// <summary>
	/// The value comes before the index here, as in the other unlock and upgrade savers.
	/// SaveMissionDone takes them the other way round.
	/// </summary>
	public static void SaveUnlockCar(bool unlocked, int car) { SetBool("UnlockCar" + car, unlocked); }
	public static bool LoadUnlockSkin(int skin) { return GetBool("UnlockSkin" + skin, false); }
	public static void SaveUnlockSkin(bool unlocked, int skin) { SetBool("UnlockSkin" + skin, unlocked); }
	/// <summary>
	/// Box unlocks use their own keys, so a car can be box-unlocked without its UnlockCar flag set,
	/// and the reverse.
	/// </summary>
	public static bool LoadUnlockCarBox(int car) { return GetBool("UnlockCarBox" + car, false); }
	public static void SaveUnlockCarBox(bool unlocked, int car) { SetBool("UnlockCarBox" + car, unlocked); }
	public static bool LoadUnlockSkinBox(int skin) { return GetBool("UnlockSkinBox" + skin, false); }
	public static void SaveUnlockSkinBox(bool unlocked, int skin) { SetBool("UnlockSkinBox" + skin, unlocked); }
	public static bool LoadUnlockAllCars() { return GetBool("UnlockAllCars", false); }
	public static void SaveUnlockAllCars(bool unlocked) { SetBool("UnlockAllCars", unlocked); }
	public static bool LoadUnlockAllSkins() { return GetBool("UnlockAllSkins", false); }
	public static void SaveUnlockAllSkins(bool unlocked) { SetBool("UnlockAllSkins", unlocked); }

	// upgrades and consumables
	public static int LoadNitroLevel(int car) { return PlayerPrefs.GetInt("NitroLevel" + car, 0); }
	public static void SaveNitroLevel(int level, int car) { PlayerPrefs.SetInt("NitroLevel" + car, level); }
	public static int LoadMagnetLevel(int car) { return PlayerPrefs.GetInt("MagnetLevel" + car, 0); }
	public static void SaveMagnetLevel(int level, int car) { PlayerPrefs.SetInt("MagnetLevel" + car, level); }
	public static int LoadMultScoreLevel(int car) { return PlayerPrefs.GetInt("MultScoreLevel" + car, 0); }
	public static void SaveMultScoreLevel(int level, int car) { PlayerPrefs.SetInt("MultScoreLevel" + car, level); }
	/// <summary>
	/// These are the consumables the player owns. They are kept apart from the Total* counters
	/// further down, which count uses for missions.
	/// </summary>
	public static int LoadImpulses() { return PlayerPrefs.GetInt("Impulses", 0); }
	public static void SaveImpulses(int amount) { PlayerPrefs.SetInt("Impulses", amount); }
	public static int LoadShields() { return PlayerPrefs.GetInt("Shields", 0); }
	public static void SaveShields(int amount) { PlayerPrefs.SetInt("Shields", amount); }
	public static int LoadFullMultiplys() { return PlayerPrefs.GetInt("FullMultiplys", 0); }
	public static void SaveFullMultiplys(int amount) { PlayerPrefs.SetInt("FullMultiplys", amount); }

	// purchases
	public static bool LoadNoAds() { return GetBool("NoAds", false); }
	public static void SaveNoAds(bool bought) { SetBool("NoAds", bought); }
	public static bool LoadCoinsx2() { return GetBool("Coinsx2", false); }
	public static void SaveCoinsx2(bool bought) { SetBool("Coinsx2", bought); }
	public static string LoadPackageToBuy() { return PlayerPrefs.GetString("PackageToBuy", string.Empty); }
	public static void SavePackageToBuy(string productId) { PlayerPrefs.SetString("PackageToBuy", productId); }
	public static bool LoadBuyingNutsFromSaveMe() { return GetBool("BuyingNutsFromSaveMe", false); }
	public static void SaveBuyingNutsFromSaveMe(bool buying) { SetBool("BuyingNutsFromSaveMe", buying); }

	// free box: times are DateTime.UtcNow ticks
	public static int LoadFreeBoxCount() { return PlayerPrefs.GetInt("FreeBoxCount", 0); }
	public static void SaveFreeBoxCount(int count) { PlayerPrefs.SetInt("FreeBoxCount", count); }
	/// <summary>
	/// Returns DateTime.UtcNow ticks, or 0 if nothing was saved. Subtracting two values and
	/// dividing by TimeSpan.TicksPerHour gives the hours between them.
	/// </summary>
	public static long LoadFreeBoxUsedTime() { return GetLong("FreeBoxUsedTime"); }
	/// <summary>
	/// Takes no time argument and stamps the current UTC time. It is kept as a string because
	/// PlayerPrefs has no long setter and a tick count is far past int's range.
	/// </summary>
	public static void SaveFreeBoxUsedTime() { PlayerPrefs.SetString("FreeBoxUsedTime", DateTime.UtcNow.Ticks.ToString()); }
	public static long LoadFreeBoxResetTime() { return GetLong("FreeBoxResetTime"); }
	public static void SaveFreeBoxResetTime() { PlayerPrefs.SetString("FreeBoxResetTime", DateTime.UtcNow.Ticks.ToString()); }

	// sign-in
	public static bool LoadPlayerConnected() { return GetBool("PlayerConnected", false); }
	public static void SavePlayerConnected(bool connected) { SetBool("PlayerConnected", connected); }
	public static int LoadPlayerConnectionAttemps() { return PlayerPrefs.GetInt("PlayerConnectionAttemps", 0); }
	public static void SavePlayerConnectionAttemps(int attemps) { PlayerPrefs.SetInt("PlayerConnectionAttemps", attemps); }
	public static bool LoadShowingLeaderboard() { return GetBool("ShowingLeaderboard", false); }
	public static void SaveShowingLeaderboard(bool showing) { SetBool("ShowingLeaderboard", showing); }

	// missions
	public static bool LoadMissionDone(int mission) { return GetBool("MissionDone" + mission, false); }
	/// <summary>
	/// The mission index comes first here, unlike the unlock savers.
	/// </summary>
	public static void SaveMissionDone(int mission, bool done) { SetBool("MissionDone" + mission, done); }
	public static int LoadTotalMagicBoxes() { return PlayerPrefs.GetInt("TotalMagicBoxes", 0); }
	public static void SaveTotalMagicBoxes(int total) { PlayerPrefs.SetInt("TotalMagicBoxes", total); }
	/// <summary>
	/// This counter and the next two have no public saver. They are written only by
	/// SaveMissionsAttributes.
	/// </summary>
	public static int LoadTotalImpulses() { return PlayerPrefs.GetInt("TotalImpulses", 0); }
	public static int LoadTotalShields() { return PlayerPrefs.GetInt("TotalShields", 0); }
	public static int LoadTotalFullMultiplys() { return PlayerPrefs.GetInt("TotalFullMultiplys", 0); }

	/// <summary>
	/// Copies the live counters from Missions.instance, so a Missions component must have run Awake
	/// first. Missions.Awake loads these same keys, which carries the counters between sessions.
	/// Nothing here calls SaveToDisk. EndPlaying calls it afterwards, but Missions.ResetMissions
	/// does not.
	/// </summary>
	public static void SaveMissionsAttributes()
	{
		SaveTotalMagicBoxes(Missions.instance.totalMagicBoxes);
		PlayerPrefs.SetInt("TotalImpulses", Missions.instance.totalImpulses);
		PlayerPrefs.SetInt("TotalShields", Missions.instance.totalShields);
		PlayerPrefs.SetInt("TotalFullMultiplys", Missions.instance.totalFullMultiplys);
	}

	// cross promotion
	public static string LoadNameIconUpCrossPromotion() { return PlayerPrefs.GetString("NameIconUpCrossPromotion", string.Empty); }
	public static string LoadUrlIconUpCrossPromotion() { return PlayerPrefs.GetString("UrlIconUpCrossPromotion", string.Empty); }
	public static string LoadNameIconDownCrossPromotion() { return PlayerPrefs.GetString("NameIconDownCrossPromotion", string.Empty); }
	public static string LoadUrlIconDownCrossPromotion() { return PlayerPrefs.GetString("UrlIconDownCrossPromotion", string.Empty); }
}
