using UnityEngine;
using System;

/// <summary>
/// Missions come in groups of three; the current group is the first with a mission not done. A mission
/// is done when the counter of its key reaches its target.
/// </summary>
public class Missions : MonoBehaviour
{
	[Serializable]
	public class Mission
	{
		public string key;							// counted action: USE_MAGIC_BOX, USE_IMPULSE, USE_SHIELD, USE_FULLMULTIPLY
		public int target;							// count that completes the mission
	}

	public Mission[] missions;						// missions, in groups of three

	[HideInInspector]
	public int totalMagicBoxes;						// boxes used
	[HideInInspector]
	public int totalImpulses;						// impulses used
	[HideInInspector]
	public int totalShields;						// shields used
	[HideInInspector]
	public int totalFullMultiplys;					// full multiplies used

	public static Missions instance;				// instance

	void Awake()
	{
		instance = this;
		totalMagicBoxes = GameData.LoadTotalMagicBoxes();
		totalImpulses = GameData.LoadTotalImpulses();
		totalShields = GameData.LoadTotalShields();
		totalFullMultiplys = GameData.LoadTotalFullMultiplys();
	}

	void Update()
	{
		int first = GetFirstMissionInGroup();
		for (int i = first; i < first + 3; i++)
		{
			if (!GameData.LoadMissionDone(i) && GetCounter(missions[i].key) >= missions[i].target)
			{
				GameData.SaveMissionDone(i, true);
				GameData.SaveToDisk();
				GUIController.instance.UpdateMissions();
			}
		}
	}

	private int GetCounter(string key)
	{
		switch (key)
		{
			case "USE_MAGIC_BOX": return totalMagicBoxes;
			case "USE_IMPULSE": return totalImpulses;
			case "USE_SHIELD": return totalShields;
			case "USE_FULLMULTIPLY": return totalFullMultiplys;
			default: return 0;
		}
	}

	/// <summary>
	/// Index of the current group's first mission; the last group once every mission is done.
	/// </summary>
	public int GetFirstMissionInGroup()
	{
		for (int i = 0; i < missions.Length; i++)
		{
			if (!GameData.LoadMissionDone(i))
				return i - i % 3;
		}
		return missions.Length - 3;
	}

	public bool IsMissionKeyActive(string key)
	{
		int first = GetFirstMissionInGroup();
		for (int i = first; i < first + 3; i++)
		{
			if (missions[i].key == key && !GameData.LoadMissionDone(i))
				return true;
		}
		return false;
	}

	public void ResetMissions()
	{
		for (int i = 0; i < missions.Length; i++)
			GameData.SaveMissionDone(i, false);
		totalMagicBoxes = totalImpulses = totalShields = totalFullMultiplys = 0;
		GameData.SaveMissionsAttributes();
	}

	public I2.Loc.LanguageSource GetLanguageSource()
	{
		return I2.Loc.LocalizationManager.Sources[0];
	}
}
