using UnityEngine;
using System;

/// <summary>
/// The race: its start from the menu, the tutorial, the save-me countdown when the rider is down, and
/// its end, which saves the results.
/// </summary>
public class GameController : MonoBehaviour
{
	public int consumibleItemsMax;					// most consumables of each kind a player can own
	public float resumeTime;						// countdown, in seconds, before play goes on after a pause
	public GameObject billParticles;				// bill particles
	public GameObject roadParticles;				// road particles
	public GameObject dustParticles;				// dust particles

	[Header("RACE")]
	public float introTime;							// seconds of the intro animation
	public float maxLife;							// rider's life at the start
	public int saveMeCost;							// bills to be saved
	public float saveMeTime;						// seconds to choose to be saved

	[Header("TUTORIAL")]
	public string[] tutorialSteps;					// tutorial steps, in order
	public float tutorialStageTime;					// seconds of each stage of a step
	public int tutorialStep;						// current tutorial step

	[HideInInspector]
	public bool noAds;								// no ads bought
	[HideInInspector]
	public bool coinsx2;							// double coins bought

	public static GameController instace;			// instance

	private float tutorialTime;						// time in the current tutorial step
	private bool savingMe;							// save-me panel open
	private bool saveMePaused;						// save-me countdown held
	private float saveMeCountDown;					// seconds left to be saved

	void Awake()
	{
		instace = this;
	}

	void Start()
	{
		noAds = GameData.LoadNoAds();
		coinsx2 = GameData.LoadCoinsx2();
	}

	void Update()
	{
		GameAttribute ga = GameAttribute.gameAttribute;
		if (!ga.isPlaying || ga.pause)
			return;

		if (IsDoingTutorial())
			Tutorial();

		if (ga.life <= 0.0f)
		{
			if (!savingMe)
			{
				savingMe = true;
				ResetSaveMe();
				GUIController.instance.OpenPanelSaveMe();
			}
			else if (!saveMePaused)
			{
				saveMeCountDown -= Time.deltaTime;
				if (saveMeCountDown <= 0.0f)
				{
					GUIController.instance.SaveMeOff();
					EndPlaying();
					GUIController.instance.OpenPanelScore();
				}
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Race
	//-------------------------------------------------------------------------------------------------------------------------
	public void StartGame()
	{
		GameAttribute ga = GameAttribute.gameAttribute;
		ga.isPlaying = true;
		ga.pause = false;
		ga.suspended = false;
		ga.life = maxLife;
		ga.bill = 0;
		ga.distance = 0.0f;
		tutorialStep = 0;
		tutorialTime = 0.0f;
		savingMe = false;

		ShopCharacter.instance.ShowBuildingsBehind();
		ShopCharacter.instance.StartAnimation();
		ShopCharacter.instance.StartEnemyAnimation();
		ShopCharacter.instance.GetEnemy().GetComponent<ControllerEnemyFollow>().enabled = true;
		Invoke("BeginRace", introTime);
	}

	// The intro is over: the pilot is on the car and the car runs.
	private void BeginRace()
	{
		if (!IsPlaying())
			return;
		EndIntro();
		ShopCharacter.instance.EnablePilot(ShopCharacter.instance.GetSelectedCar());
		GetPlayerController().enabled = true;
	}

	// The intro's animations end and the enemy car leaves.
	private void EndIntro()
	{
		ShopCharacter.instance.EndAnimation();
		ShopCharacter.instance.EndEnemyAnimation();
		ShopCharacter.instance.GetEnemy().SetActive(false);
	}

	public void EndPlaying()
	{
		GameAttribute ga = GameAttribute.gameAttribute;
		if (!ga.isPlaying)
			return;
		ga.isPlaying = false;
		ga.pause = false;
		savingMe = false;

		GameData.SaveBill(GameData.LoadBill() + ga.bill);
		if ((int)ga.distance > GameData.LoadHighScore())
			GameData.SaveHighScore((int)ga.distance);
		GameData.SaveMissionsAttributes();
		GameData.SaveToDisk();
		GUIController.instance.SetTotalBills(GameData.LoadBill());
		GUIController.instance.SetHighScore(GameData.LoadHighScore());

		AppEventHandler.UpdateAddRaces();
		if (!noAds && AppEventHandler.GetAddRaces() >= AppEventHandler.RacesBetweenAds)
		{
			AppEventHandler.showAdMobStaticAd();
			AppEventHandler.RasetAddRaces();
		}

		// back to the showroom
		EndIntro();
		ShopCharacter.instance.DisablePilots();
		ShopCharacter.instance.Init();
	}

	public bool IsPlaying()
	{
		return GameAttribute.gameAttribute.isPlaying;
	}

	public Controller GetPlayerController()
	{
		return ShopCharacter.instance.GetPlayer().GetComponent<Controller>();
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Save me
	//-------------------------------------------------------------------------------------------------------------------------
	public int GetSaveMeCost()
	{
		return saveMeCost;
	}

	public void SaveMe()
	{
		GameAttribute.gameAttribute.life = maxLife;
		savingMe = false;
		ShopCharacter.instance.ResetAnimation();
		Invoke("BeginRace", introTime);
	}

	public void PauseSaveMeCountDown()
	{
		saveMePaused = true;
	}

	public void ResumeSaveMeCountDown()
	{
		saveMePaused = false;
	}

	public void ResetSaveMe()
	{
		saveMeCountDown = saveMeTime;
		saveMePaused = false;
	}

	//-------------------------------------------------------------------------------------------------------------------------
	// Tutorial: each step begins with two stages, then the player does it; the last step saves it done
	//-------------------------------------------------------------------------------------------------------------------------
	private void Tutorial()
	{
		tutorialTime += Time.deltaTime;
		if (tutorialTime >= 3.0f * tutorialStageTime)
		{
			tutorialTime = 0.0f;
			tutorialStep++;
			if (tutorialStep >= tutorialSteps.Length)
			{
				GameData.SaveTutorial(false);
				GameData.SaveToDisk();
				Debug.Log("Tutorial: done");
			}
			else
				Debug.Log("Tutorial: " + tutorialSteps[tutorialStep]);
		}
	}

	public bool IsDoingTutorial()
	{
		return IsPlaying() && GameData.LoadTutorial();
	}

	public int GetTutorialStepInd(string step)
	{
		return Array.IndexOf(tutorialSteps, step);
	}

	public bool PassedBeginningStep2()
	{
		return tutorialTime >= 2.0f * tutorialStageTime;
	}
}
