/*
 * Drives races through the game's own click handlers and checks the results in saved data, shared
 * statics and open panels. Each test builds its own scene with Play.Start or Play.Played, whose
 * before action seeds saved progress before the scene loads; Play.Race then clicks play and waits
 * out the intro. Time passes only through Wait and Frame, so each assertion holds after the frames
 * those calls run. The tests read statics such as GameController.instace and
 * GameAttribute.gameAttribute, which hold the state of the scene built last.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The jobs of the race, from its start to its end, and the showroom around it.
/// </summary>
public class RaceJobTests
{
	[Fact]
	public void PlayStartsTheRaceOnlyWithAnUnlockedBikeAndSkin()
	{
		// On a fresh save with skin 3 selected, clicking play must leave the game out of the race.
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveSelectSkin(3));
		scene.Click("OnClickPlay");
		Assert.False(GameController.instace.IsPlaying());

		// An older saved bundle version makes the same click start the race and also open the news
		// panel, shown as "Game,News".
		scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveBundleVersion("2.0.0"));
		scene.Click("OnClickPlay");
		Assert.True(GameController.instace.IsPlaying());
		Assert.Equal("Game,News", scene.OpenPanels());
		scene.Wait(3.0f);
		Assert.True(GameAttribute.gameAttribute.distance > 0.0f);

		// Closing the news stores the running version, 2.1.3 here, so the news counts as seen and
		// FirstTimeNewVersion turns false.
		scene.Click("OnClickMMCloseNews");
		Assert.Equal("2.1.3", GameData.LoadBundleVersion());
		Assert.False(AppEventHandler.FirstTimeNewVersion());
	}

	[Fact]
	public void ConsumablesInTheRaceWaitForTheirPanelToClose()
	{
		// One of each consumable is saved before loading, so each count can be seen to drop to
		// zero.
		GameScene scene = Play.Played(RuntimePlatform.LinuxPlayer, () => { GameData.SaveImpulses(1); GameData.SaveFullMultiplys(1); GameData.SaveShields(1); });
		Play.Race(scene);

		scene.Click("OnClickGPOpenConsumibles");
		// The panel is still open, so both uses are held: half a second later the saved impulse is
		// still 1.
		scene.Click("OnClickGPUseImpulse");
		scene.Click("OnClickGPUseFullMultiply");
		scene.Wait(0.5f);
		Assert.Equal(1, GameData.LoadImpulses());

		// Closing the panel applies the held impulse and full multiply; the shield, used with the
		// panel closed, is taken at once.
		scene.Click("OnClickGPCloseConsumibles");
		scene.Click("OnClickGPUseShield");
		scene.Frame();
		Assert.Equal(0, GameData.LoadImpulses());
		Assert.Equal(0, GameData.LoadFullMultiplys());
		Assert.Equal(0, GameData.LoadShields());
		Assert.Equal(1, Missions.instance.totalImpulses);
		Assert.True(GameController.instace.GetPlayerController().IsShielded());
		float before = GameAttribute.gameAttribute.distance;
		// The distance is sampled over one second after all three have been applied.
		scene.Wait(1.0f);
		// impulse and full multiply: twice the speed, counted twice
		Assert.InRange(GameAttribute.gameAttribute.distance - before, 78.0f, 84.0f);
	}

	[Fact]
	public void TutorialShieldWorksOnlyAtItsStepAndCostsNothing()
	{
		// Play.Start leaves the tutorial on, so the race runs its steps.
		GameScene scene = Play.Start(RuntimePlatform.LinuxPlayer, () => GameData.SaveShields(1));
		Play.Race(scene);

		// Before the tutorial reaches its shield step, the shield button does nothing.
		scene.Click("OnClickGPUseShield");
		Assert.False(GameController.instace.GetPlayerController().IsShielded());

		scene.Wait(8.0f);
		Assert.Equal(GameController.instace.GetTutorialStepInd("shield"), GameController.instace.tutorialStep);
		Assert.True(GameController.instace.PassedBeginningStep2());
		// At the shield step the shield works, yet the saved count stays at 1: the tutorial's
		// shield costs nothing.
		scene.Click("OnClickGPUseShield");
		Assert.True(GameController.instace.GetPlayerController().IsShielded());
		Assert.Equal(1, GameData.LoadShields());

		// Eight more seconds finish the tutorial, which then saves it as done.
		scene.Wait(8.0f);
		Assert.False(GameData.LoadTutorial());
	}

	[Fact]
	public void PauseResumeAndSuspend()
	{
		GameScene scene = Play.Played();
		Play.Race(scene);

		scene.Click("OnClickGPPause");
		Assert.True(scene.gui.IsPanelPause());
		float distance = GameAttribute.gameAttribute.distance;
		// While paused the distance must not change at all, so exact equality is used.
		scene.Wait(1.0f);
		Assert.Equal(distance, GameAttribute.gameAttribute.distance);

		// Resuming runs a countdown: still paused after 2 s and running again after 3.1 s.
		scene.Click("OnClickGPResume");
		Assert.True(scene.gui.IsResuming());
		scene.Wait(2.0f);
		Assert.True(GameAttribute.gameAttribute.pause);
		scene.Wait(1.1f);
		Assert.False(GameAttribute.gameAttribute.pause);
		Assert.False(scene.gui.IsResuming());

		// Suspending also mutes: the listener volume goes to 0 and comes back to 1, and the game
		// resumes through the same countdown.
		scene.Click("OnClickGPSuspend");
		Assert.True(GameAttribute.gameAttribute.suspended && GameAttribute.gameAttribute.pause);
		Assert.Equal(0.0f, AudioListener.volume);
		scene.Click("OnClickGPResumeSuspend");
		Assert.False(GameAttribute.gameAttribute.suspended);
		Assert.Equal(1.0f, AudioListener.volume);
		Assert.True(scene.gui.IsResuming());
	}

	[Fact]
	public void SaveMePaysWithBillsOrIsFreeOffMobile()
	{
		// Saved bills 3 and race bills 4 make 7; the save costs 5, taken from saved bills first (3
		// to 0), then 2 from the race (4 to 2).
		GameScene scene = Play.Played(RuntimePlatform.LinuxPlayer, () => GameData.SaveBill(3));
		Play.Race(scene);
		GameAttribute.gameAttribute.bill = 4;
		scene.Crash();
		scene.Frame();
		Assert.True(scene.gui.IsPanelSaveMe());

		scene.Click("OnClickGPSaveMe");
		Assert.Equal(0, GameData.LoadBill());
		Assert.Equal(2, GameAttribute.gameAttribute.bill);
		Assert.Equal(1.0f, GameAttribute.gameAttribute.life);
		Assert.False(scene.gui.IsPanelSaveMe());

		scene.Wait(2.1f);
		scene.Crash();
		scene.Frame();
		// With 2 bills left off mobile the save is free: life is back to 1 and the race bills stay
		// at 2.
		scene.Click("OnClickGPSaveMe");
		Assert.Equal(1.0f, GameAttribute.gameAttribute.life);
		Assert.Equal(2, GameAttribute.gameAttribute.bill);

		scene.Crash();
		scene.Frame();
		// A video save also restores full life and keeps the race going.
		scene.Click("OnClickGPSaveMeVideo");
		scene.Wait(0.2f);
		Assert.Equal(1.0f, GameAttribute.gameAttribute.life);
		Assert.True(GameController.instace.IsPlaying());
	}

	[Fact]
	public void LeavingTheRaceSavesItsResults()
	{
		GameScene scene = Play.Played(RuntimePlatform.LinuxPlayer, () => GameData.SaveBill(1));
		Play.Race(scene);
		scene.Wait(1.0f);
		GameAttribute.gameAttribute.bill = 4;
		int distance = (int)GameAttribute.gameAttribute.distance;

		// Going back adds the race bills to the saved ones (1 + 4 = 5), saves the whole-meter
		// distance as the high score and shows 5 on the main menu.
		scene.Click("OnClickGPBack");
		Assert.Equal("Ini", scene.OpenPanels());
		Assert.False(GameController.instace.IsPlaying());
		Assert.Equal(5, GameData.LoadBill());
		Assert.Equal(distance, GameData.LoadHighScore());
		Assert.Equal("5", scene.gui.totalBills.text);

		Play.Race(scene);
		scene.Click("OnClickGPPause");
		// Going home from the pause panel must also clear the pause flag, or the next race would
		// start paused.
		scene.Click("OnClickGPHome");
		Assert.Equal("Ini", scene.OpenPanels());
		Assert.False(GameAttribute.gameAttribute.pause);

		Play.Race(scene);
		scene.Crash();
		// With no save taken, the game leaves for the score panel within 5.5 s of the crash.
		scene.Wait(5.5f);
		Assert.Equal("Score", scene.OpenPanels());
		Assert.True(scene.gui.cameraScore.activeSelf);
		Assert.False(GameController.instace.IsPlaying());
	}

	[Fact]
	public void ShareTellsTheDistance()
	{
		GameScene scene = Play.Played();
		Play.Race(scene);
		scene.Wait(1.0f);
		int distance = (int)GameAttribute.gameAttribute.distance;

		// Play.Output captures what the device printed, so the share text can be checked with its
		// distance cut to whole meters.
		string shown = Play.Output(() => scene.Click("OnClickGPShare"));

		Assert.Contains("Device: share Share: I rode " + distance + " meters! Can you beat me?", shown);
	}

	[Fact]
	public void ShowroomAndRaceIntro()
	{
		GameScene scene = Play.Played();
		Controller car = GameController.instace.GetPlayerController();
		Vector3 camera = CameraFollow.instace.transform.position;
		// In the showroom the camera moves on its own, and the police lights switch on between 1 s
		// and 3.5 s.
		scene.Wait(1.0f);
		Assert.NotEqual(camera.z, CameraFollow.instace.transform.position.z);
		Assert.False(car.policeLights[0].activeSelf);
		scene.Wait(2.5f);
		Assert.True(car.policeLights[0].activeSelf);

		scene.Click("OnClickOpenPlayer");
		// Positions are compared as strings, which rounds them to the printed precision instead of
		// demanding exact floats.
		Assert.Equal(new Vector3(0.0f, 0.2f, 0.2f).ToString(), car.transform.position.ToString());
		scene.Click("OnClickOpenIni");
		Assert.Equal(Vector3.zero.ToString(), car.transform.position.ToString());

		// Clicking play starts the intro: camera and shop animations, the bank doors and the
		// enemy, with the rider running and the pilot hidden.
		scene.Click("OnClickPlay");
		Assert.True(ShopCharacter.instance.IsAnimation() && ShopCharacter.instance.IsEnemyAnimation());
		Assert.Equal("Ini", CameraFollow.instace.GetComponent<Animation>().playing);
		Assert.NotNull(ShopCharacter.instance.bankDoors[0].playing);
		Assert.True(ShopCharacter.instance.GetEnemy().activeSelf);
		Assert.True(ShopCharacter.instance.buildingsBehind.activeSelf);
		Assert.Equal("Run", car.GetComponent<AnimatorController>().rider.state);
		Assert.False(car.pilot.activeSelf);

		// After 2.1 s the intro is over: animations stopped, enemy hidden, pilot shown and the car
		// controller enabled.
		scene.Wait(2.1f);
		Assert.False(ShopCharacter.instance.IsAnimation() || ShopCharacter.instance.IsEnemyAnimation());
		Assert.Null(CameraFollow.instace.GetComponent<Animation>().playing);
		Assert.False(ShopCharacter.instance.GetEnemy().activeSelf);
		Assert.True(car.pilot.activeSelf && car.enabled);

		// Going back hides the pilot, disables the car again and restores the showroom scenery.
		scene.Click("OnClickGPBack");
		Assert.False(car.pilot.activeSelf || car.enabled);
		Assert.True(ShopCharacter.instance.sidewalksBehind.activeSelf && ShopCharacter.instance.skinMM.activeSelf);
	}
}
