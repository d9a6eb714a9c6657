using AlleTro;
using GoogleMobileAds.Api;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs the device starts: ads, the app's life, pushes.
/// </summary>
public class DeviceJobTests
{
	[Fact]
	public void FirstInterstitialShowsAfterLoadingAndAClosedAdIsRequestedAgain()
	{
		GameScene scene = Play.Start(RuntimePlatform.Android, () => GameData.SaveTutorial(false));
		Assert.True(AdScreen.IsOpen);

		AdScreen.Close();
		// Because the stub delivers OnAdLoaded at the end of a frame, the interstitial requested
		// again after the close has loaded only once this frame has run.
		scene.Frame();
		Assert.True(AppEventHandler.isStaticAdmobAvailable());
		Assert.False(AdScreen.IsOpen);
	}

	[Fact]
	public void AdsComeWithTheMenuVideoAndEveryFewRacesButNotWithNoAds()
	{
		GameScene scene = Play.Played(RuntimePlatform.Android);
		scene.Wait(29.0f);
		Assert.False(AdScreen.IsOpen);
		// So the menu ad appears between 29 and 30.5 seconds of waiting.
		scene.Wait(1.5f);
		Assert.True(AdScreen.IsOpen);
		AdScreen.Close();
		scene.Frame();

		Play.Race(scene);
		scene.Click("OnClickGPBack");
		Assert.False(AdScreen.IsOpen);
		// The first race back gives no ad and the second gives one, after which the race count is
		// back at 0.
		Play.Race(scene);
		scene.Click("OnClickGPBack");
		Assert.True(AdScreen.IsOpen);
		Assert.Equal(0, AppEventHandler.GetAddRaces());

		scene = Play.Start(RuntimePlatform.Android, () => { GameData.SaveTutorial(false); GameData.SaveNoAds(true); });
		Assert.False(AdScreen.IsOpen);
		scene.Wait(31.0f);
		for (int race = 0; race < 2; race++)
		{
			Play.Race(scene);
			scene.Click("OnClickGPBack");
		}
		Assert.False(AdScreen.IsOpen);
	}

	[Fact]
	public void AppPauseSavesAndSchedulesAndResumeBringsTheRaceBack()
	{
		GameScene scene = Play.Played(RuntimePlatform.Android, () => GameData.SaveSound(false));
		Play.Race(scene);

		Engine.ApplicationPause(true);
		Assert.True(File.Exists(PlayerPrefs.path));
		Assert.Equal(7, Bridge.notifications.Count);
		Assert.True(GameAttribute.gameAttribute.suspended);

		// Cleared first, so with sound saved off the resume has to pause the audio again itself.
		AudioListener.pause = false;
		Engine.ApplicationPause(false);
		Assert.Empty(Bridge.notifications);
		Assert.True(AudioListener.pause);
		Assert.False(GameAttribute.gameAttribute.suspended);
		Assert.True(scene.gui.IsResuming());
	}

	[Fact]
	public void BackKeyPausesAndAsksToQuit()
	{
		GameScene scene = Play.Played(RuntimePlatform.Android);
		scene.Click("OnClickMMFreeBox");
		AdScreen.Close();
		Play.Race(scene);

		Input.keysUp.Add(KeyCode.Escape);
		// Frame empties keysUp at its end, so the key counts as released for this one frame only.
		scene.Frame();
		Assert.True(scene.gui.IsPanelPause());
		Assert.Equal(Play.Term("TEXTOS/TEXTO_48"), Play.DialogTitle());

		// Deleted first, so the file found afterwards must have been written by the quit.
		File.Delete(PlayerPrefs.path);
		string shown = Play.Output(() => Dialog.Answer(true));
		Assert.True(Engine.quitting);
		Assert.Contains("Push: unsubscribed from Test", shown);
		Assert.True(File.Exists(PlayerPrefs.path));
		// the free box was just used: a notification for the next one
		Assert.Equal(8, Bridge.notifications.Count);
	}

	[Fact]
	public void PushIsHandedToTheAndroidHelper()
	{
		Play.Start(RuntimePlatform.Android);

		Parse.ParsePush.Receive("{\"alert\":\"hi\"}");

		// The activity argument prints as the name GetStatic gave it: the class name, a dot and
		// the field.
		Assert.Equal(new[] { "com.parse.ParsePushUnityHelper.handleParsePushNotificationReceived(com.unity3d.player.UnityPlayer.currentActivity, {\"alert\":\"hi\"})" }, AndroidJavaObject.calls);
	}
}
