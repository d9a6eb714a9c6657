/*
 * Routes button presses from the menus, shop and gameplay screens to the singletons that hold game
 * state, and exposes itself through a static instance set in Awake. Most handlers first ask
 * PatternSystem whether loading is complete and do nothing until it is. Every store purchase sets
 * ShopCharacter.instance.buying before passing a product id to Bridge. The save-me flow either
 * spends pooled bills or pauses the countdown and offers a pack through a Dialog, whose OnComplete
 * callback later buys or resets. Downbar handlers store the time of a top-level panel click in
 * clicIniDB, so a sub-panel click in that same frame is ignored.
 */
using UnityEngine;
using System.Collections;

public class GUICallbacks : MonoBehaviour {

	/// <summary>
	/// Set in Awake; if more than one GUICallbacks wakes, the last one wins. It stays null until
	/// the first Awake runs.
	/// </summary>
	public static GUICallbacks instance;

	/// <summary>
	/// Cached once in Awake. OnClickGPSaveMe uses it to choose what a shortfall of bills does: iOS
	/// and Android get a store offer, while any other platform, the editor included, gets the
	/// save-me for free.
	/// </summary>
	private bool isiOSorAndroid;

	private void Awake()
	{
		instance = this;
		isiOSorAndroid = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android;
	}
	
	private void Start()
	{
		// A false saved sound flag pauses the audio listener at launch, so a muted setting carries
		// across sessions.
		if (!GameData.LoadSound()) {
			AppEventHandler.AudioListenerPause(true);
		}
	}

	//main menu
	public void OnClickMMChangeLanguage()
	{		
		// Moves to the next language in the list from LocalizationManager and wraps at the end.
		// With three languages and the current one at index 2, idx becomes 3 and wraps to 0. If
		// the current language is missing, IndexOf gives -1, which becomes 0.
		int idx= I2.Loc.LocalizationManager.GetAllLanguages().IndexOf(I2.Loc.LocalizationManager.CurrentLanguage);
		idx++;
		if( idx >= I2.Loc.LocalizationManager.GetAllLanguages().Count ) idx=0;
		I2.Loc.LocalizationManager.CurrentLanguage= I2.Loc.LocalizationManager.GetAllLanguages()[idx];	
		GUIController.instance.language.text=I2.Loc.LocalizationManager.CurrentLanguage;
	}

	public void OnClickMMReplayVideo()
	{
	}

	//SHOP
	public void OnClickMMBuyCar()
	{
		// The grid that holds the pressed button is its parent. That grid's focused element is
		// passed to BuyCar, and BuySkin below reads it the same way.
		if(PatternSystem.instance.GetLoadingComplete()) ShopCharacter.instance.BuyCar(UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement());
	}

	public void OnClickMMBuySkin()
	{
		if(PatternSystem.instance.GetLoadingComplete()) ShopCharacter.instance.BuySkin(UIButton.current.transform.parent.GetComponent<GUIGrid>().GetFocusedElement());
	}

	public void OnClickMMBuyMission()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The pressed object is matched against the three buy-mission buttons to get slot 0, 1
			// or 2. A press from any other object buys nothing.
			if(UIButton.current.gameObject==GUIController.instance.buyMissionButtons[0].gameObject)
				ShopCharacter.instance.BuyMission(0);
			else if(UIButton.current.gameObject==GUIController.instance.buyMissionButtons[1].gameObject)
				ShopCharacter.instance.BuyMission(1);
			else if(UIButton.current.gameObject==GUIController.instance.buyMissionButtons[2].gameObject)
				ShopCharacter.instance.BuyMission(2);
		}
	}

	public void OnClickMMUpgradeNitro()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The bars and the spark effect update only when UpgradeNitro returns true. A failed
			// upgrade leaves the display as it was, and the magnet and score upgrades below follow
			// the same pattern.
			if(ShopCharacter.instance.UpgradeNitro()){
				GUIController.instance.UpdateUpgradeBars("Nitro");
				GUIController.instance.NitroSpark();
			}
		}
	}

	public void OnClickMMUpgradeMagnet()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			if(ShopCharacter.instance.UpgradeMagnet()){
				GUIController.instance.UpdateUpgradeBars("Magnet");
				GUIController.instance.MagnetSpark();
			}
		}
	}

	public void OnClickMMUpgradeMultScore()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			if(ShopCharacter.instance.UpgradeMultScore()){
				GUIController.instance.UpdateUpgradeBars("MultScore");
				GUIController.instance.MultSpark();
			}
		}
	}

	public void OnClickMMBuyBox()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The reward panel opens only when BuyBox reports success.
			if(ShopCharacter.instance.BuyBox()){
				GUIController.instance.OpenPanelReward(GUIController.RewardType.Box);
			}
		}
	}

	public void OnClickMMOpenBoxInfo()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.OpenPanelBuyBoxInfo();
	}

	public void OnClickMMCloseBoxInfo()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.ClosePanelBuyBoxInfo();
	}

	public void OnClickMMCloseNews()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.ClosePanelNews();
	}

	public void OnClickMMBuyImpulse()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// BuyImpulse returns nothing used here, so the spark plays on every press once loading
			// is complete. The shield and full-multiply handlers below behave the same way.
			ShopCharacter.instance.BuyImpulse();
			GUIController.instance.ImpulseSpark();
		}
	}

	public void OnClickMMBuyShield()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.BuyShield();
			GUIController.instance.ShieldSpark();
		}
	}

	public void OnClickMMBuyFullMultiply()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.BuyFullMultiply();
			GUIController.instance.FullMultSpark();
		}
	}

	public void OnClickMMFreeCoins()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The press is logged to analytics before ShopCharacter handles it. The free box
			// handler below does the same.
			AlleTro.Bridge.logEventGoogleAnalytics("Free Coins", "Pressed");
			ShopCharacter.instance.FreeCoins();
		}
	}
	
	public void OnClickMMFreeBox()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			AlleTro.Bridge.logEventGoogleAnalytics("Free Box", "Pressed");
			ShopCharacter.instance.FreeBox();
		}
	}
	
	public void OnClickMMNoAds()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Marks a purchase as pending on ShopCharacter before the product request goes to
			// Bridge. Every buyProduct call in this class is preceded by this flag.
			ShopCharacter.instance.buying=true;
			AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.noads");
		}
	}




	//MAIN MENU PANELS
	public void OnClickPlay()
	{
		// Play needs three things: loading done, the selected player unlocked and its skin
		// unlocked. If any of them fails, the press is ignored.
		if(PatternSystem.instance.GetLoadingComplete() && ShopCharacter.instance.IsCurrentPlayerUnlocked () && ShopCharacter.instance.IsCurrentSkinUnlocked ()) {		
			// On the first play after a new version, the news panel opens and play still starts in
			// the same call.
			if (AppEventHandler.FirstTimeNewVersion()) {
				GUIController.instance.OpenPanelNews();
			}
			GUIController.instance.cameraScore.SetActive(false);
			GUIController.instance.Play();
		}
	}

	public void OnClickSound()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Flips the saved sound flag and writes it to disk at once. It then toggles the
			// listener pause from its live state, and Start has already matched that state to the
			// saved flag at launch.
			GameData.SaveSound(!GameData.LoadSound());
			GameData.SaveToDisk();
			AppEventHandler.AudioListenerPause(!AudioListener.pause);
			GUIController.instance.UpdateSoundBtt();
		}
	}

	public void OnClickMMCrossPromotionUp ()
	{
		// The cross-promotion handlers skip the loading check. The upper and lower icons differ
		// only in which stored name and store address they read from GameData.
		AlleTro.Bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconUpCrossPromotion(), "First Icon");
		AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconUpCrossPromotion ());
	}

	public void OnClickMMCrossPromotionDown ()
	{
		AlleTro.Bridge.logEventGoogleAnalytics("Cross Promotion", GameData.LoadNameIconDownCrossPromotion(), "Second Icon");
		AlleTro.Bridge.viewStoreProduct(GameData.LoadUrlIconDownCrossPromotion());
	}

	public void OnClickOMLeaderboard()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// An authenticated player sees the leaderboard directly. Otherwise a localized
			// two-button Dialog opens, and OnDialogComplete handles the answer.
			if (AppEventHandler.IsPlayerGameCenterAuthenticated()) {
				AlleTro.Bridge.showLeaderboard(AppEventHandler.LeaderboardId);
			} else {
				Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_44"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_45"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_50"), Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_51"));
				dialog.OnComplete += OnDialogComplete;
			}
		}
	}

	/// <summary>
	/// A true result saves that the leaderboard should be shown and starts the Game Center manager.
	/// A false result does nothing.
	/// </summary>
	private void OnDialogComplete(bool result)
	{
		if (result) {
			GameData.SaveShowingLeaderboard(true);
			AlleTro.Bridge.initGameCenterManager();
		}
	}

	public void OnClickOMRateUs()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// UniRate checks whether the network is available before it prompts.
			UniRate.Instance.RateIfNetworkAvailable();
		}
	}

	public void OnClickMail()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {

			string toAddress = "support@studio.example";
			// The subject joins a localized term with the app's bundle version, so each support
			// mail carries the build it came from.
			string subject = Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_39") + " (ANDROID - V" + AppEventHandler.bundleVersion + ")";
			
			AlleTro.Bridge.sendMail(subject, toAddress);
		}
	}

	public void OnClickOMRestore()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The wait panel opens before the restore request, so the player sees activity while
			// the store answers.
			GUIController.instance.OpenPanelWait();
			AlleTro.Bridge.restorePurchases();
		}
	}

	public void OnClickGPOpenConsumibles()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.OpenPanelConsumibles();
	}

	public void	OnClickGPCloseConsumibles()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.ClosePanelConsumibles ();
	}
	
	//GAMEPLAY PANELs
	public void OnClickGPUseImpulse()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.UseImpulse();
	}
	
	public void OnClickGPUseShield()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Outside the tutorial the shield is always allowed. During the tutorial it is allowed
			// only on the step named "shield", and only once PassedBeginningStep2 is true.
			if(!GameController.instace.IsDoingTutorial() || (GameController.instace.tutorialStep==GameController.instace.GetTutorialStepInd("shield") && GameController.instace.PassedBeginningStep2())) GUIController.instance.UseShield();
		}
	}

	public void OnClickGPUseFullMultiply()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.UseFullMultiply();
	}

	public void OnClickGPSuspend()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Suspend needs an active run with life above zero, so a dead run cannot be suspended.
			// The volume set to 0 here is set back to 1 by OnClickGPResume. The suspended flag
			// marks this pause as a suspend, and OnClickGPResumeSuspend clears it.
			if(GameAttribute.gameAttribute.isPlaying && GameAttribute.gameAttribute.life>0.0f) {
				AudioListener.volume=0.0f;
				GameAttribute.gameAttribute.Pause();
				GameAttribute.gameAttribute.suspended=true;
				AlleTro.Bridge.logScreenGoogleAnalytics("Pause");
			}
		}
	}
	
	public void OnClickGPResumeSuspend()
	{
		// This line sits outside any loading check, so suspended is cleared even when the resume
		// call that follows does nothing.
		GameAttribute.gameAttribute.suspended=false;
		OnClickGPResume();
	}
	
	public void OnClickGPPause()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// This handler checks GameController.IsPlaying, while the suspend handler checks
			// GameAttribute.isPlaying.
			if(GameController.instace.IsPlaying() && GameAttribute.gameAttribute.life>0.0f) {
				GUIController.instance.Pause();
			}
		}
	}
	
	public void OnClickGPResume()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Resumes using GameController.resumeTime and sets the volume to 1, whatever it was
			// before the suspend.
			GUIController.instance.Resume(GameController.instace.resumeTime);
			AudioListener.volume=1.0f;
		}
	}

	public void OnClickGPSaveMe()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Bills saved in GameData and bills earned this run in GameAttribute are pooled
			// against the save-me cost.
			if(GameData.LoadBill()+GameAttribute.gameAttribute.bill >= GameController.instace.GetSaveMeCost()) {
				//normal buy save me
				int tmpSave = GameData.LoadBill();
				// Saved bills are spent first, and only the remainder comes out of the run's
				// bills. For example, with a cost of 5, 3 saved and 4 from the run, the saved
				// bills drop to 0 and the run's bills drop by 2, leaving 2.
				if(tmpSave>=GameController.instace.GetSaveMeCost()) {
					tmpSave-=GameController.instace.GetSaveMeCost();
					GameData.SaveBill(tmpSave);
				} else {
					GameData.SaveBill(0);
					GameAttribute.gameAttribute.bill-=(GameController.instace.GetSaveMeCost()-tmpSave);
				}
				
				// Only a save-me with a cost above zero is logged. A zero cost still revives.
				if(GameController.instace.GetSaveMeCost()>0) AlleTro.Bridge.logEventGoogleAnalytics("Save Me", "Done", "Bills", GameController.instace.GetSaveMeCost());
				
				// The save-me UI is hidden, then the player is revived, then the new bill totals
				// are written to disk.
				GUIController.instance.SaveMeOff();
				GameController.instace.SaveMe();
				GameData.SaveToDisk();

				return;
			} else {
				// Off iOS and Android, a shortfall still grants the save-me, with no payment and
				// no dialog.
				if(!isiOSorAndroid) {
					GUIController.instance.SaveMeOff();
					GameController.instace.SaveMe();
				} else {
					// The countdown is held while the purchase dialog is open. Every branch that
					// ends the dialog either buys or calls ResetSaveMe; with no dialog it goes on.
					GameController.instace.PauseSaveMeCountDown();
					// Shortfall example: with a cost of 10, 2 saved and 3 from the run, tmpBills
					// is 5 and costSaveMe is 5. The dialog shows that 5 as the missing amount.
					int tmpBills = GameData.LoadBill()+GameAttribute.gameAttribute.bill;
					int costSaveMe= GameController.instace.GetSaveMeCost() - tmpBills;
					// The loop reads the product ids by the same index as
					// ShopCharacter.buyBillsAmount, which holds the bills each pack adds.
					string[] strProds=new string[3] {"com.alletro.dirtbikeexplorationracing.bunchofnuts","com.alletro.dirtbikeexplorationracing.heapofnuts","com.alletro.dirtbikeexplorationracing.crateofnuts"};
					// n is declared outside the loop so it keeps its value after the loop. If n
					// equals the array length afterwards, no pack covered the shortfall.
					int n;
					for(n=0;n<strProds.Length;n++) {
						// Offers the first, smallest pack that covers the shortfall. The break
						// leaves after one offer. If no pack is big enough, no dialog is shown.
						if(tmpBills+ShopCharacter.instance.buyBillsAmount[n] >= GameController.instace.GetSaveMeCost()) {
							// If the store is loaded and connected, the dialog offers pack n with
							// its localized price. Otherwise a store load is started and a
							// message-only dialog reports the shortfall.
							if(AlleTro.Bridge.IsStoreLoaded && AlleTro.Bridge.IsConnected) {
								Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_09"), 
								                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_10") 
								                              + costSaveMe.ToString() 
								                              + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_11") 
								                              + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_12")
								                              + ShopCharacter.instance.buyBillsAmount[n].ToString()
								                              + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_13") 
								                              + AlleTro.Bridge.getProductLocalizedPrice(strProds[n]) 
								                              + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_14"), 
								                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_01"),
								                              Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_02"));
								// The chosen product id is saved here because
								// OnBuyMoreCoinsDialogComplete receives only the bool result.
								GameData.SavePackageToBuy(strProds[n]);
								dialog.OnComplete += OnBuyMoreCoinsDialogComplete;
							} else {
								AlleTro.Bridge.loadStore();
								Dialog dialog = Dialog.Create(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_19"), 
								    Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_20") 
								    + costSaveMe.ToString() 
								    + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_21") 
								    + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_22"));
								// Whatever the answer, closing this message leads to ResetSaveMe.
								dialog.OnComplete += OnCompleteMessage;
							}
						break;
						}
					}
					// When no pack was big enough, no dialog opened, so the countdown paused above
					// is resumed here.
					if(n==strProds.Length) GameController.instace.ResumeSaveMeCountDown();
				}
			}
		}
	}
	
	public void OnClickGPSaveMeVideo()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// This call only starts the free save-me request. The revive itself happens in
			// SaveMeVideo after OnGPSaveMeVideoComplete is called.
			ShopCharacter.instance.FreeSaveMe();
		}
	}
	public void OnGPSaveMeVideoComplete()
	{
		// The coroutine is started by its name, so StopCoroutine with the same name can stop it.
		StartCoroutine("SaveMeVideo");
	}
	private IEnumerator SaveMeVideo()
	{
		// Waits 0.1 s of scaled time before reviving. Unlike the paid path, ResetSaveMe follows
		// SaveMe here, and nothing is written to disk.
		yield return new WaitForSeconds(0.1f);
		AlleTro.Bridge.logEventGoogleAnalytics("Save Me", "Done", "Video");
		GUIController.instance.SaveMeOff();
		GameController.instace.SaveMe();
		GameController.instace.ResetSaveMe();
	}

	private void OnBuyMoreCoinsDialogComplete(bool result)
	{
		// On a true result, the package saved in OnClickGPSaveMe is bought and flagged as bought
		// from save-me. On a false result, the save-me is reset.
		if (result) {
			ShopCharacter.instance.buying=true;
			GameData.SaveBuyingNutsFromSaveMe(true);
			AlleTro.Bridge.buyProduct(GameData.LoadPackageToBuy());	
		} else {
			GameController.instace.ResetSaveMe();
		}
	}

	/// <summary>
	/// The result is ignored, because this dialog only shows a message.
	/// </summary>
	private void OnCompleteMessage(bool result)
	{
		GameController.instace.ResetSaveMe();
	}
	
	public void OnClickGPHome()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.Home();
	}
	
	public void OnClickGPBack()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// Back hides the score camera, opens the start panel, and then ends the run.
			GUIController.instance.cameraScore.SetActive(false);
			GUIController.instance.OpenPanelIni();
			GameController.instace.EndPlaying();
		}
	}
	
	public void OnClickGPShare()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// The distance is cast to int, which truncates it toward zero, and placed between two
			// localized terms in the share text.
			int distance= (int)GameAttribute.gameAttribute.distance;
			AlleTro.Bridge.startShareIntent(Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_67"), 
			                                Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_68")+ distance.ToString() + Missions.instance.GetLanguageSource().GetTermTranslation("TEXTOS/TEXTO_69"));
		}
	}

	public void OnClickGPCoinsx2()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.buying=true;
			AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.doublecoins");
		}
	}

	public void OnClickPackCoins()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.buying=true;
			// The pressed object is matched in order against the four coin buttons, and its index
			// picks the product. Bills and banner packs below work the same way.
			if(UIButton.current.gameObject==GUIController.instance.buyCoinsButtons[0]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.stackofcoins");
			else if(UIButton.current.gameObject==GUIController.instance.buyCoinsButtons[1]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.pileofcoins");
			else if(UIButton.current.gameObject==GUIController.instance.buyCoinsButtons[2]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.vaultofcoins");
			else if(UIButton.current.gameObject==GUIController.instance.buyCoinsButtons[3]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.mountainofcoins");
		}
	}
	
	public void OnClickPackBills()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.buying=true;
			if(UIButton.current.gameObject==GUIController.instance.buyBillsButtons[0]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.bunchofnuts");
			else if(UIButton.current.gameObject==GUIController.instance.buyBillsButtons[1]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.heapofnuts");
			else if(UIButton.current.gameObject==GUIController.instance.buyBillsButtons[2]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.crateofnuts");
			else if(UIButton.current.gameObject==GUIController.instance.buyBillsButtons[3]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.mountainofbills");
		}
	}
	
	public void OnClickPack()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			ShopCharacter.instance.buying=true;
			// Banner buttons 0 and 3 request the same pack.
			if(UIButton.current.gameObject==GUIController.instance.bannersBtt[0] || UIButton.current.gameObject==GUIController.instance.bannersBtt[3]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.pack_01");
			else if(UIButton.current.gameObject==GUIController.instance.bannersBtt[1]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.pack02");
			else if(UIButton.current.gameObject==GUIController.instance.bannersBtt[2]) 
				AlleTro.Bridge.buyProduct("com.alletro.dirtbikeexplorationracing.pack03");		
		}
	}
	
	/// <summary>
	/// Holds Time.time of the last click that opened a top-level downbar panel: player, mission or
	/// shop. ClicOnDownbarIni compares the current time against it.
	/// </summary>
	private float clicIniDB;

	//DOWNBAR OPEN PANELS
	public void OnClickOpenIni()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.OpenPanelIni();
	}
	
	public void OnClickOpenPlayer()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			GUIController.instance.OpenPanelPlayer();
			// The recorded time makes the player sub-panel handlers ignore any click that arrives
			// in this same frame.
			clicIniDB=Time.time;
		}
	}
	
	public void OnClickOpenPlayerSkin()
	{
		// Three guards apply: loading is done, this is not the frame in which a top-level panel
		// opened, and the skin panel is not already open. The other sub-panel handlers use the
		// same pattern.
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelSkin()) GUIController.instance.OpenPanelSkin();
	}
	
	public void OnClickOpenPlayerCar()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelCar()) GUIController.instance.OpenPanelCar();
	}
		
	public void OnClickOpenPlayerUpgrades()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelUpgrades()) GUIController.instance.OpenPanelUpgrades();
	}
	
	public void OnClickOpenMission()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			GUIController.instance.OpenPanelMission();
			clicIniDB=Time.time;
		}
	}
	
	public void OnClickOpenMissionGP()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionGP()) GUIController.instance.OpenPanelMissionGP();
	}

	public void OnClickOpenMissionDaily()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionDaily()) GUIController.instance.OpenPanelMissionDaily();
	}

	public void OnClickOpenMissionCollect()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelMissionCollect()) GUIController.instance.OpenPanelMissionCollect();
	}
	
	public void OnClickOpenShop()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			// This handler passes true to OpenPanelShop, while OnClickOpenShopIni passes false.
			// Both record the click time.
			GUIController.instance.OpenPanelShop(true);
			clicIniDB=Time.time;
		}
	}

	public void OnClickOpenShopIni()
	{
		if(PatternSystem.instance.GetLoadingComplete()) {
			GUIController.instance.OpenPanelShop(false);
			clicIniDB=Time.time;
		}
	}

	public void OnClickOpenShopCoins()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelCoins()) GUIController.instance.OpenPanelCoins();
	}
	
	public void OnClickOpenShopBills()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelBills()) GUIController.instance.OpenPanelBills();
	}
	
	public void OnClickOpenShopConsum()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelBuyConsum()) GUIController.instance.OpenPanelBuyConsum();
	}
	
	public void OnClickOpenShopBox()
	{
		if(PatternSystem.instance.GetLoadingComplete() && !ClicOnDownbarIni() && !GUIController.instance.IsPanelBuyBox()) GUIController.instance.OpenPanelBuyBox();
	}
	
	public void OnClickOpenOptions()
	{
		if(PatternSystem.instance.GetLoadingComplete()) GUIController.instance.OpenPanelOptions();
	}
	
	//FB Twitter Google +

	public void OnClickFacebookButton()
	{  
		// If the Facebook app is installed, its app link opens. Otherwise the web page opens.
		if(GUIController.instance.facebookInstalled){
			AlleTro.Bridge.openUrl("fb://facewebmodal/f?href=https://www.facebook.com/ExampleStudio");
			} else {
				AlleTro.Bridge.openUrl("https://www.facebook.com/ExampleStudio");
			}
		// The reward flag depends only on reachability at the moment of the press. With carrier
		// data or a local network, the reward is set, the button is disabled and the press is
		// logged. With neither, the flag is cleared.
		if(Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork) {
			GUIController.instance.socialNetworkReward=true;
			GUIController.instance.DisableFacebookButton();
			AlleTro.Bridge.logEventGoogleAnalytics("Facebook", "Pressed");
		} else  {
			GUIController.instance.socialNetworkReward=false;
		}
	}
	
	public void OnClickTwitterButton()
	{
		if(GUIController.instance.twitterInstalled){
				AlleTro.Bridge.openUrl("twitter://user?user_id=TWITTER_USER_ID");
		} else {
			AlleTro.Bridge.openUrl("https://twitter.com/examplestudio");
		}
		// Reachability decides the Twitter reward and whether the button is disabled, in the same
		// way as the Facebook handler.
		if(Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork) {
			GUIController.instance.socialNetworkReward=true;
			GUIController.instance.DisableTwitterButton();
			AlleTro.Bridge.logEventGoogleAnalytics("Twitter", "Pressed");
		} else  {
			GUIController.instance.socialNetworkReward=false;
		}	
	}
	
	public void OnClickGoogleButton()
	{
		if(GUIController.instance.googlePlusInstalled){
			AlleTro.Bridge.openUrl("https://plus.google.com/+ExampleStudio/posts");
		} else {
			AlleTro.Bridge.openUrl("https://plus.google.com/+ExampleStudio/posts");
		}
		// Reachability decides the Google Plus reward and whether the button is disabled, in the
		// same way as the other social handlers.
		if(Application.internetReachability==NetworkReachability.ReachableViaCarrierDataNetwork || Application.internetReachability==NetworkReachability.ReachableViaLocalAreaNetwork) {
			GUIController.instance.socialNetworkReward=true;
			GUIController.instance.DisableGooglePlusButton();
			AlleTro.Bridge.logEventGoogleAnalytics("Google Plus", "Pressed");
		} else  {
			GUIController.instance.socialNetworkReward=false;
		}
	}

	/// <summary>
	/// Time.time holds a single value for the whole frame. So this returns true only during the
	/// frame in which the last top-level downbar click was recorded.
	/// </summary>
	private bool ClicOnDownbarIni()
	{
		//would be the same clickId so avoid to click in the same panel more than once
		return clicIniDB==Time.time;
	}
}
