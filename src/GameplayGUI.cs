/*
 * Runs the in-level interface of a game where the player builds from wood, steel and cable pieces
 * and then runs a simulation. It places and switches the on-screen buttons, the pause, hint,
 * clear, material and popup menus, the grid overlay and the cost label. Awake and Start fetch
 * helpers, restore the saved grid state and hint count from PlayerPrefsMD5, and attach a lambda to
 * each button's TouchDown or TouchUpInside event, so nearly all later behaviour runs from those
 * handlers. Hints go from showHintButtonHandler through an already-unlocked, coin, purchase or
 * video path into the build/ghost chooser and then showHint. Static flags on EngineUserInteraction
 * lock and unlock building while menus are open, and hideGUI and showGUI switch between a menu and
 * the play screen.
 */
using System;
using UnityEngine;

public class GameplayGUI : MonoBehaviour
{
    public static int levelHintToUnlock = -100;
    /// <summary>
    /// Material the three material buttons select. Awake sets it to Wood before Start's
    /// ShowChooseMaterialMenu reads it, and ShowChooseMaterialMenu lights the button that matches
    /// it.
    /// </summary>
    public ConstraintType activeConstrainType;
    public ButtonScript pauseBS, undoBS, modeBS, gridBS, runTestBS,
                            clearAllBS, hintBS, stressBS, hintAll,
                            hintUse, hintGet25, hintFree, oldHint, hintCancel,
                            hintBestTypePause;
    /// <summary>
    /// First of the two coin-balance labels; hintCoins2 is the other. Start fills both, and the
    /// coinsChanged handler keeps both equal to CoinsManager's count.
    /// </summary>
    public exSpriteFont hintCoins;
    /// <summary>
    /// These ...2 buttons repeat the first set for hintMenu2, which the hint flow opens instead of
    /// hintMenu while hintOnScene is 0.
    /// </summary>
    public ButtonScript hintAll2, hintUse2, hintGet252, hintFree2, hintCancel2;
    public exSpriteFont hintCoins2;
    public ButtonScript clearYes, clearCancel;

    public ButtonScript mat1BS, mat2BS, mat3BS;


    //Pause ----------------v
    public ButtonScript resumeBS, backToMenuBS, backToLevels, restartLevel;
    //----------------------^

    //Pause buttons -------v
    public ButtonScript helpButton, rateButton_v1, rateButton_v2;
    public IconsInMenu moreGamesRight;
    //--------------------^

    public ButtonScript hintOptimalType, hintBestType, hintTypeCancel;
    public GameObject hintInfoMenu;
    public ButtonScript hintInfoBS, hintInfo2BS, hintInfoPauseBS, hintInfoCancelBS;
    public exSpriteFont infoText;
    /// <summary>
    /// Which solution a hint comes from. BEST_SOLUTION_SUFIX is used for the numbered parts.
    /// EXTREME_SOLUTION_SUFIX is used once those parts run out or the level already has a star.
    /// showHint branches on it.
    /// </summary>
    private string hintType = HintHelper.BEST_SOLUTION_SUFIX;
    /// <summary>
    /// Set to "pause" or "hint" when the info panel opens, so that hintInfoCancelBS returns to the
    /// screen the panel was opened from.
    /// </summary>
    private string lastInfoScreen;

    //error box
    public GameObject hintErrorBox;
    public ButtonScript hintErrorCancel, hintErrorHint;

    //error box video
    public GameObject videoErrorPopup;
    public ButtonScript videoErrorCancel;

    public GameObject noCoinsPopup;
    public ButtonScript Buy25;
    public ButtonScript noCoinsPopupCancel;

    /// <summary>
    /// Index into GridState stored under the "gridState" key. Start replaces this initial value
    /// with the saved one before any use.
    /// </summary>
    private int gridState = (int)GridState.STATE_GRID_VISIBLE_TOO_MUCH;

    /// <summary>
    /// Either "build" or "ghost", set just before showHint runs. showHint calls Equals on it, so it
    /// must be set first. A ghost hint is only drawn, while a build hint becomes playable pieces.
    /// </summary>
    private string hintBuildType;

    public GameObject starBar;

    public GameObject costLabel;

    public GameObject hintType2Menu;

    public ButtonScript hintBuildBS, hintGhostBS;

    public GameObject pauseMenu; //full pause menu gameobject Menu_PauseMenu
    public GameObject hintMenu2;
    public GameObject hintMenu;
    public GameObject clearMenu;
    public GameObject materialMenu;
    public GameObject hintTypeMenu;
    public GameObject qualitySetPopup;
    public ButtonScript qualityCancelButton;
    public GameObject matNovAv;
    public ButtonScript matNovAvCancel;
    public GameObject newMaterialPopup;
    public ButtonScript newMaterialOK;
    public GameObject newWorldPopup;
    public ButtonScript newWorldOK;
    public exSpriteFont levelName;
    /// <summary>
    /// True while the help text overlay is on. The help button toggles it, and RunTestTUHandler
    /// turns it off when a simulation starts.
    /// </summary>
    private bool helpActive;
    /// <summary>
    /// Set when a video ad is started from a hint menu. The video result handlers act only while it
    /// is set and then clear it, so results of videos started elsewhere do nothing here.
    /// </summary>
    private bool vidForHint;
    private GameObject helpTextsGO;
    public GameObject ThreeStarsSolution;
    public ButtonScript ThreeStarsSolutionCancel, ThreeStarsSolutionYes;
    public GameObject myGridGO;
    public Camera guiCamera;

    //---IN_APP----
    private bool inAppForHint;
    //-------------

    public int bridgeCost = -100;//for displaying value
    public int onGuiOPT = 1;

    /// <summary>
    /// Set and cleared only by RunTestTUHandler. While it is true, Update leaves the cost label
    /// alone and videoErrorCancel restarts the level.
    /// </summary>
    public bool isSimulation;//its here, cuz first it was supposed to be one "building" per stage. Now it is not true, but I haven't renamed it :) 
    public bool isHintDisplayed;

    private bool shouldDisplayHintAfterSimulationIsOver=false;
    public HintHelper hintHelper;
    private string hintCurrency = ""; //only used for analytics - show if hint was bought.. (coin or IAP)

    public string hintFrom = "endgame"; //endgame or levelselect only used for analytics - show if hint was bought.. (coin or IAP) 

    private UnderConstructionSpritesManager ucsm;

    public EngineUserInteraction engineUserInteraction;

    private ProgressController progresController;

    private EndGameGUI endGameGui;

    private Vector3 startScale;

    /// <summary>
    /// Where the current hint flow began: "game", "pause", or any other value for the end screen.
    /// Each hint cancel handler reads it to decide what to reopen. hintGhostBS and hintBuildBS
    /// restart the level when it is "end".
    /// </summary>
    public string lastHintScreen;

    private bool gridOn;
    /// <summary>
    /// True while a display-only ghost hint is drawn. The next hint tap then hides it instead of
    /// opening the hint flow.
    /// </summary>
    private bool ghostHintShown = false;
    /// <summary>
    /// Number of best-solution hint parts taken on this level and mode, loaded in Start. The next
    /// part is hintOnScene + 1. Example: with 3 hints and a value of 2, the button reads "HINT
    /// 3/3"; after that part the value is 3 and the button switches to its ver2 face.
    /// </summary>
    public int hintOnScene;
    public int maxHintsAvailableForLevel;

    /// <summary>
    /// RateThisAppWasHidden does work only while this is true, and it resets it afterwards.
    /// </summary>
    private bool rateFromPause;

    public IconsContainerController iconsContainerControllerLeft;
    public IconsContainerController iconsContainerControllerRight;

    /// <summary>
    /// Raised at the start of every run/stop tap, before the GUI switches between edit and
    /// simulation.
    /// </summary>
    public event Action runTestButtonHit;

    /// <summary>
    /// Raised once from Start, after the buttons are placed and the end screen is linked, but
    /// before any button handler is attached.
    /// </summary>
    public event Action ButtonsReady;


    /// <summary>
    /// Called 0.5 s after each TouchDown through Invoke, so engineUserInteraction.isButtonPressed
    /// stays true for that window after a button is touched. Invoke finds the method by its name,
    /// so renaming it breaks those calls without a compile error.
    /// </summary>
    private void noButtonPressed()
    {
        engineUserInteraction.isButtonPressed = false;
    }


    //arranges buttons in GUI according to devices aspect ratio
    //needed fucnstion or it went out of the screen after bulid update. I just made it not able to go too much to left.
    private void ArrangeButtons()
    {

        // Physical width picks the margin: pixels / dpi gives inches, and times 2.54 gives
        // centimetres. Example: 1080 px at 400 dpi is 2.7 in, about 6.9 cm, so longDelta stays 0.
        // 2048 px at 264 dpi is about 19.7 cm, so longDelta becomes 7.
        int screenWidth = Screen.width;
        int longDelta = 0;
        float dpi = Screen.dpi;
        // If Screen.dpi is 0, the int-by-float division gives infinity, which counts as wider than
        // 10 cm.
        float screenWidthInCm = (screenWidth / dpi) * 2.54f;


        if (screenWidthInCm > 10)
        {
            longDelta = 7;
        }



        // Both corners are screen points with y of 0, turned into GUI world coordinates with the
        // device margin applied. Only their x is used; each button keeps its own y and z.
        Vector3 posLeftUpperCorner = GUICameraMarginHelper.ScreenToWorldPointWithDeviceMargin(guiCamera, new Vector3(0, 0, 0));
        Vector3 posRightUpperCorner = GUICameraMarginHelper.ScreenToWorldPointWithDeviceMargin(guiCamera, new Vector3(screenWidth, 0, 0));


        //pause button
        Vector3 pos = pauseBS.gameObject.transform.position;
        // Left-side buttons sit a fixed offset from the left corner's x. On wide screens longDelta
        // moves them 7 units nearer that corner: pauseBS goes at +30, or +23.
        pauseBS.gameObject.transform.position = new Vector3(posLeftUpperCorner.x + 30 - longDelta, pos.y, pos.z);

        //start test button
        pos = runTestBS.gameObject.transform.position;
        runTestBS.gameObject.transform.position = new Vector3(posLeftUpperCorner.x + 5 - longDelta, pos.y, pos.z);

        //undo button
        pos = undoBS.gameObject.transform.position;
        // Right-side buttons mirror this. undoBS goes at 30 inside the right corner's x, or 23 on
        // wide screens.
        undoBS.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 30 + longDelta, pos.y, pos.z);

        //mode button
        pos = modeBS.gameObject.transform.position;
        // modeBS, and stressBS below, are set 500 units past the right corner's x, minus
        // longDelta.
        modeBS.gameObject.transform.position = new Vector3(posRightUpperCorner.x + 500 - longDelta, pos.y, pos.z);

        //help button 
        pos = helpButton.gameObject.transform.position;
        helpButton.gameObject.transform.position = new Vector3(posLeftUpperCorner.x + 30 - longDelta, pos.y, pos.z);

        //grid button
        pos = gridBS.gameObject.transform.position;
        gridBS.gameObject.transform.position = new Vector3(posLeftUpperCorner.x + 30 - longDelta, pos.y, pos.z);

        //clear all button
        pos = clearAllBS.gameObject.transform.position;
        clearAllBS.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 5 + longDelta, pos.y, pos.z);

        //stress button
        pos = stressBS.gameObject.transform.position;
        stressBS.gameObject.transform.position = new Vector3(posRightUpperCorner.x + 500 - longDelta, pos.y, pos.z);

        //materialbuttons
        pos = mat1BS.gameObject.transform.position;
        mat1BS.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 30 + longDelta, pos.y, pos.z);
        pos = mat2BS.gameObject.transform.position;
        mat2BS.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 30 + longDelta, pos.y, pos.z);
        pos = mat3BS.gameObject.transform.position;
        mat3BS.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 30 + longDelta, pos.y, pos.z);



        pos = levelName.gameObject.transform.position;
        // The level name goes 100 units in from the right corner, or 93 when longDelta is 7.
        levelName.gameObject.transform.position = new Vector3(posRightUpperCorner.x - 100 + longDelta, pos.y, pos.z);

    }


    /// <summary>
    /// Runs before Start. hintHelper comes from the hint button's own GameObject, and the Wood
    /// default must be set here because Start's ShowChooseMaterialMenu reads it.
    /// </summary>
    void Awake()
    {




        PluginManagerFacade.Instance.PerformOnGameplayStartedOperations();

        hintHelper = hintBS.gameObject.GetComponent<HintHelper>();
        activeConstrainType = ConstraintType.Wood;

    }

    /// <summary>
    /// Unity sends no OnDelete message, so this runs only through OnDestroy. It removes the
    /// purchase handler that Start added to IAPManager.
    /// </summary>
    private void OnDelete()
    {
        IAPManager.Instance.PurchaseSuccessful -= HandlePurchaseSucesfullEvent;
    }


    /// <summary>
    /// Raised by showHint after a hint has been drawn or built.
    /// </summary>
    public event Action HintLoaded;

    /// <summary>
    /// Receives every successful purchase but acts only on the deluxe pack bought from a hint menu,
    /// which is when the hintAll buttons have set inAppForHint. It unlocks the next best part, or
    /// the extreme solution once parts are used up or the level has a star. It records this with
    /// MarkHintAsAvailable and opens the build/ghost chooser after 0.5 s. Other products, such as
    /// the 25-coin pack, pass through untouched.
    /// </summary>
    private void HandlePurchaseSucesfullEvent(string arg1, string arg2)
    {
        if (arg1.Equals("INAPP_DeluxePack") && inAppForHint)
        {
            // Same test as showHintButtonHandler, except that the level's hint total is recomputed
            // from the scene name instead of read from maxHintsAvailableForLevel. Example:
            // hintOnScene 1 of 3 on a level with no star marks part 2 as available.
            if (hintOnScene < LevelNameHelper.HintAmountAvailableForLevel(LevelNameHelper.GetLevelNumber(Application.loadedLevelName)) && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {
                hintType = HintHelper.BEST_SOLUTION_SUFIX;
                hintBuildType = "build";
                HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                // Invoke finds ShowHintType2 by name, so renaming that method breaks this call
                // without a compile error.
                Invoke("ShowHintType2", 0.5f);
            }
            else
            {
                hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                hintBuildType = "build";
                HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                Invoke("ShowHintType2", 0.5f);
            }


            hintMenu2.SetActive(false);
            hintMenu.SetActive(false);
            inAppForHint = false;
        }
    }



    public void showQualityPopup()
    {
        qualitySetPopup.SetActive(true);
    }

    /// <summary>
    /// Opens the paid hint menu used once at least one hint has been taken. SetActiveRecursively
    /// first turns on every child, then one of Icon_v1 or Icon_v2 is turned back off to show which
    /// solution is on offer; doing it in the other order would show both icons. The video button is
    /// hidden under the same facade flag that hides the rate buttons and icon panels.
    /// </summary>
    public void showHintMenu()
    {
        hintMenu.SetActive(true);
        hintType = HintHelper.BEST_SOLUTION_SUFIX;
        hintMenu.SetActiveRecursively(true);



        // Icon_v1 marks a best part still to come on a level with no star; Icon_v2 marks the
        // extreme solution.
        if (hintOnScene < maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
        {
            hintMenu.transform.Find("Icon_v1").gameObject.SetActive(true);
            hintMenu.transform.Find("Icon_v2").gameObject.SetActive(false);
        }
        else
        {
            hintMenu.transform.Find("Icon_v1").gameObject.SetActive(false);
            hintMenu.transform.Find("Icon_v2").gameObject.SetActive(true);
        }


        hintUse.gameObject.SetActive(true);
        hintGet25.gameObject.SetActive(true);
        if (!PluginManagerFacade.Instance.IsInReview())
        {
            hintFree.gameObject.SetActive(true);
        }
        else
        {
            hintFree.gameObject.SetActive(false);
        }


        hintCancel.gameObject.SetActive(true);
        oldHint.gameObject.SetActive(true);
        hintTypeMenu.SetActive(false);

        Debug.Log(hintType);


        // hideGUI also locks building and blocks the camera, so the menu keeps input until a
        // cancel, purchase or video path brings the play screen back.
        hideGUI();

    }

    /// <summary>
    /// Does the same steps as showHintMenu for hintMenu2, which is used while hintOnScene is 0.
    /// This menu has no old-hint button to turn on.
    /// </summary>
    public void showHintMenu2()
    {
        hintMenu2.SetActive(true);
        hintType = HintHelper.BEST_SOLUTION_SUFIX;
        hintMenu2.SetActiveRecursively(true);



        if (hintOnScene < maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
        {
            hintMenu2.transform.Find("Icon_v1").gameObject.SetActive(true);
            hintMenu2.transform.Find("Icon_v2").gameObject.SetActive(false);
        }
        else
        {
            hintMenu2.transform.Find("Icon_v1").gameObject.SetActive(false);
            hintMenu2.transform.Find("Icon_v2").gameObject.SetActive(true);
        }


        hintUse2.gameObject.SetActive(true);
        hintGet252.gameObject.SetActive(true);
        if (!PluginManagerFacade.Instance.IsInReview())
        {
            hintFree2.gameObject.SetActive(true);
        }
        else
        {
            hintFree2.gameObject.SetActive(false);
        }


        hintCancel2.gameObject.SetActive(true);
        hintTypeMenu.SetActive(false);

        Debug.Log(hintType);


        hideGUI();
    }


    /// <summary>
    /// The key joins the level number and the mode name, so level 4 in NormalMode reads
    /// "hintOnScene_4NormalMode" and each mode counts its hints separately. showHint writes the
    /// same key when a build hint is taken.
    /// </summary>
    private void setHintOnStart()
    {
        hintOnScene = PlayerPrefsMD5.GetInt("hintOnScene_" + ProgressController.currentlyPlayedLevel + "" + GameModeHelper.currentMode.ToString());

    }


    /// <summary>
    /// Subscribed in Start to both the success and the failure event of the rate prompt. It acts
    /// only while rateFromPause is set, and then rebuilds the pause menu with most of
    /// ShowPauseMenu's steps. Unlike ShowPauseMenu, it skips the colour reset for play outside the
    /// tutorial, and it also calls showPauseIcons directly at the end.
    /// </summary>
    private void RateThisAppWasHidden()
    {
        if (rateFromPause)
        {
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
            EngineUserInteraction.isUserInteractionEnabled = false;

            hideGUI();
            Invoke("showPauseIcons", 0.0f);
            pauseMenu.SetActiveRecursively(true);
            // Shows the next part over the total; hintOnScene 0 with 3 hints gives "1/3".
            pauseMenu.transform.Find("best hint").Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().text = "" + (hintOnScene + 1) + "/" + maxHintsAvailableForLevel;

            if (Tutorial.isTutorialActive)
            {
                Color col = new Color(0.6f, 0.6f, 0.6f, 1.0f);
                pauseMenu.transform.Find("best hint").Find("ver1").Find("Sprite").GetComponent<exSprite>().color = col;
                pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().botColor = col;
                pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().topColor = col;

                pauseMenu.transform.Find("best hint").GetComponent<Collider>().enabled = false;
                pauseMenu.transform.Find("best hint").Find("ver2").Find("Sprite").GetComponent<exSprite>().color = col;
            }

            if (hintOnScene + 1 <= maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {
                pauseMenu.transform.Find("best hint").Find("ver1").gameObject.SetActive(true);
                pauseMenu.transform.Find("best hint").Find("ver2").gameObject.SetActive(false);
            }
            else
            {
                pauseMenu.transform.Find("best hint").Find("ver1").gameObject.SetActive(false);
                pauseMenu.transform.Find("best hint").Find("ver2").gameObject.SetActive(true);
            }


            bool verType1 = false;
            // The remote "rateMe_hint_hintAmount" value picks the rate button. "0", an empty
            // value, or a nonzero saved GameRated flag gives the plain v1 button; any other value
            // gives v2 with a reward text.
            if (PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty) || PlayerPrefsMD5.GetInt("GameRated") != 0)
            {
                verType1 = true;
            }


            if (verType1)
            {
                rateButton_v1.gameObject.SetActive(true);
                rateButton_v2.gameObject.SetActive(false);
            }
            else
            {
                rateButton_v1.gameObject.SetActive(false);
                rateButton_v2.gameObject.SetActive(true);
                if (PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1"))
                {
                    // Singular wording only for "1". A value of "3" gives "RATE ME - GET 3 FREE
                    // HINTS".
                    rateButton_v2.transform.Find("Label").GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINT";
                }
                else
                {
                    rateButton_v2.transform.Find("Label").GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINTS";
                }
            }


            // Under the facade flag both rate buttons are hidden, whichever one was picked above.
            if (PluginManagerFacade.Instance.IsInReview())
            {
                rateButton_v1.gameObject.SetActive(false);
                rateButton_v2.gameObject.SetActive(false);
            }
            else
            {
                showPauseIcons();
            }
            rateFromPause = false;
        }
    }

    /// <summary>
    /// Entry point of the hint flow from the hint button, the pause menu and the three-star popup.
    /// A tap while a ghost hint is drawn only hides it. Otherwise it picks the solution type and
    /// opens the build/ghost chooser if that hint is already unlocked or free hints remain. If not,
    /// it opens hintMenu2 for the first hint, or hintMenu after that.
    /// </summary>
    public void showHintButtonHandler()
    {
        lastHintScreen = "game";

        //---if ghost hints is shown -> remove it
        if (ghostHintShown)
        {
            hintHelper.HideHint();
            ghostHintShown = false;
            //---------else show them ----
        }
        else
        {
            // Input is unlocked here even when a menu opens next; the menus' hideGUI call locks
            // building again.
            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            EngineUserInteraction.isUserInteractionEnabled = true;


            Debug.Log(hintOnScene);
            Debug.Log(maxHintsAvailableForLevel);
            Debug.Log(ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode));

            if (hintOnScene < maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {

                // IsHintAvailable returns how many best parts are unlocked, and the next part
                // counts as unlocked when hintOnScene + 1 is not above it. Example: hintOnScene 1
                // with 2 stored gives 2 <= 2, so the chooser opens; with 1 stored, the menu opens.
                // A nonzero freeHints value skips the check.
                if (hintOnScene + 1 <= HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel, HintHelper.BEST_SOLUTION_SUFIX, GameModeHelper.currentMode) ||
                    PlayerPrefsMD5.GetInt("freeHints") != 0)
                {
                    Debug.Log("tu1");
                    hintType = HintHelper.BEST_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    ShowHintType2();
                }
                else
                {
                    if (hintOnScene == 0)
                    {
                        showHintMenu2();
                    }
                    else
                    {
                        showHintMenu();
                    }
                    lastHintScreen = "game";
                }
            }
            else
            {

                Debug.Log(hintOnScene + " " + HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel, HintHelper.EXTREME_SOLUTION_SUFIX, GameModeHelper.currentMode));
                // The extreme solution counts as unlocked only when the stored value is exactly 1,
                // or when freeHints is positive.
                if (HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel, HintHelper.EXTREME_SOLUTION_SUFIX, GameModeHelper.currentMode) == 1 ||
                    PlayerPrefsMD5.GetInt("freeHints") > 0)
                {
                    Debug.Log("tu1");
                    hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    ShowHintType2();
                }
                else
                {
                    if (hintOnScene == 0)
                    {
                        showHintMenu2();
                    }
                    else
                    {
                        showHintMenu();
                    }
                    lastHintScreen = "game";
                }
            }
        }
    }

    /// <summary>
    /// Opens the build/ghost chooser. Its hintBuildBS and hintGhostBS handlers call showHint with
    /// the hintType already chosen.
    /// </summary>
    private void ShowHintType2()
    {
        hintType2Menu.SetActive(true);
    }

    /// <summary>
    /// Facade event for a failed video. It does nothing unless the video came from a hint menu;
    /// then it swaps to the error popup with input locked until videoErrorCancel is tapped.
    /// </summary>
    private void videoFailEvent()
    {
        if (vidForHint)
        {
            Debug.Log("fail");
            hintTypeMenu.SetActive(false);
            videoErrorPopup.SetActive(true);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
            EngineUserInteraction.isUserInteractionEnabled = false;
            vidForHint = false;
        }
    }

    /// <summary>
    /// Rewards a finished video from a hint menu the same way as the deluxe purchase: it unlocks
    /// the next hint type, closes both hint menus and opens the chooser 0.5 s later.
    /// </summary>
    private void videoSuccessEvent()
    {
        if (vidForHint)
        {
            if (hintOnScene < LevelNameHelper.HintAmountAvailableForLevel(LevelNameHelper.GetLevelNumber(Application.loadedLevelName)) && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {
                hintType = HintHelper.BEST_SOLUTION_SUFIX;
                hintBuildType = "build";
                HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                Invoke("ShowHintType2", 0.5f);
            }
            else
            {
                hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                hintBuildType = "build";
                HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                Invoke("ShowHintType2", 0.5f);
            }

            hintMenu2.SetActive(false);
            hintMenu.SetActive(false);

            vidForHint = false;
        }
    }

    /// <summary>
    /// Raised after the clear-all confirmation is accepted; noOnDestruction below is raised when it
    /// is dismissed.
    /// </summary>
    public event Action yesOnDestruction;

    public event Action noOnDestruction;

    /// <summary>
    /// Raised from Update with the new total each time the shown cost changes outside simulation.
    /// </summary>
    public event Action<int> costChange;

    /// <summary>
    /// Kept in a field so that OnDestroy can unsubscribe the same delegate instance Start added; a
    /// second lambda with the same body would not match.
    /// </summary>
    private Action<int> coinsChanged;

    /// <summary>
    /// Removes the handlers this object added in Start to singleton and static events, so those
    /// events stop calling into this component after it is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        OnDelete();
        CoinsManager.Instance.NumberOfCoinsChanged -= coinsChanged;
        PluginManager.RateThisAppFailEvent -= RateThisAppWasHidden;
        PluginManager.RateThisAppSuccessEvent -= RateThisAppWasHidden;
        if (PluginManagerFacade.Instance != null)
        {
            PluginManagerFacade.Instance.FailWhileWathchingVideoEvent -= videoFailEvent;
            PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent -= videoSuccessEvent;
        }
    }

    /// <summary>
    /// Runs 0.1 s after Start. On level 7 it targets the cable button and on level 15 the steel
    /// button, until the matching PlayerPrefs flag is set. It shifts the button 20 along -z, saves
    /// its scale, starts an endless iTween ping-pong between 1x and 2x scale, and shows the
    /// new-material popup with input locked. newMaterialOK undoes each step and sets the flag, so
    /// the pulse stops appearing once the player confirms.
    /// </summary>
    private void PulseButton()
    {

        if (ProgressController.currentlyPlayedLevel == 7 && PlayerPrefsMD5.GetInt("level7NewMaterialShown") == 0)
        {
            mat3BS.gameObject.transform.position = new Vector3(mat3BS.gameObject.transform.position.x, mat3BS.gameObject.transform.position.y, mat3BS.gameObject.transform.position.z - 20f);
            startScale = mat3BS.gameObject.transform.localScale;
            iTween.ScaleTo(mat3BS.gameObject, iTween.Hash("name", "pulsing", "scale", startScale * 2, "time", .5f, "easetype", "linear", "looptype", "pingpong"));


            newMaterialPopup.SetActive(true);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
            EngineUserInteraction.isUserInteractionEnabled = false;
        }
        else if (ProgressController.currentlyPlayedLevel == 15 && PlayerPrefsMD5.GetInt("level15NewMaterialShown") == 0)
        {
            mat2BS.gameObject.transform.position = new Vector3(mat2BS.gameObject.transform.position.x, mat2BS.gameObject.transform.position.y, mat2BS.gameObject.transform.position.z - 20f);
            startScale = mat2BS.gameObject.transform.localScale;
            iTween.ScaleTo(mat2BS.gameObject, iTween.Hash("name", "pulsing", "scale", startScale * 2, "time", .5f, "easetype", "linear", "looptype", "pingpong"));


            newMaterialPopup.SetActive(true);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
            EngineUserInteraction.isUserInteractionEnabled = false;
        }
        else
        {
            newMaterialPopup.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the left and right icon panels and animates them over 0.25 s, or hides their parents
    /// under the facade flag. Several places call it through Invoke by name.
    /// </summary>
    private void showPauseIcons()
    {
        if (!PluginManagerFacade.Instance.IsInReview())
        {
            iconsContainerControllerLeft.transform.parent.gameObject.SetActive(true);
            iconsContainerControllerRight.transform.parent.gameObject.SetActive(true);
            iconsContainerControllerLeft.ShowIcons(0.25f);
            iconsContainerControllerRight.ShowIcons(0.25f);
        }
        else
        {
            iconsContainerControllerLeft.transform.parent.gameObject.SetActive(false);
            iconsContainerControllerRight.transform.parent.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Locks input, hides the play screen and activates the whole pause menu, then styles its
    /// best-hint entry. The entry is greyed and not tappable during the tutorial, and white and
    /// tappable otherwise. ver1 is used while a best part remains on a level with no star, and ver2
    /// otherwise. The rate button is picked from the remote value, and under the facade flag both
    /// rate buttons and the more-games icon are hidden.
    /// </summary>
    private void ShowPauseMenu()
    {

        EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
        EngineUserInteraction.isUserInteractionEnabled = false;

        hideGUI();
        // Deferred through Invoke with no delay, so the icons start after this method has finished
        // activating the menu.
        Invoke("showPauseIcons", 0.0f);
        pauseMenu.SetActiveRecursively(true);
        pauseMenu.transform.Find("best hint").Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().text = "" + (hintOnScene + 1) + "/" + maxHintsAvailableForLevel;

        if (Tutorial.isTutorialActive)
        {
            Color col = new Color(0.6f, 0.6f, 0.6f, 1.0f);
            pauseMenu.transform.Find("best hint").Find("ver1").Find("Sprite").GetComponent<exSprite>().color = col;
            pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().botColor = col;
            pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().topColor = col;

            // Turning off the collider makes the entry untappable. The other branch turns it back
            // on, because the same menu object is reused across pauses.
            pauseMenu.transform.Find("best hint").GetComponent<Collider>().enabled = false;
            pauseMenu.transform.Find("best hint").Find("ver2").Find("Sprite").GetComponent<exSprite>().color = col;

        }
        else
        {
            Color col = new Color(1f, 1f, 1f, 1.0f);
            pauseMenu.transform.Find("best hint").Find("ver1").Find("Sprite").GetComponent<exSprite>().color = col;
            pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().botColor = col;
            pauseMenu.transform.Find("best hint").Find("ver1").Find("label").GetComponent<exSpriteFont>().topColor = col;

            pauseMenu.transform.Find("best hint").GetComponent<Collider>().enabled = true;
            pauseMenu.transform.Find("best hint").Find("ver2").Find("Sprite").GetComponent<exSprite>().color = col;
        }


        if (hintOnScene + 1 <= maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
        {
            pauseMenu.transform.Find("best hint").Find("ver1").gameObject.SetActive(true);
            pauseMenu.transform.Find("best hint").Find("ver2").gameObject.SetActive(false);
        }
        else
        {
            pauseMenu.transform.Find("best hint").Find("ver1").gameObject.SetActive(false);
            pauseMenu.transform.Find("best hint").Find("ver2").gameObject.SetActive(true);
        }




        bool verType1 = false;
        if (PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("0") || PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals(string.Empty) || PlayerPrefsMD5.GetInt("GameRated") != 0)
        {
            verType1 = true;
        }

        if (verType1)
        {
            rateButton_v1.gameObject.SetActive(true);
            rateButton_v2.gameObject.SetActive(false);
        }
        else
        {
            rateButton_v1.gameObject.SetActive(false);
            rateButton_v2.gameObject.SetActive(true);
            if (PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").Equals("1"))
            {
                rateButton_v2.transform.Find("Label").GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINT";
            }
            else
            {
                rateButton_v2.transform.Find("Label").GetComponent<exSpriteFont>().text = "RATE ME - GET " + PluginManager.GetRemoteParameter("rateMe_hint_hintAmount").ToUpper() + " FREE HINTS";
            }
        }


        if (PluginManagerFacade.Instance.IsInReview())
        {
            rateButton_v1.gameObject.SetActive(false);
            rateButton_v2.gameObject.SetActive(false);

            moreGamesRight.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Set to true at the very start of Start.
    /// </summary>
    public bool GUIReady = false;
    // Use this for initialization
    void Start()
    {
        // Order matters in Start. The hint total and saved count load before the hint button face
        // is drawn. The end screen is created before the handlers that close over it.
        // progresController and ucsm are found before the first Update. Buttons are arranged
        // before HelpTexts.ArrangeTexts runs. ButtonsReady fires before any button handler is
        // attached.
        GUIReady = true;

        // Both the success and the failure event of the rate prompt go to RateThisAppWasHidden;
        // OnDestroy removes both.
        PluginManager.RateThisAppFailEvent += RateThisAppWasHidden;
        PluginManager.RateThisAppSuccessEvent += RateThisAppWasHidden;

        // The level number comes from the loaded scene name. The same total is recomputed in the
        // purchase, video and oldHint handlers.
        maxHintsAvailableForLevel = LevelNameHelper.HintAmountAvailableForLevel(LevelNameHelper.GetLevelNumber(Application.loadedLevelName));
        setHintOnStart();



        hintCoins.text = "" + CoinsManager.Instance.NumberOfCoins;
        hintCoins2.text = "" + CoinsManager.Instance.NumberOfCoins;

        // The tutorial flag is static, so a value left from an earlier scene would persist. It is
        // cleared here when no Tutorial object exists, before the hint button setup below reads
        // it.
        if (GameObject.Find("Tutorial") == null)
        {
            Tutorial.isTutorialActive = false;
        }

        hintInfoMenu.SetActive(false);

        EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
        EngineUserInteraction.isUserInteractionEnabled = true;
        hintTypeMenu.SetActive(false);



        // The end screen is loaded from Resources, handed to the Finish and FailCollider objects
        // later in Start, and then deactivated. The hint cancel handlers reactivate it through
        // this local variable.
        GameObject endScreen = (GameObject)Instantiate(Resources.Load("EndScreen"));
        endGameGui = endScreen.GetComponent<EndGameGUI>();
        hintType2Menu.SetActive(false);

        startScale = mat3BS.gameObject.transform.localScale;
        // The pulse waits 0.1 s. startScale is taken from mat3BS first, and PulseButton overwrites
        // it with the scale of whichever button it pulses.
        Invoke("PulseButton", 0.1f);


        ThreeStarsSolution.SetActive(false);

        if (!Tutorial.isTutorialActive)
        {
            // Hint button face: ver1 with "HINT n/max" while a best part remains on a level with
            // no star, so hintOnScene 0 with 3 hints gives "HINT 1/3"; otherwise ver2 with its
            // number child. During the tutorial the button is hidden.
            if (hintOnScene + 1 <= maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {
                hintBS.transform.Find("ver1").gameObject.SetActive(true);

                hintBS.transform.Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().text = "HINT " + (hintOnScene + 1) + "/" + maxHintsAvailableForLevel;

                hintBS.transform.Find("ver2").gameObject.SetActive(false);
            }
            else
            {
                hintBS.transform.Find("ver1").gameObject.SetActive(false);

                hintBS.transform.Find("ver2").gameObject.SetActive(true);
                hintBS.transform.Find("ver2").GetChild(1).gameObject.SetActive(true);//for number
            }
        }
        else
        {
            hintBS.gameObject.SetActive(false);
        }

        // Wood starts lit and the other two unlit. Buttons for materials the level lacks are then
        // greyed below, and ShowChooseMaterialMenu later leaves those buttons alone.
        mat1BS.transform.Find("Off").gameObject.SetActive(false);
        mat1BS.transform.Find("On").gameObject.SetActive(true);

        mat2BS.transform.Find("Off").gameObject.SetActive(true);
        mat2BS.transform.Find("On").gameObject.SetActive(false);

        mat3BS.transform.Find("Off").gameObject.SetActive(true);
        mat3BS.transform.Find("On").gameObject.SetActive(false);



        // The level entry for the loaded scene name decides whether steel is offered. If it is
        // not, the button keeps its Off face, tinted grey at 0.6.
        if (LevelNameHelper.levels[Application.loadedLevelName].steelAvailable)
        {
            mat2BS.gameObject.SetActive(true);
        }
        else
        {
            Color grey = new Color(0.6f, 0.6f, 0.6f, 1.0f);
            mat2BS.transform.Find("On").transform.gameObject.SetActive(false);
            mat2BS.transform.Find("Off").transform.gameObject.SetActive(true);
            mat2BS.transform.Find("Off").GetComponent<exSprite>().color = grey;
            mat2BS.transform.Find("Off").transform.Find("Sprite").GetComponent<exSprite>().color = grey;

        }

        if (LevelNameHelper.levels[Application.loadedLevelName].cablesAvailable)
        {
            mat3BS.gameObject.SetActive(true);
        }
        else
        {
            Color grey = new Color(0.6f, 0.6f, 0.6f, 1.0f);
            mat3BS.transform.Find("On").transform.gameObject.SetActive(false);
            mat3BS.transform.Find("Off").transform.gameObject.SetActive(true);
            mat3BS.transform.Find("Off").GetComponent<exSprite>().color = grey;
            mat3BS.transform.Find("Off").transform.Find("Sprite").GetComponent<exSprite>().color = grey;
        }


        // progresController belongs to the Finish object. The three-star and video-error handlers
        // use it to restart the level or read the star count.
        progresController = GameObject.Find("Finish").GetComponent<ProgressController>();
        ucsm = Refs.UnderConstructionSpritesManager;
        // Draws the material buttons for the Wood default set in Awake.
        ShowChooseMaterialMenu();

        levelName.text = "LEVEL " + ProgressController.currentlyPlayedLevel;

        // Starts with the pause and clear menus off, the mode button in build mode and the run
        // button's BackToEdit face hidden.
        pauseMenu.SetActiveRecursively(false);
        modeBS.gameObject.transform.Find("BuildMode").gameObject.SetActiveRecursively(true);
        modeBS.gameObject.transform.Find("DestroMode").gameObject.SetActiveRecursively(false);
        runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(false);
        clearMenu.SetActiveRecursively(false);

        Camera.main.gameObject.AddComponent<CameraPosition>(); //do kamery
        // Reuses a music object kept from an earlier scene, found by its clone name, and creates
        // one only if none exists. DontDestroyOnLoad keeps it through later scene loads, so levels
        // share one instance.
        GameObject music = GameObject.Find("Music(Clone)");
        if (music == null)
        {
            music = (GameObject)Instantiate(Resources.Load("Music"));
        }

        DontDestroyOnLoad(music);

        // The saved grid state; GetInt returns 0 when the key is missing. Each state
        // sets the grid visibility, the material alpha and the button face.
        gridState = PlayerPrefsMD5.GetInt("gridState");

        // Alphas per state: GONE hides the grid, VERY_LIGHT shows it at 0, LIGHT at .20, NORMAL at
        // .40 and TOO_MUCH at .60, and TURNOFF_AVAILABLE hides it behind the GridOn face. Color is
        // a struct, so the alpha is changed on a copy and written back. A saved value that matches
        // none of these leaves the grid as the scene set it.
        if (gridState == (int)GridState.STATE_GRID_GONE)
        {
            myGridGO.SetActive(false);
            Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
            col1.a = 0.0f;
            myGridGO.GetComponent<Renderer>().materials[0].color = col1;
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
        }
        else if (gridState == (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT)
        {
            myGridGO.SetActive(true);
            Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
            col1.a = 0.0f;
            myGridGO.GetComponent<Renderer>().materials[0].color = col1;
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
        }
        else if (gridState == (int)GridState.STATE_GRID_VISIBLE_LIGHT)
        {
            myGridGO.SetActive(true);
            Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
            col1.a = .20f;
            myGridGO.GetComponent<Renderer>().materials[0].color = col1;
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
        }
        else if (gridState == (int)GridState.STATE_GRID_VISIBLE_NORMAL)
        {
            myGridGO.SetActive(true);
            Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
            col1.a = .40f;
            myGridGO.GetComponent<Renderer>().materials[0].color = col1;
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
        }
        else if (gridState == (int)GridState.STATE_GRID_VISIBLE_TOO_MUCH)
        {
            myGridGO.SetActive(true);
            Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
            col1.a = .60f;
            myGridGO.GetComponent<Renderer>().materials[0].color = col1;
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
        }
        else if (gridState == (int)GridState.STATE_GRID_TURNOFF_AVAILABLE)
        {
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(true);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(false);
            myGridGO.SetActive(false);
        }

        // Levels 13 and 19 open the new-world popup with input locked; newWorldOK closes it and
        // unlocks input.
        if (ProgressController.currentlyPlayedLevel == 13 || ProgressController.currentlyPlayedLevel == 19)
        {
            newWorldPopup.SetActive(true);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
            EngineUserInteraction.isUserInteractionEnabled = false;
        }
        else
        {
            newWorldPopup.SetActive(false);
        }
        // The grid button is then forced active with only GridOn showing, which overrides the face
        // chosen from gridState above.
        gridBS.gameObject.SetActiveRecursively(true);
        gridBS.gameObject.transform.Find("GridOff").gameObject.SetActiveRecursively(false);

        // Help texts are created from Resources and given the button objects they describe, then
        // hidden until the help button toggles them.
        helpTextsGO = Instantiate(Resources.Load("HelpTexts")) as GameObject;
        HelpTexts helpTexts = helpTextsGO.GetComponent<HelpTexts>();
        helpTexts.clearAllBS = clearAllBS.gameObject;
        helpTexts.hintBS = helpButton.gameObject;
        helpTexts.gridBS = gridBS.gameObject;
        helpTexts.hintBS = hintBS.gameObject;
        helpTexts.mainMenuBS = pauseBS.gameObject;
        helpTexts.budgetBS = starBar.gameObject;
        helpTexts.testBS = runTestBS.gameObject;
        helpTexts.undoBS = undoBS.gameObject;
        helpTexts.modeBS = modeBS.gameObject;
        helpTexts.materialBS = mat1BS.gameObject;
        helpTextsGO.SetActive(false);

        hintMenu.SetActiveRecursively(false);


        // Reset to -100 so the first Update repaints the cost label, since the summed cost differs
        // from it unless that cost is exactly -100.
        bridgeCost = -100;
        // ArrangeTexts runs only after ArrangeButtons has moved the buttons it was handed.
        ArrangeButtons();
        helpTexts.ArrangeTexts();
        costLabel.GetComponent<exSpriteFont>().text = "";

        stressBS.gameObject.SetActiveRecursively(false);

        // Both end triggers get the same end screen instance before it is hidden.
        GameObject.Find("Finish").GetComponent<ProgressController>().endScreen = endScreen;
        GameObject.Find("FailCollider").GetComponent<FailColliderScript>().endScreen = endScreen;
        endScreen.SetActive(false);
        helpButton.gameObject.SetActiveRecursively(true);
        if (ButtonsReady != null)
        {
            ButtonsReady();
        }


        // Keeps both coin labels equal to the balance after each change; OnDestroy removes it.
        coinsChanged = (obj) =>
        {
            hintCoins.text = "" + CoinsManager.Instance.NumberOfCoins;
            hintCoins2.text = "" + CoinsManager.Instance.NumberOfCoins;
        };
        // The coin, video and purchase subscriptions made here are undone in OnDestroy.
        CoinsManager.Instance.NumberOfCoinsChanged += coinsChanged;

        PluginManagerFacade.Instance.FailWhileWathchingVideoEvent += videoFailEvent;
        PluginManagerFacade.Instance.VideoWatchedWithSuccessEvent += videoSuccessEvent;
        IAPManager.Instance.PurchaseSuccessful += HandlePurchaseSucesfullEvent;


        qualityCancelButton.TouchUpInside += (go) =>
        {
            qualitySetPopup.SetActive(false);
        };

        newWorldOK.TouchUpInside += (go) =>
        {
            newWorldPopup.SetActive(false);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            EngineUserInteraction.isUserInteractionEnabled = true;
        };



        // Info panel opened from the pause menu. Setting "pause" makes hintInfoCancelBS return to
        // the pause menu and restart the icons, which are hidden here straight away.
        hintInfoPauseBS.TouchUpInside += go =>
        {
            pauseMenu.SetActive(false);
            hintInfoMenu.SetActive(true);
            lastInfoScreen = "pause";
            iconsContainerControllerLeft.HideIcons(0);
            iconsContainerControllerRight.HideIcons(0);
        };

        hintInfo2BS.TouchUpInside += go =>
         {
             hintTypeMenu.SetActive(false);
             hintInfoMenu.SetActive(true);
             lastInfoScreen = "hint";
         };


        hintInfoBS.TouchUpInside += go =>
      {
          hintTypeMenu.SetActive(false);
          hintInfoMenu.SetActive(true);
          lastInfoScreen = "hint";
      };

        // lastInfoScreen is set by whichever info button opened the panel. It must be set before
        // this runs, because Equals is called on it.
        hintInfoCancelBS.TouchUpInside += go =>
    {
        if (lastInfoScreen.Equals("hint"))
        {
            hintInfoMenu.SetActive(false);
            hintTypeMenu.SetActive(true);
        }
        else
        {
            hintInfoMenu.SetActive(false);
            pauseMenu.SetActive(true);
            Invoke("showPauseIcons", 0.0f);
        }

    };

        // Ghost hint: unlocks input, restores the play screen, restarts the level first when the
        // flow began on the end screen, then lets showHint draw the hint without making it
        // playable.
        hintGhostBS.TouchUpInside += go =>
        {


            hintBuildType = "ghost";


            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            EngineUserInteraction.isUserInteractionEnabled = true;

            showGUI();

            if (lastHintScreen.Equals("end"))
            {
                endGameGui.restart();
            }
            showHint();



            hintType2Menu.SetActive(false);

        };

        // Build hint: the same steps as the ghost handler, so showHint creates playable pieces
        // and, for best hints, saves the new count.
        hintBuildBS.TouchUpInside += go =>
        {
            hintBuildType = "build";


            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            EngineUserInteraction.isUserInteractionEnabled = true;

            showGUI();

            if (lastHintScreen.Equals("end"))
            {
                endGameGui.restart();
            }
            showHint();



            hintType2Menu.SetActive(false);
        };

        matNovAvCancel.TouchUpInside += go =>
        {
            matNovAv.SetActive(false);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            EngineUserInteraction.isUserInteractionEnabled = true;
        };


        // Undoes PulseButton for the current level: it stops the tween, moves the button back 20
        // along z, restores startScale, saves the shown flag and unlocks input. On other levels it
        // only closes the popup.
        newMaterialOK.TouchUpInside += go =>
        {
            newMaterialPopup.SetActive(false);
            if (ProgressController.currentlyPlayedLevel == 7)
            {
                PlayerPrefsMD5.SetInt("level7NewMaterialShown", 1);
                iTween.Stop(mat3BS.gameObject);
                mat3BS.gameObject.transform.position = new Vector3(mat3BS.gameObject.transform.position.x, mat3BS.gameObject.transform.position.y, mat3BS.gameObject.transform.position.z + 20f);
                mat3BS.transform.localScale = startScale;
                EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
                EngineUserInteraction.isUserInteractionEnabled = true;
            }
            if (ProgressController.currentlyPlayedLevel == 15)
            {
                PlayerPrefsMD5.SetInt("level15NewMaterialShown", 1);
                iTween.Stop(mat2BS.gameObject);
                mat2BS.gameObject.transform.position = new Vector3(mat2BS.gameObject.transform.position.x, mat2BS.gameObject.transform.position.y, mat2BS.gameObject.transform.position.z + 20f);
                mat2BS.transform.localScale = startScale;
                EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
                EngineUserInteraction.isUserInteractionEnabled = true;
            }
        };

        // Declining the three-star offer goes on to the normal end popup, using the star count
        // from progresController.
        ThreeStarsSolutionCancel.TouchUpInside += (go) =>
        {
            ThreeStarsSolution.SetActive(false);
            endGameGui.TryShowEndPopup(progresController.starNumber);
        };

        // Accepting restarts the level and enters the hint flow as if the hint button had been
        // tapped.
        ThreeStarsSolutionYes.TouchUpInside += (go) =>
        {
            progresController.restartLevelCommand();
            ThreeStarsSolution.SetActive(false);
            showHintButtonHandler();
        };


        rateButton_v1.TouchUpInside += go =>
        {
            PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
        };
        rateButton_v2.TouchUpInside += go =>
        {
            PluginManager.DisplayAppInStore(PluginManager.GetLocalParameter("appId"));
        };

        // EndGameGUI gets the quit flag and a zero-based level index before the Finish object's
        // mainMenuCommand runs. Level n is passed as n - 1.
        backToLevels.TouchUpInside += go =>
        {

            iconsContainerControllerLeft.HideIcons(0);
            iconsContainerControllerRight.HideIcons(0);

            EndGameGUI.quitToLevels = true;
            EndGameGUI.playedLevel = ProgressController.currentlyPlayedLevel - 1;
            PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(false);

            EndGameGUI.quitToLevels = true;
            GameObject.Find("Finish").GetComponent<ProgressController>().mainMenuCommand();
        };

        // Reloads the scene bound to this level with the camera unblocked. levelBinding is
        // zero-based, so level 5 uses entry 4.
        restartLevel.TouchUpInside += go =>
        {
            iconsContainerControllerLeft.HideIcons(0);
            iconsContainerControllerRight.HideIcons(0);

            PluginManagerFacade.Instance.PerformOnSuccessOrFailMenuHideOpertaions(true);

            engineUserInteraction.blockCamera(false);
            Loading.LoadLevel(LevelNameHelper.levelBinding[ProgressController.currentlyPlayedLevel - 1]);

        };



        // Each material button sets activeConstrainType and redraws the lit state. The steel and
        // cable buttons first check the level's availability flags.
        mat1BS.TouchUpInside += go =>
        {
            activeConstrainType = ConstraintType.Wood;
            ShowChooseMaterialMenu();
        };

        mat2BS.TouchUpInside += go =>
        {
            if (LevelNameHelper.levels[Application.loadedLevelName].steelAvailable)
            {
                activeConstrainType = ConstraintType.Steel;
                ShowChooseMaterialMenu();
            }
            else
            {
                // Activating matNovAv does not turn on children that were switched off one by one,
                // so each part of the popup is enabled here. Mat2 is shown and Mat3 hidden for
                // steel; the cable handler does the reverse.
                matNovAv.SetActive(true);
                matNovAv.transform.Find("Background").gameObject.SetActive(true);
                matNovAv.transform.Find("MenuBackground").gameObject.SetActive(true);
                matNovAv.transform.Find("label").gameObject.SetActive(true);
                matNovAv.transform.Find("cancel").gameObject.SetActive(true);
                matNovAv.transform.Find("cancel").Find("SpriteObject").gameObject.SetActive(true);
                matNovAv.transform.Find("label").GetComponent<exSpriteFont>().text = "STEEL IS NOT\nAVAILABLE YET";
                matNovAv.transform.Find("Mat2").gameObject.SetActive(true);
                matNovAv.transform.Find("Mat2").Find("Off").gameObject.SetActive(true);
                matNovAv.transform.Find("Mat2").Find("Off").Find("Sprite").gameObject.SetActive(true);
                matNovAv.transform.Find("Mat3").gameObject.SetActive(false);
                EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
                EngineUserInteraction.isUserInteractionEnabled = false;
            }
        };

        mat3BS.TouchUpInside += go =>
        {
            if (LevelNameHelper.levels[Application.loadedLevelName].cablesAvailable)
            {
                activeConstrainType = ConstraintType.SteelCable;
                ShowChooseMaterialMenu();
            }
            else
            {
                matNovAv.SetActive(true);
                matNovAv.transform.Find("Background").gameObject.SetActive(true);
                matNovAv.transform.Find("MenuBackground").gameObject.SetActive(true);
                matNovAv.transform.Find("label").gameObject.SetActive(true);
                matNovAv.transform.Find("cancel").gameObject.SetActive(true);
                matNovAv.transform.Find("cancel").Find("SpriteObject").gameObject.SetActive(true);
                matNovAv.transform.Find("label").GetComponent<exSpriteFont>().text = "CABLE IS NOT\nAVAILABLE YET";
                matNovAv.transform.Find("Mat2").gameObject.SetActive(false);
                matNovAv.transform.Find("Mat3").gameObject.SetActive(true);
                matNovAv.transform.Find("Mat3").Find("Off").gameObject.SetActive(true);
                matNovAv.transform.Find("Mat3").Find("Off").Find("Sprite").gameObject.SetActive(true);
                EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
                EngineUserInteraction.isUserInteractionEnabled = false;
            }
        };

        // Every TouchDown handler flags a button press on engineUserInteraction and schedules
        // noButtonPressed 0.5 s later to clear it.
        pauseBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };


        pauseBS.TouchUpInside += go =>
      {
          ShowPauseMenu();
      };

        resumeBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        // Resume unlocks input and hides the icon panels. In the tutorial only the pause menu is
        // closed and the pause button and camera are restored; otherwise showGUI rebuilds the
        // whole play screen.
        resumeBS.TouchUpInside += go =>
      {
          EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
          EngineUserInteraction.isUserInteractionEnabled = true;

          iconsContainerControllerLeft.HideIcons(0);
          iconsContainerControllerRight.HideIcons(0);
          if (Tutorial.isTutorialActive)
          {
              pauseMenu.SetActive(false);
              EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
              pauseBS.gameObject.SetActive(true);
              engineUserInteraction.blockCamera(false);
          }
          else
          {
              showGUI();
          }
      };


        backToMenuBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        // Before the menu scene loads, the bridge is saved under the scene name plus "Mode" plus
        // the numeric mode, so each mode keeps its own layout.
        backToMenuBS.TouchUpInside += go =>
        {
            iconsContainerControllerLeft.HideIcons(0);
            iconsContainerControllerRight.HideIcons(0);

            Globals.engine.bridge.SaveToPlayerPrefsMD5(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode);
            Loading.LoadLevel("menu");

        };


        undoBS.TouchUpInside += go =>
      {
          engineUserInteraction.Undo();
      };

        runTestBS.TouchDown += go =>
        {

             engineUserInteraction.isButtonPressed = true;
             Invoke("noButtonPressed", .5f);
        };
        runTestBS.TouchUpInside += RunTestTUHandler;

        gridBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };
        // Grid tap cycle. GONE goes to VERY_LIGHT, shown at alpha 0. States between GONE and
        // TURNOFF_AVAILABLE step up by one and add 0.2 alpha. TURNOFF_AVAILABLE goes back to GONE
        // and hides the grid behind the GridOn face. Each step is saved under "gridState" so
        // showGUI and the next Start restore it.
        gridBS.TouchUpInside += go =>
      {
          if (gridState == (int)GridState.STATE_GRID_GONE) //in invisible grid, we change it to very light grid
          {
              myGridGO.SetActive(true);

              Color col = myGridGO.GetComponent<Renderer>().materials[0].color;
              col.a = 0.0f;
              myGridGO.GetComponent<Renderer>().materials[0].color = col;
              gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
              gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);

              gridState = (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT;

              PlayerPrefsMD5.SetInt("gridState", gridState);
          }
          else if (gridState < (int)GridState.STATE_GRID_TURNOFF_AVAILABLE && gridState > (int)GridState.STATE_GRID_GONE) //when grid is not fully opaque, we increase its opaqueness by 20% after a tap
          {
              myGridGO.SetActive(true);
              gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
              gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);

              // Stepping the state and the alpha together relies on the states between GONE and
              // TURNOFF_AVAILABLE being consecutive integers ordered by opacity, so they stay in
              // step with the 0, .20, .40 and .60 alphas used on restore. Example: LIGHT at .20
              // becomes the next state at .40.
              gridState = gridState + 1;
              Color col = myGridGO.GetComponent<Renderer>().materials[0].color;
              col.a = col.a + 0.20f;
              myGridGO.GetComponent<Renderer>().materials[0].color = col;

              PlayerPrefsMD5.SetInt("gridState", gridState);
          }
          else if (gridState == (int)GridState.STATE_GRID_TURNOFF_AVAILABLE) //we are in state "visible grid is turned off" - after tap we turn invisible grid on again
          {
              gridState = (int)GridState.STATE_GRID_GONE;

              PlayerPrefsMD5.SetInt("gridState", gridState);

              Color col = myGridGO.GetComponent<Renderer>().materials[0].color;
              col.a = 0.0f;
              myGridGO.GetComponent<Renderer>().materials[0].color = col;

              gridOn = false;

              myGridGO.SetActive(false);
              gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(true);
              gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(false);
          }

          Debug.Log("grid state: " + gridState);
      };

        modeBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        // Switches engineUserInteraction between building and destroying and shows the matching
        // face.
        modeBS.TouchUpInside += go =>
      {
          if (engineUserInteraction.isBuildingModeActive)
          {
              engineUserInteraction.isBuildingModeActive = false;
              modeBS.gameObject.transform.Find("BuildMode").gameObject.SetActiveRecursively(false);
              modeBS.gameObject.transform.Find("DestroMode").gameObject.SetActiveRecursively(true);
          }
          else
          {
              engineUserInteraction.isBuildingModeActive = true;
              modeBS.gameObject.transform.Find("BuildMode").gameObject.SetActiveRecursively(true);
              modeBS.gameObject.transform.Find("DestroMode").gameObject.SetActiveRecursively(false);
          }
      };


        clearYes.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };
        // Confirmed clear: unlocks input, removes all constraints through engineUserInteraction,
        // notifies yesOnDestruction listeners, then restores the play screen.
        clearYes.TouchUpInside += go =>
      {
          EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
          EngineUserInteraction.isUserInteractionEnabled = true;

          engineUserInteraction.RemoveAllConstraints();
          if (yesOnDestruction != null)
          {
              yesOnDestruction();
          }

          showGUI();
      };
        
        helpButton.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };
        // The help texts and the level name are shown alternately; helpActive records which one is
        // up.
        helpButton.TouchUpInside += go =>
         {
             if (!helpActive)
             {
                 helpTextsGO.SetActiveRecursively(true);
                 levelName.gameObject.SetActive(false);
                 helpActive = true;
             }
             else
             {
                 helpTextsGO.SetActiveRecursively(false);
                 levelName.gameObject.SetActive(true);
                 helpActive = false;
             }
         };

        clearCancel.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        clearCancel.TouchUpInside += go =>
    {
        EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
        EngineUserInteraction.isUserInteractionEnabled = true;
        showGUI();
        if (noOnDestruction != null)
        {
            noOnDestruction();
        }
    };

        clearAllBS.TouchDown += go =>
         {
             engineUserInteraction.isButtonPressed = true;
             Invoke("noButtonPressed", .5f);
         };
        // Clear-all asks first. Input is locked and the play screen hidden until clearYes or
        // clearCancel is tapped.
        clearAllBS.TouchUpInside += go =>
      {

          EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
          EngineUserInteraction.isUserInteractionEnabled = false;

          hideGUI();
          clearMenu.SetActiveRecursively(true);
      };


        hintBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };
        hintAll.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        // Starts the deluxe pack purchase from a hint menu. Setting inAppForHint lets
        // HandlePurchaseSucesfullEvent grant the hint when the purchase succeeds; nothing else
        // happens here.
        hintAll.TouchUpInside += go =>
        {
            inAppForHint = true;
            IAPManager.Instance.PurchaseProduct("INAPP_DeluxePack", null);

        };

        hintAll2.TouchUpInside += go =>
        {
            inAppForHint = true;
            IAPManager.Instance.PurchaseProduct("INAPP_DeluxePack", null);

        };


        hintUse.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        hintGet25.TouchUpInside += go =>
        {
            IAPManager.Instance.PurchaseProduct("INAPP_25Coins", null);
        };

        hintGet252.TouchUpInside += go =>
        {
            IAPManager.Instance.PurchaseProduct("INAPP_25Coins", null);
        };

        // Spends one coin on the next hint. ConsumeNumberOfCoins reports whether it succeeded;
        // with too few coins the 25-coin pack is offered instead and the menu stays open. On
        // success the hint is marked available as hintOnScene + 1 and the chooser opens at once,
        // without the 0.5 s delay used by the purchase and video paths.
        hintUse.TouchUpInside += go =>
        {
            if (CoinsManager.Instance.ConsumeNumberOfCoins(1))
            {
                if (hintOnScene < maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
                {
                    hintType = HintHelper.BEST_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                    ShowHintType2();
                }
                else
                {
                    hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                    ShowHintType2();
                }
                hintMenu.SetActive(false);
            }
            else
            {
                IAPManager.Instance.PurchaseProduct("INAPP_25Coins", null);
            }
        };
        // Same as hintUse, but closes hintMenu2.
        hintUse2.TouchUpInside += go =>
        {
            if (CoinsManager.Instance.ConsumeNumberOfCoins(1))
            {
                if (hintOnScene < maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
                {
                    hintType = HintHelper.BEST_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                    ShowHintType2();
                }
                else
                {
                    hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                    hintBuildType = "build";
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, hintOnScene + 1);
                    ShowHintType2();
                }
                hintMenu2.SetActive(false);
            }
            else
            {
                IAPManager.Instance.PurchaseProduct("INAPP_25Coins", null);
            }
        };

        Buy25.TouchUpInside += go =>
        {
            IAPManager.Instance.PurchaseProduct("INAPP_25Coins", null);
        };

        noCoinsPopupCancel.TouchUpInside += go =>
       {
           noCoinsPopup.SetActive(false);
           hintMenu.SetActive(true);
           hintUse.gameObject.SetActive(true);
       };

        // Free hint through a video. vidForHint routes the facade's success or failure event to
        // the hint flow. Both hint menus close and the play screen returns while the video plays.
        hintFree.TouchUpInside += go =>
        {
            vidForHint = true;
            PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
            hintMenu2.SetActive(false);
            hintMenu.SetActive(false);
            showGUI();
        };

        hintFree2.TouchUpInside += go =>
        {
            vidForHint = true;
            PluginManagerFacade.Instance.ShowVideoAd("VIDEO");
            hintMenu2.SetActive(false);
            hintMenu.SetActive(false);
            showGUI();
        };




        // Shows the last hint again. hintOnScene drops by one, so showHint's hintOnScene + 1
        // points at the same part and its increment restores the count. Example: 2 becomes 1, part
        // 2 is drawn, and the count is 2 again. If the lowered count is still at or above the
        // total, the extreme solution is used.
        oldHint.TouchUpInside += go =>
        {
            //old hint menu
            hintMenu.SetActive(false);
            hintOnScene--;
            if (hintOnScene < LevelNameHelper.HintAmountAvailableForLevel(LevelNameHelper.GetLevelNumber(Application.loadedLevelName)))
            {
                hintType = HintHelper.BEST_SOLUTION_SUFIX;
                hintBuildType = "build";
                ShowHintType2();
            }
            else
            {
                hintType = HintHelper.EXTREME_SOLUTION_SUFIX;
                hintBuildType = "build";
                ShowHintType2();
            }
        };

        // Cancel returns to where the hint flow began. "game" goes back to the play screen with
        // input unlocked, "pause" to the pause menu, and any other value to the end screen with
        // its icons. lastHintScreen must already be set, because Equals is called on it.
        hintCancel2.TouchUpInside += go =>
        {
            if (lastHintScreen.Equals("game"))
            {
                hintMenu2.SetActive(false);
                hintMenu.SetActive(false);
                EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
                EngineUserInteraction.isUserInteractionEnabled = true;
                showGUI();
            }
            else if (lastHintScreen.Equals("pause"))
            {
                hintMenu2.SetActive(false);
                hintMenu.SetActive(false);
                ShowPauseMenu();
            }
            else
            {
                hintMenu2.SetActive(false);
                hintMenu.SetActive(false);
                endScreen.SetActive(true);
                endGameGui.showIcons();
                hintTypeMenu.SetActive(false);
            }
        };

        hintCancel.TouchUpInside += go =>
     {
         if (lastHintScreen.Equals("game"))
         {
             hintMenu2.SetActive(false);
             hintMenu.SetActive(false);
             EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
             EngineUserInteraction.isUserInteractionEnabled = true;
             showGUI();
         }
         else if (lastHintScreen.Equals("pause"))
         {
             hintMenu2.SetActive(false);
             hintMenu.SetActive(false);
             ShowPauseMenu();
         }
         else
         {
             hintMenu2.SetActive(false);
             hintMenu.SetActive(false);
             endScreen.SetActive(true);
             endGameGui.showIcons();
             hintTypeMenu.SetActive(false);
         }
     };

        hintBS.TouchUpInside += go =>
        {
            showHintButtonHandler();
        };

        // Same routing as the hint menu cancels, applied to hintTypeMenu.
        hintTypeCancel.TouchUpInside += go =>
        {
            if (lastHintScreen.Equals("game"))
            {
                hintTypeMenu.SetActive(false);
                EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
                EngineUserInteraction.isUserInteractionEnabled = true;
                showGUI();
            }
            else if (lastHintScreen.Equals("pause"))
            {
                hintTypeMenu.SetActive(false);
                ShowPauseMenu();
            }
            else
            {
                endScreen.SetActive(true);
                endGameGui.showIcons();
                hintTypeMenu.SetActive(false);
            }
        };

        // From the pause menu. If a ghost hint is shown, the play screen is restored first,
        // because the handler will then only hide that hint. lastHintScreen is set to "pause"
        // after showHintButtonHandler has set it to "game", so a later cancel returns to the pause
        // menu.
        hintBestTypePause.TouchUpInside += go =>
        {
            if (ghostHintShown)
            {
                showGUI();
            }
            showHintButtonHandler();
            iconsContainerControllerLeft.HideIcons(0);
            iconsContainerControllerRight.HideIcons(0);

            moreGamesRight.hide();
            lastHintScreen = "pause";
            pauseMenu.SetActive(false);
        };


        // Closing the video error. If a simulation is running and the end popup has not appeared
        // yet, the level restarts and the play screen returns. Then the matching hint menu
        // reopens: hintMenu2 for the first hint, hintMenu after that.
        videoErrorCancel.TouchUpInside += go =>
        {
            if (isSimulation && !endGameGui.popupAlreadyShown)
            {
                progresController.restartLevelCommand();
                showGUI();
            }

            videoErrorPopup.SetActive(false);
            if (hintOnScene == 0)
            {
                showHintMenu2();
            }
            else
            {
                showHintMenu();
            }
          
        };

        // Returns to the pause menu when the flow came from there, and otherwise to the hint type
        // menu.
        hintErrorCancel.TouchUpInside += go =>
        {

            if (lastHintScreen.Equals("pause"))
            {
                hintErrorBox.SetActive(false);
                pauseMenu.SetActive(true);
            }
            else
            {
                hintErrorBox.SetActive(false);
                hintTypeMenu.SetActive(true);
            }
        };

        hintErrorHint.TouchUpInside += go =>
        {
        };



        // Best-hint entry. When the next part is already unlocked, the chooser opens with building
        // locked and the camera blocked; otherwise hintMenu opens with its buy and video buttons.
        hintBestType.TouchUpInside += go =>
        {
            if (hintOnScene + 1 <= HintHelper.IsHintAvailable(ProgressController.currentlyPlayedLevel, HintHelper.BEST_SOLUTION_SUFIX, GameModeHelper.currentMode))
            {
                hintType = HintHelper.BEST_SOLUTION_SUFIX;
                hintTypeMenu.SetActive(false);
                EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
                engineUserInteraction.blockCamera(true);
                hintType2Menu.SetActive(true);
                Debug.Log(hintType);

            }
            else
            {
                hintType = HintHelper.BEST_SOLUTION_SUFIX;
                hintMenu.SetActiveRecursively(true);
                hintUse.gameObject.SetActive(true);
                hintGet25.gameObject.SetActive(true);
                hintFree.gameObject.SetActive(true);
                hintCancel.gameObject.SetActive(true);
                hintTypeMenu.SetActive(false);
                Debug.Log(hintType);

                hideGUI();
            }
        };

        hintOptimalType.TouchUpInside += go =>
        {
        };

        stressBS.TouchDown += go =>
        {
            engineUserInteraction.isButtonPressed = true;
            Invoke("noButtonPressed", .5f);
        };

        // Toggles the bridge's stress display. Enabled shows the StressOff face, and disabled
        // shows StressOn.
        stressBS.TouchUpInside += go =>
      {
          engineUserInteraction.bridge.isStressEnabled = !engineUserInteraction.bridge.isStressEnabled;
          if (engineUserInteraction.bridge.isStressEnabled)
          {
              stressBS.gameObject.transform.Find("StressOn").gameObject.SetActiveRecursively(false);
              stressBS.gameObject.transform.Find("StressOff").gameObject.SetActiveRecursively(true);
          }
          else
          {
              stressBS.gameObject.transform.Find("StressOn").gameObject.SetActiveRecursively(true);
              stressBS.gameObject.transform.Find("StressOff").gameObject.SetActiveRecursively(false);
          }
      };

    }


    /// <summary>
    /// Toggles between editing and simulation, raising runTestButtonHit first. Entering hides
    /// hints, help and the editing buttons, shows the stress button and starts the simulation.
    /// Leaving restores those controls, stops the simulation and redraws the grid from the saved
    /// gridState.
    /// </summary>
    public void RunTestTUHandler(GameObject go)
    {


        if (runTestButtonHit != null)
        {
            runTestButtonHit();
        }

        if (!isSimulation)
        {
            // ghostHintShown is also cleared below, so leaving the simulation redraws a ghost hint
            // only if one was chosen during the run.
            hintHelper.HideHint();


            runTestBS.gameObject.transform.Find("Run").gameObject.SetActiveRecursively(false);
            runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(true);

            myGridGO.SetActiveRecursively(false);
            gridBS.gameObject.SetActiveRecursively(false);

            helpButton.gameObject.SetActiveRecursively(false);
            EngineUserInteraction.isBuildingAndDestroyingAllowed = false;

            if (helpActive)
            {
                helpActive = false;
                helpTextsGO.SetActiveRecursively(false);
            }

            hintBS.gameObject.SetActive(false);

            pauseBS.gameObject.SetActiveRecursively(false);
            undoBS.gameObject.SetActiveRecursively(false);
            modeBS.gameObject.SetActiveRecursively(false);
            clearAllBS.gameObject.SetActiveRecursively(false);
            // Each entry into simulation shows the stress button with its StressOff face.
            stressBS.gameObject.SetActiveRecursively(true);
            stressBS.gameObject.transform.Find("StressOn").gameObject.SetActiveRecursively(false);
            stressBS.gameObject.transform.Find("StressOff").gameObject.SetActiveRecursively(true);

            HideChooseMaterialMenu();
            engineUserInteraction.StartSimulation();
            isSimulation = true;

            if (ghostHintShown)
            {
                hintHelper.HideHint();
                ghostHintShown = false;
            }

            // In the tutorial the BackToEdit face is hidden again, so the run button shows neither
            // face until the simulation ends.
            if (GameObject.Find("Tutorial") != null)
            {
                Debug.Log("1");
                if (Tutorial.isTutorialActive)
                {
                    Debug.Log("2");
                    runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(false);
                }
            }
        }
        else
        {

            if (ghostHintShown)
            {
                hintHelper.DisplayGhostHint(hintType, hintOnScene);
            }

            runTestBS.gameObject.transform.Find("Run").gameObject.SetActiveRecursively(true);
            runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(false);


            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;

            ShowChooseMaterialMenu();


            // gridOn picks a face here, but the saved-state restore further down runs last and
            // decides the final grid.
            if (gridOn)
            {
                myGridGO.SetActiveRecursively(true);
                gridBS.gameObject.SetActiveRecursively(true);
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActiveRecursively(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActiveRecursively(true);
            }
            else
            {
                myGridGO.SetActiveRecursively(false);
                gridBS.gameObject.SetActiveRecursively(true);
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActiveRecursively(true);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActiveRecursively(false);
            }

            helpButton.gameObject.SetActiveRecursively(true);


            if (!Tutorial.isTutorialActive)
            {
                hintBS.gameObject.SetActive(true);
            }
            else
            {
                hintBS.gameObject.SetActive(false);
            }


            pauseBS.gameObject.SetActiveRecursively(true);
            undoBS.gameObject.SetActiveRecursively(true);
            modeBS.gameObject.SetActiveRecursively(true);
            if (engineUserInteraction.isBuildingModeActive)
            {
                modeBS.gameObject.transform.Find("BuildMode").gameObject.SetActiveRecursively(true);
                modeBS.gameObject.transform.Find("DestroMode").gameObject.SetActiveRecursively(false);
            }
            else
            {
                modeBS.gameObject.transform.Find("BuildMode").gameObject.SetActiveRecursively(false);
                modeBS.gameObject.transform.Find("DestroMode").gameObject.SetActiveRecursively(true);
            }
            clearAllBS.gameObject.SetActiveRecursively(true);

            stressBS.gameObject.SetActiveRecursively(false);


            engineUserInteraction.StopSimulation();
            isSimulation = false;

            if (!isHintDisplayed && shouldDisplayHintAfterSimulationIsOver)
            {
                hintHelper.DisplayGhostHint("dddd", 1);
                isHintDisplayed = true;
                shouldDisplayHintAfterSimulationIsOver = false;
            }


            // Same restore as in Start, except that TURNOFF_AVAILABLE leaves the grid object
            // active.
            gridState = PlayerPrefsMD5.GetInt("gridState");

            if (gridState == (int)GridState.STATE_GRID_GONE)
            {
                myGridGO.SetActive(false);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .20f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_NORMAL)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .40f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_TOO_MUCH)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .60f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_TURNOFF_AVAILABLE)
            {
                Debug.Log("tutoj");
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(true);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(false);
                myGridGO.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Applies the chosen hint. It restarts the level when the end screen exists and unlocks input.
    /// It then draws a ghost or builds a playable hint according to hintType and hintBuildType.
    /// Finally it raises HintLoaded and reports the hint to analytics.
    /// </summary>
    public void showHint()
    {
        if (GameObject.Find("EndScreen(Clone)") != null)
        {
            endGameGui.restart();
        }

        EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
        EngineUserInteraction.isUserInteractionEnabled = true;
        Debug.Log(EngineUserInteraction.isBuildingAndDestroyingAllowed);
        Debug.Log(EngineUserInteraction.isUserInteractionEnabled);


        // Both flags were set just above, so this block runs on every call.
        if (EngineUserInteraction.isBuildingAndDestroyingAllowed && EngineUserInteraction.isUserInteractionEnabled)
        {
            Debug.Log("hint type: " + hintType);
            // Ghost best hint: part hintOnScene + 1 is drawn and the count advances, but no key is
            // written, so the count goes back to the saved one at the next Start. Example with 3
            // hints: a count of 1 draws part 2, becomes 2, and the label reads "HINT 3/3".
            if (hintBuildType.Equals("ghost"))
            {
                ghostHintShown = true;
                if (hintType == HintHelper.BEST_SOLUTION_SUFIX)
                {
                    hintHelper.DisplayGhostHint(hintType, hintOnScene + 1);

                    Debug.Log("creating hint part: " + hintOnScene);

                    hintOnScene++;

                    if (hintOnScene + 1 <= maxHintsAvailableForLevel)
                    {
                        hintBS.transform.Find("ver1").gameObject.SetActive(true);

                        hintBS.transform.Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().text = "HINT " + (hintOnScene + 1) + "/" + maxHintsAvailableForLevel;

                        hintBS.transform.Find("ver2").gameObject.SetActive(false);
                    }
                    else
                    {
                        hintBS.transform.Find("ver1").gameObject.SetActive(false);

                        hintBS.transform.Find("ver2").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // The extreme solution is a single hint. The count jumps past the total, so 3
                    // hints gives 4, and later taps take the extreme path.
                    hintHelper.DisplayGhostHint(hintType, 1);
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, 1);
                    if (hintOnScene < maxHintsAvailableForLevel)
                    {
                        hintOnScene = maxHintsAvailableForLevel + 1;
                    }
                }
            }
            else
            {
                if (hintType == HintHelper.BEST_SOLUTION_SUFIX)
                {
                    hintHelper.CreatePlayableHint(hintType, hintOnScene + 1);

                    Debug.Log("creating hint part: " + hintOnScene);

                    hintOnScene++;

                    // Build hints save the count under the same key that setHintOnStart reads.
                    PlayerPrefsMD5.SetInt("hintOnScene_" + ProgressController.currentlyPlayedLevel + "" + GameModeHelper.currentMode.ToString(), hintOnScene);
                }
                else
                {
                    hintHelper.CreatePlayableHint(hintType, 1);
                    HintHelper.MarkHintAsAvailable(ProgressController.currentlyPlayedLevel, hintType, GameModeHelper.currentMode, 1);
                    if (hintOnScene < maxHintsAvailableForLevel)
                    {
                        hintOnScene = maxHintsAvailableForLevel + 1;
                        PlayerPrefsMD5.SetInt("hintOnScene_" + ProgressController.currentlyPlayedLevel + "" + GameModeHelper.currentMode.ToString(), hintOnScene);
                    }
                }
            }

            if (HintLoaded != null)
            {
                HintLoaded();
            }


        }

        // Modes other than these three send no report. The reported hintOnScene is the value after
        // this call changed it.
        if (GameModeHelper.currentMode == GameMode.NormalMode)
        {
            AnaliticsHelper.Instance.ReportHintObtained(ProgressController.currentlyPlayedLevel, "normal", hintType, hintCurrency, hintFrom, hintOnScene);
        }
        if (GameModeHelper.currentMode == GameMode.EasyMode)
        {
            AnaliticsHelper.Instance.ReportHintObtained(ProgressController.currentlyPlayedLevel, "easy", hintType, hintCurrency, hintFrom, hintOnScene);
        }
        if (GameModeHelper.currentMode == GameMode.HardMode)
        {
            AnaliticsHelper.Instance.ReportHintObtained(ProgressController.currentlyPlayedLevel, "hard", hintType, hintCurrency, hintFrom, hintOnScene);
        }

    }

    /// <summary>
    /// Repaints the cost label only when the bridge cost plus ucsm's cost differs from the last
    /// shown value, and never during simulation. The bottom colour changes only when the total
    /// crosses maxTotalCost. Example with a maximum of 100: 90 to 110 turns it red, 110 to 95 turns
    /// it white, and 110 to 120 keeps it red. costChange listeners get each new total.
    /// </summary>
    void Update()
    {
        if (bridgeCost != engineUserInteraction.bridge.cost + ucsm.Cost && !isSimulation)
        {
            int cost = engineUserInteraction.bridge.cost + ucsm.Cost;

            costLabel.GetComponent<exSpriteFont>().text = "" + cost + " / " + engineUserInteraction.bridge.maxTotalCost;

            if (costChange != null)
            {
                costChange(cost);
            }

            if (cost > engineUserInteraction.bridge.maxTotalCost && bridgeCost <= engineUserInteraction.bridge.maxTotalCost)
            {
                costLabel.GetComponent<exSpriteFont>().botColor = Color.red;
            }
            else if (cost <= engineUserInteraction.bridge.maxTotalCost && bridgeCost > engineUserInteraction.bridge.maxTotalCost)
            {
                costLabel.GetComponent<exSpriteFont>().botColor = Color.white;
            }

            bridgeCost = cost;


        }

    }

    /// <summary>
    /// Hides every play-screen control, the grid and the material menu, locks building and blocks
    /// the camera. isUserInteractionEnabled is left as it is, so callers that need it off set it
    /// themselves.
    /// </summary>
    public void hideGUI()
    {
        HideChooseMaterialMenu();
        levelName.gameObject.SetActive(false);
        helpTextsGO.SetActive(false);
        EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
        engineUserInteraction.blockCamera(true);
        helpButton.gameObject.SetActive(false);
        starBar.SetActive(false);
        pauseBS.gameObject.SetActive(false);
        undoBS.gameObject.SetActive(false);
        modeBS.gameObject.SetActive(false);
        gridBS.gameObject.SetActive(false);
        myGridGO.SetActive(false);
        runTestBS.gameObject.SetActive(false);
        clearAllBS.gameObject.SetActive(false);
        hintBS.gameObject.SetActive(false);
        stressBS.gameObject.SetActive(false);
        costLabel.SetActive(false);
    }

    /// <summary>
    /// Reverse of hideGUI. Outside the tutorial it restores all controls, reapplies the saved grid
    /// state, sets the run button to Run, closes the hint, clear and pause menus and redraws the
    /// hint button face. In the tutorial only the pause button, grid, cost, stars and level name
    /// return, plus the run button when Tutorial.runButtonAvailable is set.
    /// </summary>
    public void showGUI()
    {
        if (!Tutorial.isTutorialActive)
        {
            ShowChooseMaterialMenu();
            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            engineUserInteraction.blockCamera(false);
            levelName.gameObject.SetActive(true);
            pauseBS.gameObject.SetActive(true);
            undoBS.gameObject.SetActiveRecursively(true);
            modeBS.gameObject.SetActiveRecursively(true);

            gridBS.gameObject.SetActiveRecursively(true);
            gridBS.gameObject.transform.Find("GridOn").gameObject.SetActiveRecursively(true);
            gridBS.gameObject.transform.Find("GridOff").gameObject.SetActiveRecursively(false);


            // The saved state is applied after the lines above force the GridOn face, so the
            // state's own face wins.
            gridState = PlayerPrefsMD5.GetInt("gridState");

            if (gridState == (int)GridState.STATE_GRID_GONE)
            {
                myGridGO.SetActive(false);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .20f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_NORMAL)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .40f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_TOO_MUCH)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .60f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_TURNOFF_AVAILABLE)
            {
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(true);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(false);
                myGridGO.SetActive(true);
            }

            runTestBS.gameObject.SetActiveRecursively(true);
            runTestBS.gameObject.transform.Find("Run").gameObject.SetActiveRecursively(true);
            runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(false);
            clearAllBS.gameObject.SetActiveRecursively(true);

            if (!Tutorial.isTutorialActive)
            {
                hintBS.gameObject.SetActive(true);
            }
            else
            {
                hintBS.gameObject.SetActive(false);
            }


            helpButton.gameObject.SetActiveRecursively(true);
            costLabel.SetActiveRecursively(true);
            starBar.SetActive(true);


            hintMenu2.SetActiveRecursively(false);
            hintMenu.SetActiveRecursively(false);
            clearMenu.SetActiveRecursively(false);
            pauseMenu.SetActiveRecursively(false);

            levelName.gameObject.SetActiveRecursively(true);

            // Same face rule as in Start: ver1 with "HINT n/max" while a best part remains on a
            // level with no star.
            if (hintOnScene + 1 <= maxHintsAvailableForLevel && ProgressController.GetStarsNumberForLevel(ProgressController.currentlyPlayedLevel, GameModeHelper.currentMode) < ProgressController.ONE_STAR)
            {
                hintBS.transform.Find("ver1").gameObject.SetActive(true);

                hintBS.transform.Find("ver1").Find("label").gameObject.GetComponent<exSpriteFont>().text = "HINT " + (hintOnScene + 1) + "/" + maxHintsAvailableForLevel;

                hintBS.transform.Find("ver2").gameObject.SetActive(false);
            }
            else
            {
                hintBS.transform.Find("ver1").gameObject.SetActive(false);

                hintBS.transform.Find("ver2").gameObject.SetActive(true);
                hintBS.transform.Find("ver2").GetChild(1).gameObject.SetActive(true);//for number
            }
        }
        else
        {

            EngineUserInteraction.isBuildingAndDestroyingAllowed = true;
            engineUserInteraction.blockCamera(false);

            pauseBS.gameObject.SetActive(true);
            gridState = PlayerPrefsMD5.GetInt("gridState");

            if (gridState == (int)GridState.STATE_GRID_GONE)
            {
                myGridGO.SetActive(false);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_VERY_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = 0.0f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_LIGHT)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .20f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_NORMAL)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .40f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_VISIBLE_TOO_MUCH)
            {
                myGridGO.SetActive(true);
                Color col1 = myGridGO.GetComponent<Renderer>().materials[0].color;
                col1.a = .60f;
                myGridGO.GetComponent<Renderer>().materials[0].color = col1;
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(false);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(true);
            }
            else if (gridState == (int)GridState.STATE_GRID_TURNOFF_AVAILABLE)
            {
                gridBS.gameObject.transform.Find("GridOn").gameObject.SetActive(true);
                gridBS.gameObject.transform.Find("GridOff").gameObject.SetActive(false);
                myGridGO.SetActive(false);
            }

            if (Tutorial.runButtonAvailable)
            {
                runTestBS.gameObject.SetActiveRecursively(true);
                runTestBS.gameObject.transform.Find("Run").gameObject.SetActiveRecursively(true);
                runTestBS.gameObject.transform.Find("BackToEdit").gameObject.SetActiveRecursively(false);
            }
            costLabel.SetActiveRecursively(true);
            starBar.SetActiveRecursively(true);

            hintMenu.SetActiveRecursively(false);
            clearMenu.SetActiveRecursively(false);
            pauseMenu.SetActive(false);
    

            levelName.gameObject.SetActiveRecursively(true);
            pauseBS.gameObject.SetActiveRecursively(true);



        }
    }
    private void showMatButton(int button)
    {
        GameObject g1 = GameObject.Find("Mat" + button + "Button");
    }

    /// <summary>
    /// Shows the material menu and lights only the button for activeConstrainType. Buttons for
    /// materials the level lacks are not touched, so they keep the greyed Off face set in Start.
    /// Example: with steel active on a level without cables, mat2 is lit, mat1 is unlit and mat3 is
    /// left as it was.
    /// </summary>
    private void ShowChooseMaterialMenu()
    {

        materialMenu.SetActive(true);
        if (activeConstrainType == ConstraintType.Wood)
        {
            mat1BS.transform.Find("Off").gameObject.SetActive(false);
            mat1BS.transform.Find("On").gameObject.SetActive(true);

            if (LevelNameHelper.levels[Application.loadedLevelName].steelAvailable)
            {
                mat2BS.transform.Find("Off").gameObject.SetActive(true);
                mat2BS.transform.Find("On").gameObject.SetActive(false);
            }

            if (LevelNameHelper.levels[Application.loadedLevelName].cablesAvailable)
            {
                mat3BS.transform.Find("Off").gameObject.SetActive(true);
                mat3BS.transform.Find("On").gameObject.SetActive(false);
            }
        }
        if (activeConstrainType == ConstraintType.Steel)
        {
            mat1BS.transform.Find("Off").gameObject.SetActive(true);
            mat1BS.transform.Find("On").gameObject.SetActive(false);

            if (LevelNameHelper.levels[Application.loadedLevelName].steelAvailable)
            {
                mat2BS.transform.Find("Off").gameObject.SetActive(false);
                mat2BS.transform.Find("On").gameObject.SetActive(true);
            }

            if (LevelNameHelper.levels[Application.loadedLevelName].cablesAvailable)
            {
                mat3BS.transform.Find("Off").gameObject.SetActive(true);
                mat3BS.transform.Find("On").gameObject.SetActive(false);
            }
        }
        if (activeConstrainType == ConstraintType.SteelCable)
        {
            mat1BS.transform.Find("Off").gameObject.SetActive(true);
            mat1BS.transform.Find("On").gameObject.SetActive(false);

            if (LevelNameHelper.levels[Application.loadedLevelName].steelAvailable)
            {
                mat2BS.transform.Find("Off").gameObject.SetActive(true);
                mat2BS.transform.Find("On").gameObject.SetActive(false);
            }

            if (LevelNameHelper.levels[Application.loadedLevelName].cablesAvailable)
            {
                mat3BS.transform.Find("Off").gameObject.SetActive(false);
                mat3BS.transform.Find("On").gameObject.SetActive(true);
            }
        }
    }

    private void HideChooseMaterialMenu()
    {
        materialMenu.SetActive(false);
    }

    /// <summary>
    /// Opens the solution popup with building locked and the camera blocked. lastHintScreen is set
    /// to "game" so a later hint cancel returns to play. Each child is enabled here, because
    /// activating the popup alone does not turn on children that were switched off one by one.
    /// </summary>
    public void ShowThreeStarsSolution()
    {
        EngineUserInteraction.isBuildingAndDestroyingAllowed = false;
        engineUserInteraction.blockCamera(true);
        lastHintScreen = "game";
        ThreeStarsSolution.SetActive(true);
        ThreeStarsSolutionYes.gameObject.SetActive(true);
        ThreeStarsSolutionYes.gameObject.transform.Find("SpriteObject").gameObject.SetActive(true);
        ThreeStarsSolutionCancel.gameObject.SetActive(true);
        ThreeStarsSolutionCancel.gameObject.transform.Find("SpriteObject").gameObject.SetActive(true);
        ThreeStarsSolution.transform.Find("Background").gameObject.SetActive(true);
        ThreeStarsSolution.transform.Find("MenuBackground").gameObject.SetActive(true);
    }
}
