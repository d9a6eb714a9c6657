using System;
using System.IO;
using UnityEngine;
using Xunit;

// The game's objects are the engine's statics: one scene at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the host does, and reads what the device printed.
/// </summary>
public static class Play
{
	/// <summary>
	/// A start of the game; before runs once the scene is built and before it loads (saved progress, the store).
	/// </summary>
	public static GameScene Start(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action before = null, bool fresh = true, bool online = false)
	{
		GameScene scene = GameScene.Build(platform, online, fresh);
		if (before != null)
			before();
		scene.Start();
		return scene;
	}

	// Saved progress with the tutorial done; the first ad, shown after loading unless ads were removed, is closed.
	public static GameScene Played(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, Action before = null, bool online = false)
	{
		GameScene scene = Start(platform, () => { GameData.SaveTutorial(false); if (before != null) before(); }, true, online);
		if (GoogleMobileAds.Api.AdScreen.IsOpen)
			GoogleMobileAds.Api.AdScreen.Close();
		scene.Frame();
		return scene;
	}

	// The race, once its intro is over.
	public static void Race(GameScene scene)
	{
		scene.Click("OnClickPlay");
		scene.Wait(2.1f);
	}

	public static string Output(Action action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		try
		{
			action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	public static string Term(string term)
	{
		return I2.Loc.LocalizationManager.Sources[0].GetTermTranslation(term);
	}

	public static string DialogTitle()
	{
		return Dialog.open.Count == 0 ? null : Dialog.open[Dialog.open.Count - 1].title;
	}
}
