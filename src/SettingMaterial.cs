using UnityEngine;
using System;

/// <summary>
/// Day or night, by the device's clock.
/// </summary>
public class SettingMaterial : MonoBehaviour
{
	public int nightFrom;							// hour the night begins
	public int nightTo;								// hour it ends

	public static SettingMaterial instance;			// instance

	void Awake()
	{
		instance = this;
	}

	public bool IsNight()
	{
		int hour = DateTime.Now.Hour;
		return hour >= nightFrom || hour < nightTo;
	}
}
