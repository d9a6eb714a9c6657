using UnityEngine;
using System;

/// <summary>
/// The kinds of screen the GUI is made for; the device is the kind nearest the screen's height.
/// </summary>
public class GUIResolution : MonoBehaviour
{
	[Serializable]
	public class Device
	{
		public string name;							// kind of device
		public int height;							// screen height, in pixels
		public float pixelSize;						// size of a GUI pixel on it
	}

	public Device[] devices;						// kinds of device

	public static GUIResolution instance;			// instance

	void Awake()
	{
		instance = this;
	}

	public Device GetDevice()
	{
		Device device = devices[0];
		foreach (Device d in devices)
		{
			if (Math.Abs(d.height - Screen.height) < Math.Abs(device.height - Screen.height))
				device = d;
		}
		return device;
	}
}
