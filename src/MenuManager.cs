/*
 * Connects the menu screens into one flow. Choosing a world hides MainMenu and brings in the mode
 * menu, choosing a mode moves the level-select screen to the origin, and each back button reverses
 * one step. activeMenu records the current screen as a string. Awake wires every handler, so the
 * referenced menus must be assigned in the scene; Start jumps straight to level select when
 * returning from a level.
 */
using UnityEngine;
using System;

public class MenuManager : MonoBehaviour {
	
	Vector3 OnScreenPos;
	Vector3 OffScreenPos;
	
	ChooseWorldMenu worldMenuScreen;
	
	public ChooseModeMenu modeMenuScreen;
	public LevelSelectMenu levelSelectMenu;
	public StoreMenu storeMenu;
	public OptionsMenu optionsMenu;
	public GameObject blockColider; 
	
	public MainMenu mainMenu;
	public ButtonScript backButton;
	Vector3 backButtonOffScreenPos;
	Vector3 levelSelectScreenStartPos;

	public string activeMenu;

	private bool blocked = false;
	
	/// <summary>
	/// The disable and enable touch events both call this, so blocking follows their alternation;
	/// the block collider is active while touches are disabled.
	/// </summary>
	private void ToggleBlock()
	{
		if (blocked)
		{
			blocked = false;
			blockColider.SetActive(false);
		}
		else
		{
			blocked = true;
			blockColider.SetActive(true);
		}
	}
	
	void OnDestroy(){
		PluginManager.DisableAllTouchesEvent -= ToggleBlock;
		PluginManager.EnableAllTouchesEvent -= ToggleBlock;
	}
	
	void Awake () {
		activeMenu = "worldMenu";
		// The world menu is not assigned in the scene but is found as the WorldMenu child of
		// MainMenu.
		worldMenuScreen = mainMenu.gameObject.transform.Find("WorldMenu").gameObject.GetComponent<ChooseWorldMenu>();
		
		OnScreenPos = GameObject.Find ("OnScreenPosition").transform.position;
		OffScreenPos = GameObject.Find ("OffScreenPosition").transform.position;
		
		levelSelectMenu.worldMenu = worldMenuScreen;
		levelSelectMenu.modeMenu = modeMenuScreen;
		
		// Saved so the level-select back button can slide the screen back to where it started.
		levelSelectScreenStartPos = levelSelectMenu.gameObject.transform.position;
		
		PluginManager.DisableAllTouchesEvent += ToggleBlock;
		PluginManager.EnableAllTouchesEvent += ToggleBlock;
		blockColider.SetActive(false);
		
		worldMenuScreen.worldChoosen += delegate(WorldName world){
			backButton.gameObject.SetActiveRecursively(true);
			mainMenu.Hide();
			Invoke("ShowModeMenu",0.2f);		
			activeMenu = "modeMenu";
		};
		
		modeMenuScreen.modeChoosen += delegate(GameMode mode) {
			HideModeMenu();
			if(!PluginManagerFacade.Instance.IsInReview()){
				Invoke("showIconsInLevelSelect",0.5f);
			}
			moveOnScreen(levelSelectMenu.gameObject, new Vector3(0,0,0));
			GameModeHelper.currentMode = mode;	
			PluginManagerFacade.Instance.PerformOnShowChooseLevelOperations();
			activeMenu = "selectLevelMenu";
		};
		
		mainMenu.storeButton.GetComponent<ButtonScript>().TouchUpInside += delegate(GameObject go) {
			mainMenu.storeMenu.Show("mainMenu");
			mainMenu.Hide();
			
			activeMenu = "storeMenu";
		};
		
		modeMenuScreen.backButton.TouchUpInside += delegate(GameObject go) { 
			HideModeMenu();
			Invoke("ShowMainMenu",0.5f);
		};
		
		levelSelectMenu.backButton.TouchUpInside += delegate(GameObject go) { 

			moveOffScreen(levelSelectMenu.gameObject, levelSelectScreenStartPos);
			if(!PluginManagerFacade.Instance.IsInReview()){
				levelSelectMenu.GetComponentInChildren<IconsContainerController>().HideIcons(0f);
			}
			
		    // Screen width in centimetres: 1080 px at 440 dpi gives 1080 / 440 * 2.54 ≈ 6.2 cm,
		    // which is not over 10, so the banner is hidden.
		    float screenWidthInCm;
			float screenDPI = Screen.dpi;
			float screenWidth = Screen.width;
			screenWidthInCm = screenWidth /  screenDPI * 2.54f;
			
			bool isTabletOrBigPhone = screenWidthInCm > 10;
			if(!isTabletOrBigPhone)
			{
				PluginManagerFacade.Instance.HideBannerFacade();
			}
			
			Invoke("ShowModeMenu",0.2f);
		};
		
		storeMenu.backButton.TouchUpInside += delegate(GameObject go) { 
			storeMenu.Hide();
			
			// backTo is "mainMenu" when the store was opened from the main menu's store button;
			// any other value returns to the mode menu.
			if(storeMenu.backTo.Equals("mainMenu")){
				mainMenu.Show();
			} else {
				modeMenuScreen.Show();	
			}
		};
		
		optionsMenu.backButton.TouchUpInside += delegate(GameObject go) { 
			optionsMenu.Hide();
			mainMenu.Show();
		};
	}
	
	void ShowMainMenu(){
		mainMenu.Show();
	}
	
	void ShowModeMenu(){
		modeMenuScreen.Show();
	}
	
	void HideModeMenu(){
		modeMenuScreen.Hide();
	}
	
	// Use this for initialization
	void Start () {
		if(EndGameGUI.quitToLevels){
			Debug.Log("from level to levels");
			moveOnScreen(levelSelectMenu.gameObject, new Vector3(0,0,0));
			activeMenu = "selectLevelMenu";
			EndGameGUI.quitToLevels = false;
			if(!PluginManagerFacade.Instance.IsInReview()){
				levelSelectMenu.GetComponentInChildren<IconsContainerController>().ShowIcons(0.5f);
			}
		}
	}
	
	void showIconsInLevelSelect(){
		levelSelectMenu.GetComponentInChildren<IconsContainerController>().ShowIcons(0.16f);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	void activateBackButtonInLevels(){
		levelSelectMenu.backButton.GetComponent<Collider>().enabled = true;
	}
	
	/// <summary>
	/// The back button's collider is disabled while the screen moves. moveOnScreen turns it back on
	/// 0.4 s later, after its own 0.3 s tween has finished.
	/// </summary>
	void moveOffScreen(GameObject go, Vector3 position){
		iTween.MoveTo(go,position, 0.3f);
		levelSelectMenu.backButton.GetComponent<Collider>().enabled = false;
	}
	
	void moveOnScreen(GameObject go, Vector3 position){
		iTween.MoveTo(go,position, 0.3f);
		Invoke("activateBackButtonInLevels", 0.4f);
	}
}
