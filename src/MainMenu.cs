/*
 * Slides the world-selection menu pieces on and off screen with half-second iTween moves: the four
 * world panels, the coin menu, the more-games, other-games, store and rate buttons. The options
 * button is hidden or shown along with them. Start records where each piece sits as its on-screen
 * target and derives an off-screen target from it, so Start must run before Show or Hide. Start
 * also wires the button handlers and picks which rate button is visible from remote parameters. It
 * drives the first Show through the plugin manager's ready event, and the static first-launch flag
 * makes later loads of the scene skip that start-up path.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	public GameObject world1;
	public GameObject world2;
	public GameObject world3;
	public GameObject world4;
	public GameObject coinMenu;
	public GameObject moreGamesButton;
	public GameObject otherGames;
	public GameObject storeButton;
	public GameObject optionsButton;
	public GameObject rateButton_v1;
	public GameObject rateButton_v2;

	public OptionsMenu optionsMenu;
	public StoreMenu storeMenu;
	
	private IconsContainerController iconsContainerController;
	
	Vector3 world1OnScreenPos;
	Vector3 world2OnScreenPos;
	Vector3 world3OnScreenPos;
	Vector3 world4OnScreenPos;
	Vector3 coinMenuOnScreenPos;
	Vector3 moreGamesButtonOnScreenPos;
	Vector3 otherGamesOnScreenPos;
	Vector3 storeButtonOnScreenPos;
	Vector3 rateButton_v1OnScreenPos;
	Vector3 rateButton_v2OnScreenPos;
	
	Vector3 world1OffScreenPos;
	Vector3 world2OffScreenPos;
	Vector3 world3OffScreenPos;
	Vector3 world4OffScreenPos;
	Vector3 worldMenuOffScreenPos;
	
	Vector3 coinMenuOffScreenPos;
	Vector3 moreGamesButtonOffScreenPos;
	Vector3 otherGamesOffScreenPos;
	Vector3 storeButtonOffScreenPos;
	Vector3 rateButton_v1OffScreenPos;
	Vector3 rateButton_v2OffScreenPos;
	
	public bool slideOnStart;

	/// <summary>
	/// Static, so it survives scene reloads: it is true only for the first MainMenu Start, which
	/// then starts the plugin manager and subscribes the handler that shows the menu.
	/// </summary>
	static bool isFirstLaunch = true;
	
	public MenuManager menuManager;
	
	/// <summary>
	/// Slides every piece back to its recorded on-screen position, shows the banner and fades in
	/// the icons, and marks the world menu as active when a MenuManager is assigned.
	/// </summary>
	public void Show(){
		if(menuManager != null){
			menuManager.activeMenu = "worldMenu";
		}
		Debug.Log ("show");
		optionsButton.SetActive(true);
		iTween.MoveTo(world1, world1OnScreenPos, 0.5f);
		iTween.MoveTo(world2, world2OnScreenPos, 0.5f);
		iTween.MoveTo(world3, world3OnScreenPos, 0.5f);
		iTween.MoveTo(world4, world4OnScreenPos, 0.5f);
		iTween.MoveTo(coinMenu, coinMenuOnScreenPos, 0.5f);
		iTween.MoveTo(moreGamesButton, moreGamesButtonOnScreenPos, 0.5f);
		iTween.MoveTo(otherGames, otherGamesOnScreenPos, 0.5f);
		iTween.MoveTo(storeButton, storeButtonOnScreenPos, 0.5f);
		iTween.MoveTo(rateButton_v1, rateButton_v1OnScreenPos, 0.5f);
		iTween.MoveTo(rateButton_v2, rateButton_v2OnScreenPos, 0.5f);
		optionsButton.SetActive(true);
		PluginManagerFacade.Instance.ShowBannerFacade();
		this.iconsContainerController.ShowIcons(0.7f);

	}
	
	/// <summary>
	/// The reverse of Show: each piece moves to its off-screen target over 0.5 s and the icons hide
	/// at once, while the banner is left as it is.
	/// </summary>
	public void Hide(){
		iTween.MoveTo(world1, world1OffScreenPos, 0.5f);
		iTween.MoveTo(world2, world2OffScreenPos, 0.5f);
		iTween.MoveTo(world3, world3OffScreenPos, 0.5f);
		iTween.MoveTo(world4, world4OffScreenPos, 0.5f);
		iTween.MoveTo(coinMenu, coinMenuOffScreenPos, 0.5f);
		iTween.MoveTo(moreGamesButton, moreGamesButtonOffScreenPos, 0.5f);
		iTween.MoveTo(otherGames, otherGamesOffScreenPos, 0.5f);
		iTween.MoveTo(storeButton, storeButtonOffScreenPos, 0.5f);
		iTween.MoveTo(rateButton_v1, rateButton_v1OffScreenPos, 0.5f);
		iTween.MoveTo(rateButton_v2, rateButton_v2OffScreenPos, 0.5f);
		
		optionsButton.SetActive(false);

		iconsContainerController.HideIcons(0f);
	}

	/// <summary>
	/// Runs when the plugin manager reports ready on first launch: the after-start operations run
	/// first, then the menu slides in half a second later.
	/// </summary>
	void PluginManagerReadyEventHandler(){
		PluginManagerFacade.Instance.PerformAferStartOperations();
		Invoke("Show", 0.5f);
	}
	
	void PluginManagerReadyEventHandlerOnStart(){
		SetRateButton();
	}
	
	
	/// <summary>
	/// Both ready handlers and both rate-app handlers are detached so these events stop calling
	/// into the destroyed menu. The null check covers a facade instance that is already gone.
	/// </summary>
	void OnDestroy () {
		if(PluginManagerFacade.Instance != null){
			PluginManagerFacade.Instance.PluginManagerIsReadyEvent -= PluginManagerReadyEventHandlerOnStart;
			PluginManagerFacade.Instance.PluginManagerIsReadyEvent -= PluginManagerReadyEventHandler;
		}
		
		PluginManager.RateThisAppFailEvent -= RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent -= RateThisAppWasHidden;
	}
	
	/// <summary>
	/// Runs when the rate prompt closes either way: the banner returns, the rate button is chosen
	/// again because GameRated may have changed, and the menu slides back in.
	/// </summary>
	void RateThisAppWasHidden(){
		PluginManagerFacade.Instance.ShowBannerFacade();
		SetRateButton();
		Show();
	}

	/// <summary>
	/// Chooses between the two rate buttons. A hint amount of "0", an empty amount or a nonzero
	/// GameRated value shows only v2; otherwise v1 is shown with its label built from the amount.
	/// While the facade reports review mode, both stay hidden.
	/// </summary>
	void SetRateButton(){
		if( (PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") 
			    || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty)
			    || PlayerPrefsMD5.GetInt("GameRated") != 0)){
			if(!PluginManagerFacade.Instance.IsInReview()){
				rateButton_v2.gameObject.SetActive(true);
				rateButton_v1.gameObject.SetActive(false);
			} else {
				rateButton_v1.SetActive(false);
				rateButton_v2.SetActive(false);
			}
		} else {
			if(!PluginManagerFacade.Instance.IsInReview()){
				rateButton_v1.gameObject.SetActive(true);
				rateButton_v2.gameObject.SetActive(false);
			
				
				// Singular only for exactly "1": "1" gives "GET\n1 FREE\nHINT", while "3" gives
				// "GET\n3 FREE\nHINTS".
				if(PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1")){
					(rateButton_v1
					 .transform.Find("ver1")
					 .Find("label2")
						).gameObject.GetComponent<exSpriteFont>().text = 
						"GET\n" + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE\nHINT";
				} else {
					(rateButton_v1
					 .transform.Find("ver1")
					 .Find("label2")
					 ).gameObject.GetComponent<exSpriteFont>().text = 
						"GET\n" + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE\nHINTS";
				}
				
			} else {
				rateButton_v1.SetActive(false);
				rateButton_v2.SetActive(false);
			}
		}
	}
	
	void Start () {
		// Show and Hide both use this controller, so it has to be found here first.
		this.iconsContainerController = this.gameObject.GetComponentInChildren<IconsContainerController>();
		PluginManager.RateThisAppFailEvent += RateThisAppWasHidden;
		PluginManager.RateThisAppSuccessEvent += RateThisAppWasHidden;
		
		// Remote parameters are read only once the plugin manager is ready. Until then both rate
		// buttons stay hidden, and the ready event subscribed below calls SetRateButton.
		if(PluginManagerFacade.Instance.IsPluginManagerReady){
			SetRateButton();
		} else {
			rateButton_v1.SetActive(false);
			rateButton_v2.SetActive(false);
		}
		
		rateButton_v1.GetComponent<ButtonScript>().TouchUpInside += delegate(GameObject go) {
			PluginManagerFacade.Instance.HideBannerFacade();
			
			if(PluginManager.IsPluginManagerReady){
				PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
			}
		};
		
		rateButton_v2.GetComponent<ButtonScript>().TouchUpInside += delegate(GameObject go) {
			PluginManagerFacade.Instance.HideBannerFacade();
			
			if(PluginManager.IsPluginManagerReady){
				PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
			}
		};
		
		moreGamesButton.GetComponent<ButtonScript>().TouchUpInside += delegate(GameObject go) {
			PluginManager.ShowMoreGames();	
		};
		
		PluginManagerFacade.Instance.PluginManagerIsReadyEvent += PluginManagerReadyEventHandlerOnStart;
		
		// Writes the default grid state only while firstLaunch is still 0, then marks it as set.
		if(PlayerPrefsMD5.GetInt("firstLaunch") == 0){
			PlayerPrefsMD5.SetInt("firstLaunch", 1);
			PlayerPrefsMD5.SetInt("gridState", (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT);
		}

		IAPManager.Instance.InitializeIAPManger();
		CoinsManager.Instance.Initialise();
		
		// Scene positions at Start become the on-screen targets for Show.
		world1OnScreenPos = world1.transform.position;
		world2OnScreenPos = world2.transform.position;
		world3OnScreenPos = world3.transform.position;
		world4OnScreenPos = world4.transform.position;
		
		coinMenuOnScreenPos = coinMenu.transform.position;
		
		moreGamesButtonOnScreenPos = moreGamesButton.transform.position;
		otherGamesOnScreenPos = otherGames.transform.position;	
		storeButtonOnScreenPos = storeButton.transform.position;
		
		rateButton_v1OnScreenPos = rateButton_v1.transform.position;
		rateButton_v2OnScreenPos = rateButton_v2.transform.position;
		
		// Off-screen targets are offsets from those positions: the panels drop by 300 to 900
		// units, the coin menu moves 600 right, and other games rises 400. For example, a world1
		// on-screen y of 100 gives an off-screen y of -200.
		world1OffScreenPos = new Vector3(world1OnScreenPos.x, world1OnScreenPos.y - 300, world1OnScreenPos.z);
		world2OffScreenPos = new Vector3(world2OnScreenPos.x, world2OnScreenPos.y - 400f, world2OnScreenPos.z);
		world3OffScreenPos = new Vector3(world3OnScreenPos.x, world3OnScreenPos.y - 700f, world3OnScreenPos.z);
		world4OffScreenPos = new Vector3(world4OnScreenPos.x, world4OnScreenPos.y - 900f, world4OnScreenPos.z);
		
		coinMenuOffScreenPos = new Vector3(coinMenuOnScreenPos.x + 600f, coinMenuOnScreenPos.y, coinMenuOnScreenPos.z);	
		
		moreGamesButtonOffScreenPos = new Vector3(moreGamesButtonOnScreenPos.x, moreGamesButtonOnScreenPos.y - 600, moreGamesButtonOnScreenPos.z);
		otherGamesOffScreenPos = new Vector3(otherGamesOnScreenPos.x, otherGamesOnScreenPos.y + 400f, otherGamesOnScreenPos.z);
		storeButtonOffScreenPos = new Vector3(storeButtonOnScreenPos.x, storeButtonOnScreenPos.y - 800f, storeButtonOnScreenPos.z);
		
		rateButton_v1OffScreenPos = new Vector3(rateButton_v1OnScreenPos.x, rateButton_v1OnScreenPos.y - 400, rateButton_v1OnScreenPos.z);
		rateButton_v2OffScreenPos = new Vector3(rateButton_v2OnScreenPos.x, rateButton_v2OnScreenPos.y - 400, rateButton_v2OnScreenPos.z);
		
		// Returning from a level to the level list places the pieces off-screen at once, without a
		// tween, because MenuManager shows the level selection instead of this menu.
		if(EndGameGUI.quitToLevels){
			Debug.Log("EndGameGUI.quitToLevels");
			optionsButton.SetActive(false);

			world1.transform.position =	world1OffScreenPos;
			world2.transform.position =	world2OffScreenPos;
			world3.transform.position =	world3OffScreenPos;
			world4.transform.position =	world4OffScreenPos;
			coinMenu.transform.position =	coinMenuOffScreenPos;
			moreGamesButton.transform.position =	moreGamesButtonOffScreenPos;
			otherGames.transform.position =	otherGamesOffScreenPos;
			storeButton.transform.position =	storeButtonOffScreenPos;
			rateButton_v1.transform.position = rateButton_v1OffScreenPos;
			rateButton_v2.transform.position = rateButton_v2OffScreenPos;

		}
		
		optionsButton.GetComponent<ButtonScript>().TouchUpInside += delegate(GameObject go) {
			Debug.Log("options button");
			Hide();
			optionsMenu.Show();
		};
		
		// The pieces start off-screen so the menu can slide in. On first launch the Show is left
		// to the plugin ready path below, so only later loads schedule it here.
		if(slideOnStart && !EndGameGUI.quitToLevels){
			Debug.LogWarning("slideOnStart && !EndGameGUI.quitToLevels");
			optionsButton.SetActive(false);

			world1.transform.position =	world1OffScreenPos;
			world2.transform.position =	world2OffScreenPos;
			world3.transform.position =	world3OffScreenPos;
			world4.transform.position =	world4OffScreenPos;
			
			coinMenu.transform.position =	coinMenuOffScreenPos;
			moreGamesButton.transform.position =	moreGamesButtonOffScreenPos;
			otherGames.transform.position =	otherGamesOffScreenPos;
			storeButton.transform.position =	storeButtonOffScreenPos;
			rateButton_v1.transform.position = rateButton_v1OffScreenPos;
			rateButton_v2.transform.position = rateButton_v2OffScreenPos;
			
			if(!isFirstLaunch){
				Invoke("Show", 0.5f);
			}
		}
		
		// On first launch, Show is scheduled at once if the plugin manager is already ready;
		// otherwise StartPluginManager runs and the subscribed handler shows the menu once it is
		// ready. Later loads only run the back-to-menu operations.
		if (isFirstLaunch) {
			Debug.Log("PM_INIT");
			bool started = PluginManagerFacade.Instance.IsPluginManagerReady;
			isFirstLaunch = false;
			PluginManagerFacade.Instance.PluginManagerIsReadyEvent += PluginManagerReadyEventHandler;
			if (started) {
				Invoke("Show", 0.5f);
			}
			else	 {
				PluginManagerFacade.Instance.StartPluginManager();
			}
		}
		else {
			if(PluginManagerFacade.Instance.IsPluginManagerReady){
				PluginManagerFacade.Instance.PerformBackToMenuOperations();
			}
		}
	}
	
}
