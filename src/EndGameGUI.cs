/*
 * Runs the end-of-level screen for a won or lost bridge level. It sets up the stars, score, hint
 * button, rate button and icon panels, and sends each button press to the ProgressController on
 * the "Finish" object. Callers come in through TryShowEndPopup for a win and tryFailPopup for a
 * loss. Either one can show a hard-mode or easy-mode offer instead, based on counters in
 * PlayerPrefsMD5 checked against remote thresholds. Start subscribes to the button, store, video
 * and rate events, and OnDestroy removes the store, touch, video and rate subscriptions. A locked
 * next level opens an unlock menu, where a purchase or a video sets a pending flag that the
 * matching success event uses to advance.
 */
using UnityEngine;
using System;


public class EndGameGUI : MonoBehaviour {
	/// <summary>
	/// Start sets this to currentlyPlayedLevel - 1, so level 5 stores 4. It is static, so other
	/// code can read it after this object is gone.
	/// </summary>
	public static int playedLevel;
	/// <summary>
	/// Set to true by the level-select button just before mainMenuCommand. It is static, so it
	/// outlives this screen, and nothing in this class clears it.
	/// </summary>
	public static bool quitToLevels = false;
	public ButtonScript nextLevesBS;
	public ButtonScript restartLevelBS;
	public ButtonScript mainMenuBS;
	public ButtonScript hintBS;
	public ButtonScript upgradeBS;
	public ButtonScript backStoreBS;
	public ButtonScript levelSelectBS;
	public ButtonScript hintButton;
	public GameObject easyModePopup;
	public ButtonScript easyModeBuy;
	public ButtonScript easyModeCancel;
	public GameObject hardModePopup;
	public ButtonScript hardModeBuy;
	public ButtonScript hardModeCancel;
	public GameObject bstar1;
	public GameObject bstar2;
	public GameObject bstar3;
	public GameObject sstar1;
	public GameObject sstar2;
	public GameObject sstar3;
	public GameObject failLabel;
	public GameObject succesLabel;
	public GameObject storeMenu;
	public GameObject scoreGO;
	public GameObject scoreLabelGO;
	public GameObject noCoinsLabel;
	public ButtonScript ok;
	public GameObject unlockMenu;
	public ButtonScript UnlockAllLevels;
	public ButtonScript UnlockAll;
	public ButtonScript UnlockForVideo;
	public ButtonScript UnlockCancel;
	/// <summary>
	/// Start replaces any value set in the Inspector with the child named "parent". That child is
	/// the main panel that the unlock menu and the rate callbacks hide and show.
	/// </summary>
	public GameObject parent;
	public GameObject coinMenu;

	public ButtonScript shareButton;

	public ButtonScript rateThisAppButton;

	public IconsInMenu otherGames;
	public IconsInMenu otherGames2;
	
	/// <summary>
	/// Start records the main panel's world position. showStore slides the store menu here to cover
	/// the panel.
	/// </summary>
	private Vector3 mainScreenStartPos;
	/// <summary>
	/// Start records the store menu's off-screen position. hideStore slides the menu back here.
	/// </summary>
	private Vector3 storeScreeenStartPos;
	private bool vidWatching;

	/// <summary>
	/// Blocks the body of ShowEndPopup from running twice until restart clears this flag.
	/// ShowFailPopup sets it but never checks it. RateThisAppWasHidden only restores the screen
	/// while it is true.
	/// </summary>
	public bool popupAlreadyShown = false;
	/// <summary>
	/// Records whether the star objects are raised 20 units for the success layout. Success raises
	/// them only when false and failure lowers them only when true, so repeated calls don't move
	/// them further.
	/// </summary>
	private bool starsUp = false;

	/// <summary>
	/// When true, the next-level button skips the availability check. ShowEndPopup sets it and
	/// ShowFailPopup clears it.
	/// </summary>
	public bool success = false;

	private  GameplayGUI gameplayGUI;
	/// <summary>
	/// Set when the player asks for a video to unlock the next level. nextLevel or
	/// videoFailEventHandler clears it, so a later video result from elsewhere does nothing here.
	/// </summary>
	private bool vidForNextLevel = false;
	private ProgressController progresController;

	/// <summary>
	/// Caches the interaction component from "Main Camera". Unity runs Awake before OnEnable and
	/// Start, so the show and restart paths can use engineUserInteraction for blockCamera, the
	/// bridge cost and score lookups.
	/// </summary>
	void Awake()
	{
		engineUserInteraction = GameObject.Find("Main Camera").GetComponent<EngineUserInteraction>();
	}


	/// <summary>
	/// Handles both the video success event and the coin menu's unlockLevelSuccess, but acts only
	/// when a video unlock is pending. For example, with level 7 current it marks level 8 available
	/// in the current mode, then advances.
	/// </summary>
	void nextLevel()
	{
		if(vidForNextLevel)
		{
			ProgressController.MarkLevelAsAvailable(ProgressController.currentlyPlayedLevel+1, GameModeHelper.currentMode);
			GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			vidForNextLevel =false;
		}
	}

	/// <summary>
	/// Hides all four unlock options and shows the no-coins label and ok button. The ok handler in
	/// Start brings the options back.
	/// </summary>
	void notEnoughCoins()
	{
		UnlockAllLevels.gameObject.SetActive(false);
		UnlockAll.gameObject.SetActive(false);
		UnlockForVideo.gameObject.SetActive(false);
		UnlockCancel.gameObject.SetActive(false);
		noCoinsLabel.SetActiveRecursively(true);
		ok.gameObject.SetActiveRecursively(true);
	}
	bool block = false;


	void ToggleTouch()
	{
	}
	/// <summary>
	/// Set by both unlock purchase buttons before the purchase starts. HandlePurchaseSucesfullEvent
	/// reads it so that only a purchase started from this menu advances the level.
	/// </summary>
	bool inappForNextLevel =false;

	/// <summary>
	/// Detaches from static and singleton events so they stop calling a destroyed component. The
	/// facade handlers are removed only while the facade instance still exists. The coin menu
	/// subscription made in Start is not removed here.
	/// </summary>
	void OnDestroy()
	{
		IAPManager.Instance.PurchaseSuccessful -= HandlePurchaseSucesfullEvent;
		PluginManager.DisableAllTouchesEvent-= ToggleTouch;
		PluginManager.EnableAllTouchesEvent -= ToggleTouch;
		if(PluginManagerFacade.Instance != null)
		{
			PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent-=nextLevel;


			PluginManagerFacade.Instance.FailWhileWathchingVideoEvent-=videoFailEventHandler;
		}
		PluginManager.RateThisAppFailEvent-=RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent-=RateThisAppWasHidden;
	}

	/// <summary>
	/// Acts only if a video unlock was pending. It swaps the unlock options for the no-coins label
	/// and ok button, shows ok's first child, and hides the back background. Clearing the flag
	/// means a later success event won't advance the level.
	/// </summary>
	void videoFailEventHandler()
	{
		if(vidForNextLevel)
		{
			noCoinsLabel.SetActive(true);
			ok.gameObject.SetActive(true);
			UnlockAll.gameObject.SetActive(false);
			UnlockForVideo.gameObject.SetActive(false);
			UnlockAllLevels.gameObject.SetActive(false);
			UnlockCancel.gameObject.SetActive(false);
			ok.transform.GetChild(0).gameObject.SetActive(true);
			unlockMenu.transform.Find("backButtonBG").gameObject.SetActive(false);	
			vidForNextLevel =false;
		}		
	}
	/// <summary>
	/// Runs when the rate prompt closes, whether or not the player rated. If the popup is up, it
	/// brings back the icons and main panel and picks the rate button version again. ver1 is used
	/// when the remote hint amount is "0" or empty, or the game is already rated; otherwise ver2.
	/// With "2" the label reads "RATE ME - GET 2 FREE HINTS", and with "1" it reads "... FREE
	/// HINT".
	/// </summary>
	void RateThisAppWasHidden()
	{
		if(popupAlreadyShown)
		{
			showIcons();
			parent.SetActive(true);
			if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty) || PlayerPrefsMD5.GetInt("GameRated")!=0)
			{
				rateThisAppButton.transform.Find("ver1").gameObject.SetActive(true);
				rateThisAppButton.transform.Find("ver2").gameObject.SetActive(false);
			}
			else
			{
				rateThisAppButton.transform.Find("ver1").gameObject.SetActive(false);
				rateThisAppButton.transform.Find("ver2").gameObject.SetActive(true);
				if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1"))
				{
					rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINT";
				}
				else
				{
					rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINTS";
				}
			}
		}
	}
	/// <summary>
	/// arg1 is the product id. Only the two unlock products advance the level, and only when the
	/// purchase started here. arg2 is ignored, and hard-mode and easy-mode purchases are not
	/// handled in this class.
	/// </summary>
	void HandlePurchaseSucesfullEvent (string arg1, string arg2)
	{
		if(arg1.Equals("INAPP_UnlockAllLevels")||arg1.Equals("INAPP_DeluxePack"))
		{
			if(inappForNextLevel)
			{
				inappForNextLevel =false;
				GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			}
		}
	}
	/// <summary>
	/// Wires every button and external event once. The handlers depend on progresController from
	/// OnEnable and engineUserInteraction from Awake.
	/// </summary>
	void Start()
	{
		IAPManager.Instance.PurchaseSuccessful+=HandlePurchaseSucesfullEvent;
		PluginManager.RateThisAppFailEvent+=RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent+=RateThisAppWasHidden;
		PluginManager.DisableAllTouchesEvent += ToggleTouch;
		PluginManager.EnableAllTouchesEvent +=ToggleTouch;

		// Looks up the child by name, so the scene must have a child called "parent".
		parent = gameObject.transform.Find("parent").gameObject;
		
		rateThisAppButton.TouchUpInside += (GameObject go) =>
		{
			// Opens the store page for the appId from the local parameters.
			PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));	
		};
		hintButton.TouchUpInside+=(GameObject go) =>
		{
		};
		playedLevel = ProgressController.currentlyPlayedLevel - 1;

		// From level 25 up, the next-level button is hidden at startup.
		if(ProgressController.currentlyPlayedLevel >= 25 )
		{
			nextLevesBS.gameObject.SetActiveRecursively(false);
		}

		PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent +=nextLevel;
		PluginManagerFacade.Instance.FailWhileWathchingVideoEvent +=videoFailEventHandler;
		// This event is also routed to nextLevel, but nextLevel does nothing unless
		// vidForNextLevel is set.
		coinMenu.GetComponent<CoinsBarMenu>().unlockLevelSuccess+=nextLevel;

		unlockMenu.transform.localScale = new Vector3(0, 0, 0);
		// Both positions are read here, before showStore or hideStore tweens move anything.
		mainScreenStartPos = gameObject.transform.Find("parent").transform.position;
		storeScreeenStartPos = gameObject.transform.Find("StoreMenu").transform.position;
		

			
		
		
		shareButton.TouchUpInside+=(GameObject go) =>
		{
			string url = "https://play.google.com/store/apps/details?id=pl.cytetec.BridgeBuilder"; 
			string text = "I'm A Great Bridge Constructor! ";
			string altText = "I'm Great Bridge Constructor! ";
			var appid = PluginManager.GetLocalParameter("appId");
			string[] parameterArray; 
			// The store address is added after the alt text only when a local appId is set. The
			// main text is always passed separately.
			if(!string.IsNullOrEmpty(appid))
			{
				parameterArray = new string[]{
					altText,
					url,
				};
			}
			else
			{
				parameterArray = new string[]{
					altText,
				};
			}
			PluginManager.OpenSharePanel(parameterArray,text);
		};
		// Restores the unlock option list shown by showUnlockMenu. The video option stays hidden
		// while the facade reports IsInReview.
		ok.TouchUpInside+= (GameObject go) =>
		{
		
			noCoinsLabel.SetActive(false);
			ok.gameObject.SetActive(false);
			
			UnlockAll.gameObject.SetActive(true);
			if(PluginManagerFacade.Instance.IsInReview()){
				UnlockForVideo.gameObject.SetActive(false);
			} 
			else
			{
				UnlockForVideo.gameObject.SetActive(true);
			}
			UnlockAllLevels.gameObject.SetActive(true);
			UnlockCancel.gameObject.SetActive(true);
			unlockMenu.transform.Find("backButtonBG").gameObject.SetActive(true);
		};

		// After a loss, the player moves on only if the next level is already available in the
		// current mode; otherwise the unlock menu opens. After a win the button always advances.
		nextLevesBS.TouchUpInside += (GameObject go)  =>
		{
			hideIcons();
			if(!success && !ProgressController.IsLevelAvailable(ProgressController.currentlyPlayedLevel + 1, GameModeHelper.currentMode) )
			{
				showUnlockMenu();
			}
			else
			{
				GameObject.Find("Finish").GetComponent<ProgressController>().nextLevelCommand();
			}
		};	
		UnlockCancel.TouchUpInside+=(GameObject go)=>	
		{
			hideUnlockMenu();
		};	
		// The flag is set before the purchase starts, so the success event finds it even if it
		// fires right away.
		UnlockAll.TouchUpInside+=(GameObject go)  =>
		{
			inappForNextLevel=true;
			IAPManager.Instance.PurchaseProduct("INAPP_DeluxePack");
		};
		// The flag is set after the video is requested. nextLevel or videoFailEventHandler reads
		// and clears it when the result arrives.
		UnlockForVideo.TouchUpInside+=(GameObject go)  =>
		{
			PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
			vidForNextLevel=true;
		};
		UnlockAllLevels.TouchUpInside+=(GameObject go)  =>
		{
			inappForNextLevel=true;
			IAPManager.Instance.PurchaseProduct("INAPP_UnlockAllLevels");
		};

		// Unblocks the camera, restarts through ProgressController and shows the gameplay GUI
		// again. Clearing popupAlreadyShown lets the next result fill the screen again. Unlike
		// restart(), this handler leaves the static building and interaction flags unchanged.
		restartLevelBS.TouchUpInside += (GameObject go)  =>
		{
			hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
			engineUserInteraction.blockCamera(false);
			GameObject.Find("Finish").GetComponent<ProgressController>().restartLevelCommand();
			gameplayGUI = progresController.gameplayGUI;
			gameplayGUI.showGUI();
			gameObject.SetActive(false);
			popupAlreadyShown = false;
		};

		// Passes false to the facade's hide step, where restart and hint pass true.
		mainMenuBS.TouchUpInside += (GameObject go)  =>
		{
			hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(false);
			GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
		};

		// Hands control to the gameplay hint screen and records "end" as the screen to return to,
		// then hides this screen and its icons.
		hintBS.TouchUpInside += (GameObject go) => 
		{
			
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
			gameplayGUI = progresController.gameplayGUI;
			gameplayGUI.showHintButtonHandler();
			gameplayGUI.lastHintScreen = "end";
			if(gameplayGUI.isSimulation)
			{
			}
			hideIcons();
			gameObject.SetActive(false);
		};
		
		upgradeBS.TouchUpInside += (GameObject go)  =>
		{
			showStore();
		};		
		backStoreBS.TouchUpInside += (GameObject go)  =>
		{
			hideStore();
		};	
		levelSelectBS.TouchUpInside += (GameObject go)  =>
		{
			hideIcons();
			PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(false);
			// Sets quitToLevels before mainMenuCommand, so whatever runs next can tell this exit
			// apart from the main-menu button.
			quitToLevels = true;
			GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
		};	

		hardModeBuy.TouchUpInside  += (GameObject go) => {
			IAPManager.Instance.PurchaseProduct("INAPP_HardMode");
		};
		
		// Turning down hard mode falls back to the normal three-star success screen.
		hardModeCancel.TouchUpInside += (GameObject go) => {
			hardModePopup.SetActive(false);
			gameObject.transform.Find("parent").gameObject.SetActive(true);
			ShowEndPopup(3);
			};
		
		easyModeBuy.TouchUpInside += (GameObject go) => {
			IAPManager.Instance.PurchaseProduct("INAPP_EasyMode");
		};
		
		// Turning down easy mode falls back to the normal fail screen. ShowFailPopup adds one to
		// failCounter again.
		easyModeCancel.TouchUpInside += (GameObject go) => {
			easyModePopup.SetActive(false);
			gameObject.transform.Find("parent").gameObject.SetActive(true);
			ShowFailPopup();
			};
		

	}
	private EngineUserInteraction engineUserInteraction;
	public GameObject blockCol;

	public IconsContainerController iconsContainerControllerUp;
	public IconsContainerController iconsContainerControllerLeft;
	public IconsContainerController iconsContainerControllerRight;

	/// <summary>
	/// Runs every time the screen is turned on. Both mode offers and blockCol start hidden,
	/// progresController is fetched again, and the gameplay hint menu is closed.
	/// </summary>
	void OnEnable() 
	{
		hardModePopup.SetActive(false);
		easyModePopup.SetActive(false);
		blockCol.SetActive(false);
		progresController = GameObject.Find("Finish").GetComponent<ProgressController>();
		GameObject.Find("GUI").GetComponent<GameplayGUI>().hintMenu.SetActive(false);
	}

	/// <summary>
	/// ScaleFrom tweens from 1.5 times the current x and y back to the current scale over one
	/// second, leaving z alone. A scale of 2 animates from 3 down to 2. It is called through Invoke
	/// by name, so renaming it breaks those calls.
	/// </summary>
	private void showFirstStar()
	{
		sstar1.gameObject.SetActive(true);
		Vector3 scale = sstar1.transform.localScale;
		Vector3 newScale = new Vector3(scale.x + scale.x * 0.5f, scale.y + scale.y* 0.5f, scale.z);		
		iTween.ScaleFrom(sstar1,newScale,1.0F);
	}
	
	private void showSecondStar()
	{
		sstar2.gameObject.SetActive(true);
		Vector3 scale = sstar2.transform.localScale;
		Vector3 newScale = new Vector3(scale.x + scale.x * 0.5f, scale.y + scale.y* 0.5f, scale.z);		
		iTween.ScaleFrom(sstar2,newScale,1.0F);
	}
	
	private void showThirdStar()
	{
		sstar3.gameObject.SetActive(true);
		Vector3 scale = sstar3.transform.localScale;
		Vector3 newScale = new Vector3(scale.x + scale.x * 0.5f, scale.y + scale.y* 0.5f, scale.z);		
		iTween.ScaleFrom(sstar3,newScale ,1.0F);
	}

	
	
	/// <summary>
	/// Only a three-star win can lead to the hard-mode offer. If the local successCounter has
	/// reached the remote threshold and hard mode is still locked, the offer appears and the count
	/// resets; otherwise the normal screen shows and the count goes up. With a threshold of 3, the
	/// first three such wins show the screen (counts 0 to 2), and the fourth shows the offer. A
	/// remote value that does not parse shows the normal screen without counting.
	/// </summary>
	public void TryShowEndPopup(int starsNumber)
	{
		if(starsNumber == 3)
		{
			try{
				int hardModeAfterWins = Convert.ToInt32(PluginManager.GetRemoteParameter("successCounter"));
				if(PlayerPrefsMD5.GetInt("successCounter")>=hardModeAfterWins&&PlayerPrefsMD5.GetInt("hardModeUnlocked")==0)
				{
						ShowHardModePopup();
						PlayerPrefsMD5.SetInt("successCounter", 0);
				}
				else
				{
					ShowEndPopup(starsNumber);
					PlayerPrefsMD5.SetInt("successCounter", PlayerPrefsMD5.GetInt("successCounter") + 1);
				}
			}
			catch(FormatException)
			{
				 ShowEndPopup(starsNumber);
			}
		}
		else
		{
			ShowEndPopup(starsNumber);
		}
	}
	
	
	/// <summary>
	/// The main body runs once per showing, guarded by popupAlreadyShown. The analytics report at
	/// the end runs on every call, even when the body is skipped.
	/// </summary>
	void ShowEndPopup(int starsNumber)
	{
		Debug.Log("try succes screen");
		if(!popupAlreadyShown)
		{
			gameObject.transform.Find("parent").gameObject.SetActive(true);
			unlockMenu.SetActive(false);
			// For three stars, or when IsHintAvailable returns 1 for the extreme solution, the
			// PulseMe component is stopped and destroyed and the button is set to 0.9 scale.
			// Destroying it keeps the pulse from returning on later showings.
			if(starsNumber > 2 || HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel,HintHelper.EXTREME_SOLUTION_SUFIX, GameModeHelper.currentMode)==1){
				if( hintBS.gameObject.GetComponent<PulseMe>()!=null)
				{
					Vector3 localScalePulse = new Vector3(0.9f,0.9f,0.9f);
					hintBS.gameObject.GetComponent<PulseMe>().StopAnimation();
					Destroy(hintBS.gameObject.GetComponent<PulseMe>());
					hintBS.transform.localScale = localScalePulse;
				}
			}
			gameplayGUI = Refs.GameplayGUI;
			if(progresController == null)
			{
				progresController = GameObject.Find("Finish").GetComponent<ProgressController>();
			}
			
			hintBS.gameObject.SetActive(true);
			// ver1 shows the next hint number out of the maximum when another hint remains and the
			// saved stars for this level are below ONE_STAR. For example, hintOnScene 1 with max 3
			// shows "2/3". In every other case ver2 is shown.
			if(gameplayGUI.hintOnScene+1 <=gameplayGUI.maxHintsAvailableForLevel&&ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode)<ProgressController.ONE_STAR)
			{
				gameObject.transform.Find("parent").Find("HintButton").Find("ver1").gameObject.SetActive(true);
				gameObject.transform.Find("parent").Find("HintButton").Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().
					text = string.Empty+(gameplayGUI.hintOnScene+1)+"/"+gameplayGUI.maxHintsAvailableForLevel;
				gameObject.transform.Find("parent").Find("HintButton").Find("ver2").gameObject.SetActive(false);
			}
			else
			{
				gameObject.transform.Find("parent").Find("HintButton").Find("ver1").gameObject.SetActive(false);
				gameObject.transform.Find("parent").Find("HintButton").Find("ver2").gameObject.SetActive(true);
			}
			gameObject.SetActive(true);
			popupAlreadyShown = true;
			failLabel.SetActive(false);
			// The rate button, "MoreFreeGames" and icon panels are set up only when the plugin
			// manager is ready. Otherwise they keep their last state.
			if(PluginManagerFacade.Instance.IsPluginManagerReady)
			{
				if(PluginManagerFacade.Instance.IsInReview())
				{
					rateThisAppButton.gameObject.SetActive(false);
					gameObject.transform.Find("parent").Find("MoreFreeGames").gameObject.SetActive(false);
				}
				else
				{
					if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty)|| PlayerPrefsMD5.GetInt("GameRated")!=0)
					{
						rateThisAppButton.transform.Find("ver1").gameObject.SetActive(true);
						rateThisAppButton.transform.Find("ver2").gameObject.SetActive(false);
					}
					else
					{
						rateThisAppButton.transform.Find("ver1").gameObject.SetActive(false);
						rateThisAppButton.transform.Find("ver2").gameObject.SetActive(true);
						if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1"))
						{
							rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().
								text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINT";
						}
						else
						{
							rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().
								text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINTS";
						}
					}
					gameObject.transform.Find("parent").Find("MoreFreeGames").gameObject.SetActive(true);
				}


				if(PluginManagerFacade.Instance.IsInReview())
				{
					iconsContainerControllerLeft.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerRight.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerUp.transform.parent.gameObject.SetActive(false);
				}
				else
				{

					// Wide screens use the side icon panels, for example 1920x1080 with a ratio of
					// about 1.78. Narrower screens such as 4:3 (about 1.33) use the top panel.
					// showIcons uses the same 1.6 cutoff.
					float aspect = (float)Screen.width / Screen.height;
					if(aspect > 1.6f)
					{
					iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(true);						
					iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(true);
					iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(false);
					}
					else
					{
							
					iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(false);						
					iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(true);
					}
				}
			}
			if(!PluginManagerFacade.Instance.IsInReview())
			{
				// A zero-delay Invoke still puts showIcons off until after this call returns.
				Invoke("showIcons",0.0f);
			}
			GameObject.Find("GUI").GetComponent<GameplayGUI>().hideGUI();
			engineUserInteraction.blockCamera(true);
			// The success layout puts all six stars 20 units higher. starsUp makes sure the shift
			// happens once, and ShowFailPopup undoes it.
			if(!starsUp)
			{
				bstar1.transform.position = new Vector3(bstar1.transform.position.x,bstar1.transform.position.y + 20f,bstar1.transform.position.z);
				bstar2.transform.position = new Vector3(bstar2.transform.position.x,bstar2.transform.position.y + 20f,bstar2.transform.position.z);
				bstar3.transform.position = new Vector3(bstar3.transform.position.x,bstar3.transform.position.y + 20f,bstar3.transform.position.z);

				sstar1.transform.position = new Vector3(sstar1.transform.position.x,sstar1.transform.position.y + 20f,sstar1.transform.position.z);
				sstar2.transform.position = new Vector3(sstar2.transform.position.x,sstar2.transform.position.y + 20f,sstar2.transform.position.z);
				sstar3.transform.position = new Vector3(sstar3.transform.position.x,sstar3.transform.position.y + 20f,sstar3.transform.position.z);
				starsUp = true;
			}

			success = true;
			EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
			scoreGO.SetActiveRecursively(true);
			scoreLabelGO.SetActiveRecursively(true);
				
			

			Debug.Log("level name: " + Application.loadedLevelName);
			Debug.Log("bridge cost: " + engineUserInteraction.bridge.cost);
			Debug.Log("score: " + LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
			
			// The best score is kept per level name plus mode. The mode total changes by the
			// difference, so with an old best of 300, a new score of 450 and a total of 1000, the
			// total becomes 1150. The new total is then reported under leaderboard_Normal.
			if(PlayerPrefsMD5.GetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score") < LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost))
			{
				int score = PlayerPrefsMD5.GetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score");
				PlayerPrefsMD5.SetInt("totalScore_" + GameModeHelper.currentMode, PlayerPrefsMD5.GetInt("totalScore_" + GameModeHelper.currentMode ) - score+ LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
				Debug.Log("setting high score for: totalScore_" + GameModeHelper.currentMode);
				PlayerPrefsMD5.SetInt(Application.loadedLevelName + GameModeHelper.currentMode + "score", LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
				PluginManager.ReportScore(PlayerPrefsMD5.GetInt("totalScore_" + GameModeHelper.currentMode),  LeaderboardName.leaderboard_Normal.ToString());
			}
			scoreGO.GetComponent<exSpriteFont>().text = string.Empty+ LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost);


			engineUserInteraction.blockCamera(true);

			succesLabel.SetActive(true);
			failLabel.SetActive(false);
			
			// The big stars are shown as frames and the small stars are hidden. The small stars
			// then appear one by one through delayed Invoke calls spaced 0.5 s apart.
			bstar1.gameObject.SetActive(true);
			bstar2.gameObject.SetActive(true);
			bstar3.gameObject.SetActive(true);

			sstar1.gameObject.SetActive(false);
			sstar2.gameObject.SetActive(false);
			sstar3.gameObject.SetActive(false);


			if(starsNumber == 1)
			{
				Debug.Log("starsNumber == 1");
				Invoke("showFirstStar",0.5f);
			}
			else if(starsNumber == 2)
			{
				Debug.Log("starsNumber == 2");
				Invoke("showFirstStar",0.5f);
				Invoke("showSecondStar",1.0f);
			}
			else if(starsNumber == 3)
			{
				PlayerPrefsMD5.SetInt("succesCounter", PlayerPrefsMD5.GetInt("succesCounter")+1);
				Debug.Log("starsNumber == 3");
				Invoke("showFirstStar",0.5f);
				Invoke("showSecondStar",1.0f);
				Invoke("showThirdStar",1.5f);
			}


			// From level 24 up, the next-level button is hidden on this screen.
			if(ProgressController.currentlyPlayedLevel > 23 )
			{
				nextLevesBS.gameObject.SetActive(false);
			}
		}

		// A level-completed event is sent with the mode name, the controller's starNumber and the
		// score. Any other mode sends nothing.
		if(GameModeHelper.currentMode == GameMode.EasyMode)
		{
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel, "easy", progresController.starNumber, LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
		}
		else if(GameModeHelper.currentMode == GameMode.HardMode)
		{
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel, "hard", progresController.starNumber, LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
		}
		else if(GameModeHelper.currentMode == GameMode.NormalMode)
		{
			AnaliticsHelper.Instance.ReportLevelWasCompleted(ProgressController.currentlyPlayedLevel, "normal", progresController.starNumber, LevelNameHelper.GetScore(Application.loadedLevelName, engineUserInteraction.bridge.cost));
		}
	}
	
	
	/// <summary>
	/// Does the same as the restart button, and also turns back on the static building and
	/// interaction flags that the result screens turned off.
	/// </summary>
	public void restart()
	{
		hideIcons();
		PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);
		engineUserInteraction.blockCamera(false);
		GameObject.Find("Finish").GetComponent<ProgressController>().restartLevelCommand();
		EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
		EngineUserInteraction.isUserInteractionEnabled = true;
		gameplayGUI = progresController.gameplayGUI;
		gameplayGUI.showGUI();
		gameObject.SetActive(false);
		popupAlreadyShown = false;
	}
	/// <summary>
	/// Hides the main panel, stops building and the camera, and shows only the easy-mode offer.
	/// </summary>
	public void ShowEasyModePopup()
	{
		gameObject.transform.Find("parent").gameObject.SetActive(false);
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		Debug.Log("ShowEasyModePopup()");
		easyModePopup.SetActive(true);
		hardModePopup.SetActive(false);
	}
	
	public void TryShowHardModePopup()
	{
	}
	
	/// <summary>
	/// Turning the object on first runs OnEnable if it was inactive, and OnEnable hides both
	/// offers. hardModePopup must therefore be turned on after that, as the following lines do.
	/// </summary>
	private void ShowHardModePopup()
	{
		
		gameObject.SetActive(true);
		gameObject.transform.Find("parent").gameObject.SetActive(false);
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		Debug.Log("ShowHardModePopup()");
		hardModePopup.SetActive(true);
		easyModePopup.SetActive(false);
	}
	
	
	/// <summary>
	/// ShowFailPopup adds one to failCounter. Once the count reaches the remote threshold, the
	/// easy-mode offer is shown if easy mode is still locked, otherwise the fail screen, and the
	/// count is set to 0 after that call. With a threshold of 3, fails at counts 0 to 2 show the
	/// fail screen and the fourth fail shows the offer. A value that does not parse always shows
	/// the fail screen.
	/// </summary>
	public void tryFailPopup()
	{
		Debug.Log("public void tryFailPopup()");
		try{
			int easyModeAfterFails = Convert.ToInt32(PluginManager.GetRemoteParameter("failCounter"));
			if(PlayerPrefsMD5.GetInt("failCounter") >= easyModeAfterFails)
			{
				if(PlayerPrefsMD5.GetInt("easyModeUnlocked") == 0)
				{		
						ShowEasyModePopup();
				}
				else
				{
					ShowFailPopup();
				}
				PlayerPrefsMD5.SetInt("failCounter", 0);
			}
			else
			{
				Debug.Log("tryFailPopup: ShowFailPopup");
				ShowFailPopup();
			}
		}
		catch(System.FormatException)
		{
			Debug.Log(" ShowFailPopup in catch");
			ShowFailPopup();
		}
	}
	
	
	/// <summary>
	/// There is no popupAlreadyShown check here, so every call rebuilds the fail layout and adds
	/// one to failCounter. It hides the score, lowers the stars if they were raised, and runs the
	/// facade show step one second later.
	/// </summary>
	public void ShowFailPopup()
	{
		sstar1.gameObject.SetActive(false);
		sstar2.gameObject.SetActive(false);
		sstar3.gameObject.SetActive(false);
		Debug.Log("try fail screen");
		gameObject.transform.Find("parent").gameObject.SetActive(true);
		// Unlike the success path, this checks the saved star count for the level (more than 2)
		// rather than the stars just earned.
		if(ProgressController.GetStarsNumberForLevel( ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode)>2||
			HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel,HintHelper.EXTREME_SOLUTION_SUFIX, GameModeHelper.currentMode)==1){
			if( hintBS.gameObject.GetComponent<PulseMe>()!=null)
			{
				Vector3 localScalePulse = new Vector3(0.9f,0.9f,0.9f);
				hintBS.gameObject.GetComponent<PulseMe>().StopAnimation();
				Destroy(hintBS.gameObject.GetComponent<PulseMe>());
				hintBS.transform.localScale = localScalePulse;
			}
		}
		unlockMenu.SetActive(false);
		gameplayGUI = progresController.gameplayGUI;
		
		hintBS.gameObject.SetActive(true);
		// Applies the same ver1/ver2 hint rule as ShowEndPopup, using the same "next/max" label.
		if(gameplayGUI.hintOnScene+1 <=gameplayGUI.maxHintsAvailableForLevel&&ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode)<ProgressController.ONE_STAR)
		{
			Debug.Log("test1");
			gameObject.transform.Find("parent").Find("HintButton").Find("ver1").gameObject.SetActive(true);
			gameObject.transform.Find("parent").Find("HintButton").Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().
				text = string.Empty+(gameplayGUI.hintOnScene+1)+"/"+gameplayGUI.maxHintsAvailableForLevel;
			gameObject.transform.Find("parent").Find("HintButton").Find("ver2").gameObject.SetActive(false);
		}
		else
		{
			Debug.Log("test2");
			gameObject.transform.Find("parent").Find("HintButton").Find("ver1").gameObject.SetActive(false);
			gameObject.transform.Find("parent").Find("HintButton").Find("ver2").gameObject.SetActive(true);
		}
		PlayerPrefsMD5.SetInt("failCounter", PlayerPrefsMD5.GetInt("failCounter")+1);
		Debug.Log("fail screen");
		gameObject.SetActive(true);
		popupAlreadyShown = true;
		scoreGO.SetActive(false);
		scoreLabelGO.SetActive(false);
		// The review state hides the rate button, the promo and all icon panels together.
		// Otherwise, rate button versions and the aspect cutoff work as on the success screen.
		if(PluginManagerFacade.Instance.IsPluginManagerReady)
		{
			if(PluginManagerFacade.Instance.IsInReview())
			{
				rateThisAppButton.gameObject.SetActive(false);
				gameObject.transform.Find("parent").Find("MoreFreeGames").gameObject.SetActive(false);
				iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(false);
				iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(false);
				iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(false);
			}
			else
			{
				if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty)|| PlayerPrefsMD5.GetInt("GameRated")!=0)
				{
					rateThisAppButton.transform.Find("ver1").gameObject.SetActive(true);
					rateThisAppButton.transform.Find("ver2").gameObject.SetActive(false);
				}
				else
				{
					rateThisAppButton.transform.Find("ver1").gameObject.SetActive(false);
					rateThisAppButton.transform.Find("ver2").gameObject.SetActive(true);
					if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1"))
					{
						rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().
							text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINT";
					}
					else
					{
						rateThisAppButton.transform.Find("ver2").Find("label").gameObject.GetComponent<exSpriteFont>().
							text = "RATE ME - GET "+PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() +" FREE HINTS";
					}
				}


			
				float aspect = (float)Screen.width / Screen.height;
				if(aspect > 1.6f)
				{
					iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(true);
					iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(true);
				}
				else
				{
					iconsContainerControllerUp.gameObject.transform.parent.gameObject.SetActive(true);
					iconsContainerControllerLeft.gameObject.transform.parent.gameObject.SetActive(false);
					iconsContainerControllerRight.gameObject.transform.parent.gameObject.SetActive(false);
				}
			}
		}
		if(!PluginManagerFacade.Instance.IsInReview())
		{
			Invoke("showIcons",0.0f);
		}

		GameObject.Find("GUI").GetComponent<GameplayGUI>().hideGUI();
		engineUserInteraction.blockCamera(true);

		// Moves the stars back down 20 units if a success screen raised them.
		if(starsUp)
		{
			bstar1.transform.position = new Vector3(bstar1.transform.position.x,bstar1.transform.position.y - 20f,bstar1.transform.position.z);
			bstar2.transform.position = new Vector3(bstar2.transform.position.x,bstar2.transform.position.y - 20f,bstar2.transform.position.z);
			bstar3.transform.position = new Vector3(bstar3.transform.position.x,bstar3.transform.position.y - 20f,bstar3.transform.position.z);

			sstar1.transform.position = new Vector3(sstar1.transform.position.x,sstar1.transform.position.y - 20f,sstar1.transform.position.z);
			sstar2.transform.position = new Vector3(sstar2.transform.position.x,sstar2.transform.position.y - 20f,sstar2.transform.position.z);
			sstar3.transform.position = new Vector3(sstar3.transform.position.x,sstar3.transform.position.y - 20f,sstar3.transform.position.z);
			starsUp = false;
		}

		success = false;
		EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
		engineUserInteraction.blockCamera(true);
		bstar1.gameObject.SetActive(true);
		bstar2.gameObject.SetActive(true);
		bstar3.gameObject.SetActive(true);
		succesLabel.SetActive(false);			
		failLabel.SetActiveRecursively(true);
		scoreGO.SetActiveRecursively(false);
		scoreLabelGO.SetActiveRecursively(false);
		
		if(ProgressController.currentlyPlayedLevel > 23 )
		{
			nextLevesBS.gameObject.SetActive(false);
		}
		
		// Runs the facade's show step one second later through failCommercial. The name string
		// must match that method.
		Invoke("failCommercial", 1.0f);
		
	}
	
	/// <summary>
	/// Called only by name through Invoke in ShowFailPopup.
	/// </summary>
	private void failCommercial()
	{
		PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuShowOperations();
	}
	
	/// <summary>
	/// Shrinks the main panel to zero over 0.2 s while the store slides over the panel's recorded
	/// position in 0.5 s.
	/// </summary>
	void showStore()
	{
		hideIcons();
		iTween.ScaleTo(gameObject.transform.Find("parent").transform.gameObject, new Vector3(0, 0, 0), 0.2f);
		
		iTween.MoveTo(storeMenu, mainScreenStartPos, 0.5f);
	
	}
	
	/// <summary>
	/// Does the reverse of showStore: the panel scales back to 1 in 0.3 s and the store returns to
	/// its start in 0.2 s.
	/// </summary>
	void hideStore()
	{
		showIcons();
	
		iTween.ScaleTo(gameObject.transform.Find("parent").transform.gameObject, new Vector3(1, 1, 1), 0.3f);
		
		iTween.MoveTo(storeMenu, storeScreeenStartPos, 0.2f);
	}
	/// <summary>
	/// Hides the banner, the icons and the main panel, and shows the unlock menu with all purchase
	/// options. The video option is left out while the facade reports IsInReview.
	/// </summary>
	void showUnlockMenu()
	{
		hideIcons();
		PluginManagerFacade.Instance.HideBannerFacade();
		unlockMenu.SetActive(true);
		noCoinsLabel.SetActive(false);
		ok.gameObject.SetActive(false);
		
		UnlockAll.gameObject.SetActive(true);
		
		if(PluginManagerFacade.Instance.IsInReview())
		{
			UnlockForVideo.gameObject.SetActive(false);
		} 
		else 
		{
			UnlockForVideo.gameObject.SetActive(true);
		}						
		UnlockAllLevels.gameObject.SetActive(true);
		UnlockCancel.gameObject.SetActive(true);
		unlockMenu.transform.Find("backButtonBG").gameObject.SetActive(true);
		parent.SetActive(false);
	}
	/// <summary>
	/// Brings back the banner and main panel right away and the icons after one second, and hides
	/// any no-coins message left in place.
	/// </summary>
	void hideUnlockMenu()
	{
		Invoke("showIcons",1.0f);
		PluginManagerFacade.Instance.ShowBannerFacade();
		unlockMenu.SetActive(false);
		parent.SetActive(true);
		noCoinsLabel.SetActiveRecursively(false);
		ok.gameObject.SetActiveRecursively(false );
	}
	/// <summary>
	/// Shows the left and right panels when width/height is above 1.6, and only the top panel
	/// otherwise. Every icon show in this class goes through here.
	/// </summary>
	public void showIcons()
	{

		float aspect = (float)Screen.width / Screen.height;
		if(aspect > 1.6f)
		{
			iconsContainerControllerLeft.ShowIcons(0.25f);
			iconsContainerControllerRight.ShowIcons(0.25f);
		}
		else
		{
			iconsContainerControllerUp.ShowIcons(0.25f);
		}

	}

	/// <summary>
	/// Hides all three panels regardless of aspect, so it also covers a panel left visible after a
	/// screen resize.
	/// </summary>
	private void hideIcons()
	{
		iconsContainerControllerLeft.HideIcons();
		iconsContainerControllerRight.HideIcons();
		iconsContainerControllerUp.HideIcons();
	}

}
