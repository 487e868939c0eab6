// The scenes and prefabs, built with the objects that the scripts look up. Art is left out: each object is a
// placeholder with a Renderer and a Collider.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
	/// <summary>
	/// The menu has its own builder, while every name in LevelNameHelper.levelBinding shares Level,
	/// so all levels get the same objects.
	/// </summary>
	public static void Register()
	{
		Player.RegisterScene("menu", Menu);
		foreach (string level in LevelNameHelper.levelBinding)
			Player.RegisterScene(level, Level);
		Player.RegisterResource("EndScreen", Player.Prefab("EndScreen", EndScreen));
		Player.RegisterResource("HelpTexts", Player.Prefab("HelpTexts", HelpTexts));
		Player.RegisterResource("Music", Player.Prefab("Music", () => Child(null, "Music")));
		Player.RegisterResource("Materials/ropeColorMaterial", new Material { name = "ropeColorMaterial" });
	}

	// An object at the path under the parent (the parts made as needed): labels get a sprite font and sprites a sprite.
	static GameObject Child(GameObject parent, string path, float x = 0, float y = 0)
	{
		GameObject go = parent;
		// Each part is looked up under the object reached so far and made only if missing. So
		// "materialMenu/mat1BS" and "materialMenu/mat2BS" share one materialMenu. With a null
		// parent, the first part is always made new as a root.
		foreach (string name in path.Split('/'))
		{
			Transform found = go == null ? null : go.transform.Find(name);
			if (found != null)
			{
				go = found.gameObject;
				continue;
			}
			GameObject made = new GameObject(name);
			made.AddComponent<Renderer>();
			made.AddComponent<Collider>();
			// Any name starting with "label" in any case, such as "Label" or "label2", gets a
			// sprite font. Only the exact names "Sprite" and "Off" get a sprite.
			if (name.StartsWith("label", StringComparison.OrdinalIgnoreCase))
				made.AddComponent<exSpriteFont>();
			if (name == "Sprite" || name == "Off")
				made.AddComponent<exSprite>();
			if (go != null)
				made.transform.parent = go.transform;
			go = made;
		}
		// Only the last object of the path is placed, relative to its parent; the others keep
		// their positions.
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	static T Add<T>(GameObject parent, string path, params string[] parts) where T : Component, new()
	{
		// The component goes on the object at the path, while the parts become its children:
		// Add(p, "hintBS", "ver1/label") puts it on hintBS with ver1/label beneath.
		GameObject go = Child(parent, path);
		foreach (string part in parts)
			Child(go, part);
		return go.AddComponent<T>();
	}

	static ButtonScript Button(GameObject parent, string path, params string[] parts)
	{
		return Add<ButtonScript>(parent, path, parts);
	}

	static GameObject Hidden(GameObject parent, string path)
	{
		GameObject go = Child(parent, path);
		// Deactivating the parent also hides every child made under it later.
		go.SetActive(false);
		return go;
	}

	static void Text(GameObject go, string text)
	{
		// Used for objects whose names don't start with "label", which Child leaves without a
		// font.
		go.AddComponent<exSpriteFont>().text = text;
	}

	// Each public object field the script leaves unset gets a child named after the field, with that component.
	static void Fill(MonoBehaviour script)
	{
		// Only public instance fields still null and typed GameObject or a Component qualify. So
		// Fill runs after the explicit assignments and fills only what they left, under the
		// script's own object.
		Menu(script, script.gameObject, script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)
			.Where(f => f.GetValue(script) == null && (f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType)))
			.Select(f => f.Name).ToArray());
	}

	static object Component(GameObject go, Type type)
	{
		// GetComponent and AddComponent are generic, so the run-time type is closed in by
		// reflection. An existing component is used first; otherwise one is added.
		return Call(go, "GetComponent", type) ?? Call(go, "AddComponent", type);
	}

	static object Call(GameObject go, string method, Type type)
	{
		return typeof(GameObject).GetMethod(method).MakeGenericMethod(type).Invoke(go, null);
	}

	static void Menu()
	{
		Camera camera = Add<Camera>(null, "Main Camera");
		Child(null, "OnScreenPosition");
		// Off-screen means y -1000, where levelSelect and the end screen's store also wait.
		Child(null, "OffScreenPosition", 0, -1000);

		GameObject mainGO = Child(null, "MainMenu");
		MainMenu main = mainGO.AddComponent<MainMenu>();
		main.slideOnStart = true;
		// WorldMenu holds the world buttons below, which ChooseWorldMenu finds by the names world1
		// to world4; they sit 200 apart at y -100.
		Add<ChooseWorldMenu>(mainGO, "WorldMenu");
		main.world1 = At(Button(mainGO, "WorldMenu/world1", "label"), -300, -100);
		main.world2 = At(Button(mainGO, "WorldMenu/world2", "label"), -100, -100);
		main.world3 = At(Button(mainGO, "WorldMenu/world3", "label"), 100, -100);
		main.world4 = At(Button(mainGO, "WorldMenu/world4", "label"), 300, -100);
		main.coinMenu = At(CoinsBar(mainGO), 400, 330);
		main.moreGamesButton = At(Button(mainGO, "moreGamesButton"), -400, -300);
		main.otherGames = Child(mainGO, "otherGames", 0, 330);
		main.storeButton = At(Button(mainGO, "storeButton"), 400, -300);
		main.optionsButton = At(Button(mainGO, "optionsButton"), 300, 330);
		main.rateButton_v1 = At(Button(mainGO, "rateButton_v1", "ver1/label2"), -200, -300);
		// Both rate buttons share one place; only rateButton_v1 gets a ver1/label2 child.
		main.rateButton_v2 = At(Button(mainGO, "rateButton_v2"), -200, -300);
		Icons(mainGO, "icons");

		GameObject managerGO = Child(null, "MenuManager");
		MenuManager manager = managerGO.AddComponent<MenuManager>();
		main.menuManager = manager;
		manager.mainMenu = main;
		manager.modeMenuScreen = Add<ChooseModeMenu>(managerGO, "modeMenu");
		// Fill runs while modeMenu is still active and before its backButton is copied, so a back
		// button it makes is the one the manager gets.
		Fill(manager.modeMenuScreen);
		manager.modeMenuScreen.gameObject.SetActive(false);
		manager.backButton = manager.modeMenuScreen.backButton;

		GameObject levelSelectGO = Child(managerGO, "levelSelect", 0, -1000);
		manager.levelSelectMenu = levelSelectGO.AddComponent<LevelSelectMenu>();
		manager.levelSelectMenu.backButton = Button(levelSelectGO, "backButton");
		MenuSlide slide = Add<MenuSlide>(levelSelectGO, "slide");
		slide.levelsParentGO = Child(slide.gameObject, "levels", -240, 0);
		// Six levels per page, in three columns 200 apart and two rows. Pages are 900 apart. Level
		// 1 gets x 40, which is -200 once the levels parent's -240 is added. Level 4 sits below it
		// at y -100. Level 8 starts the next page at x 1140.
		for (int level = 1; level <= LevelNameHelper.levelBinding.Length; level++)
		{
			int page = (level - 1) / 6, place = (level - 1) % 6;
			At(Button(slide.levelsParentGO, "Level" + level, "label"), 900 * page + 240 + 200 * (place % 3 - 1), place < 3 ? 100 : -100);
		}
		At(slide.rightArrowBS = Button(slide.gameObject, "rightArrow"), 450, 0);
		At(slide.leftArrowBS = Button(slide.gameObject, "leftArrow"), -450, 0);
		slide.ssCamera = camera;
		Icons(levelSelectGO, "icons");

		// The store and options screens are each shared by the main menu and the manager, and both
		// start hidden.
		main.storeMenu = manager.storeMenu = Store(managerGO, "storeMenu");
		manager.storeMenu.gameObject.SetActive(false);
		main.optionsMenu = manager.optionsMenu = Add<OptionsMenu>(managerGO, "optionsMenu");
		Fill(manager.optionsMenu);
		manager.optionsMenu.gameObject.SetActive(false);
		manager.blockColider = Child(managerGO, "blockColider");

		Add<MenuAdvertisement>(null, "MenuAdvertisement");
	}

	static CoinsBarMenu CoinsBar(GameObject parent)
	{
		CoinsBarMenu bar = Add<CoinsBarMenu>(parent, "coinMenu");
		// Fill gives the bar its label field, a child named "label" that Child gives a sprite
		// font, which CoinsBarMenu writes the count into.
		Fill(bar);
		return bar;
	}

	static GameObject At(Component component, float x, float y)
	{
		// Returns the object rather than the component, for fields typed GameObject.
		component.transform.localPosition = new Vector3(x, y);
		return component.gameObject;
	}

	// The icons start hidden; ShowIcons reveals them.
	static IconsContainerController Icons(GameObject parent, string path)
	{
		GameObject go = Child(parent, path);
		Hidden(go, "icon1");
		Hidden(go, "icon2");
		return go.AddComponent<IconsContainerController>();
	}

	static StoreMenu Store(GameObject parent, string path)
	{
		StoreMenu store = Add<StoreMenu>(parent, path, "INAPP_25Coins", "INAPP_EasyMode", "INAPP_HardMode", "INAPP_UnlockAllLevels", "INAPP_DeluxePack");
		// Each product child is named after a purchase id that CoinsManager.ApplyPurchase checks.
		// The back button is made after this loop, so it gets only the one ButtonScript from
		// Button.
		foreach (Transform product in Enumerable.Range(0, store.transform.childCount).Select(store.transform.GetChild))
			product.gameObject.AddComponent<ButtonScript>();
		store.backButton = Button(store.gameObject, "backButton");
		return store;
	}

	static GameObject Prefab(string name)
	{
		// A bare root object of that name serves as the prefab.
		return Player.Prefab(name, () => Child(null, name));
	}

	static void Level()
	{
		GameObject cameraGO = Child(null, "Main Camera");
		cameraGO.AddComponent<Camera>();
		// EngineUserInteraction sits on the camera object and is handed to the GUI at the end.
		EngineUserInteraction interaction = cameraGO.AddComponent<EngineUserInteraction>();

		GameObject globalsGO = Child(null, "Globals");
		Globals globals = globalsGO.AddComponent<Globals>();
		globals.engineLocal = globalsGO.AddComponent<PhysicsEngine>();
		globals.particlePointLocal = Prefab("ParticlePoint");
		globals.constraintLocal = Prefab("WoodGirder");
		globals.constraintWithTwoGirdersLocal = Prefab("SteelGirder");
		globals.constraintWithEggTimerShapeLocal = Prefab("Cable");
		globals.basePointLocal = Prefab("BasePoint");
		globals.colorMaterial = new Material { name = "colorMaterial" };
		// Here that gives PhysicsEngine's null vehicle field a child named vehicle; bridge is not
		// a component and is left alone.
		Fill(globals.engineLocal);

		ProgressController progress = Add<ProgressController>(null, "Finish");
		At(progress, 550, 0);
		// The fail line lies 300 below the road; FailColliderScript ends the run when the vehicle
		// falls past it.
		At(Add<FailColliderScript>(null, "FailCollider"), 0, -300);
		Add<UnderConstructionSpritesManager>(null, "UnderConstruction");
		progress.gameplayGUI = GUI(interaction);
	}

	static GameplayGUI GUI(EngineUserInteraction interaction)
	{
		GameObject guiGO = Child(null, "GUI");
		GameplayGUI gui = guiGO.AddComponent<GameplayGUI>();
		gui.engineUserInteraction = interaction;

		At(gui.hintBS = Button(guiGO, "hintBS", "ver1/label", "ver2/icon", "ver2/number"), 0, 330);
		gui.hintHelper = gui.hintBS.gameObject.AddComponent<HintHelper>();
		gui.modeBS = Button(guiGO, "modeBS", "BuildMode", "DestroMode");
		gui.gridBS = Button(guiGO, "gridBS", "GridOn", "GridOff");
		gui.runTestBS = Button(guiGO, "runTestBS", "Run", "BackToEdit");
		gui.stressBS = Button(guiGO, "stressBS", "StressOn", "StressOff");
		gui.costLabel = Child(guiGO, "costLabel", 0, 280);
		Text(gui.costLabel, "");
		// Each material button has an On child and an Off child holding a Sprite. All three share
		// one materialMenu, taken back afterwards as mat1BS's parent.
		gui.mat1BS = Button(guiGO, "materialMenu/mat1BS", "On", "Off/Sprite");
		gui.mat2BS = Button(guiGO, "materialMenu/mat2BS", "On", "Off/Sprite");
		gui.mat3BS = Button(guiGO, "materialMenu/mat3BS", "On", "Off/Sprite");
		gui.materialMenu = gui.mat1BS.transform.parent.gameObject;

		gui.pauseMenu = Child(guiGO, "pauseMenu");
		gui.hintBestTypePause = Button(gui.pauseMenu, "best hint", "ver1/Sprite", "ver1/label", "ver2/Sprite");
		gui.rateButton_v2 = Button(gui.pauseMenu, "rateButton_v2", "Label");
		gui.iconsContainerControllerLeft = Icons(gui.pauseMenu, "leftIcons/iconsContainerControllerLeft");
		gui.iconsContainerControllerRight = Icons(gui.pauseMenu, "rightIcons/iconsContainerControllerRight");
		// Names without a matching field still get a plain child.
		Menu(gui, gui.pauseMenu, "resumeBS", "backToMenuBS", "backToLevels", "restartLevel", "hintInfoPauseBS", "rateButton_v1", "moreGamesRight");

		// Child returns the last object of the path, so its parent is hintMenu itself.
		gui.hintMenu = Child(guiGO, "hintMenu/Icon_v1").transform.parent.gameObject;
		Menu(gui, gui.hintMenu, "Icon_v2", "hintAll", "hintUse", "hintGet25", "hintFree", "oldHint", "hintCancel", "hintCoins");
		gui.hintMenu2 = Hidden(guiGO, "hintMenu2");
		Menu(gui, gui.hintMenu2, "Icon_v1", "Icon_v2", "hintAll2", "hintUse2", "hintGet252", "hintFree2", "hintCancel2", "hintCoins2");
		// Both hint type fields point at one object.
		gui.hintTypeMenu = gui.hintType2Menu = Child(guiGO, "hintTypeMenu");
		Menu(gui, gui.hintTypeMenu, "hintBuildBS", "hintGhostBS", "hintBestType", "hintOptimalType", "hintInfoBS", "hintInfo2BS", "hintTypeCancel");
		gui.hintInfoMenu = Child(guiGO, "hintInfoMenu");
		Menu(gui, gui.hintInfoMenu, "hintInfoCancelBS", "infoText");
		// Each popup is assigned inside the call, so its children are made under it; those made
		// with Hidden start inactive.
		Menu(gui, gui.hintErrorBox = Hidden(guiGO, "hintErrorBox"), "hintErrorCancel", "hintErrorHint");
		Menu(gui, gui.videoErrorPopup = Hidden(guiGO, "videoErrorPopup"), "videoErrorCancel");
		Menu(gui, gui.noCoinsPopup = Hidden(guiGO, "noCoinsPopup"), "Buy25", "noCoinsPopupCancel");
		Menu(gui, gui.clearMenu = Child(guiGO, "clearMenu"), "clearYes", "clearCancel");
		Menu(gui, gui.qualitySetPopup = Hidden(guiGO, "qualitySetPopup"), "qualityCancelButton");
		Menu(gui, gui.newMaterialPopup = Hidden(guiGO, "newMaterialPopup"), "newMaterialOK");
		Menu(gui, gui.newWorldPopup = Child(guiGO, "newWorldPopup"), "newWorldOK");

		gui.matNovAv = Hidden(guiGO, "matNovAv");
		gui.matNovAvCancel = Button(gui.matNovAv, "cancel", "SpriteObject");
		foreach (string part in new[] { "Background", "MenuBackground", "label", "Mat2/Off/Sprite", "Mat3/Off/Sprite" })
			Child(gui.matNovAv, part);
		gui.ThreeStarsSolution = Child(guiGO, "ThreeStarsSolution");
		gui.ThreeStarsSolutionYes = Button(gui.ThreeStarsSolution, "ThreeStarsSolutionYes", "SpriteObject");
		gui.ThreeStarsSolutionCancel = Button(gui.ThreeStarsSolution, "ThreeStarsSolutionCancel", "SpriteObject");
		Child(gui.ThreeStarsSolution, "Background");
		Child(gui.ThreeStarsSolution, "MenuBackground");

		// Fill comes last, so only fields still unset get objects; levelName is placed only after
		// it.
		Fill(gui);
		At(gui.levelName, 0, 360);
		return gui;
	}

	// Gives the script's fields of those names children of the menu, each with the field's component.
	static void Menu(MonoBehaviour script, GameObject menu, params string[] fields)
	{
		foreach (string name in fields)
		{
			// GetField finds only public fields with exactly this name. A GameObject field gets
			// the child; any other field gets that child's component of the field's type.
			FieldInfo field = script.GetType().GetField(name);
			if (field == null)
				Child(menu, name);
			else if (field.FieldType == typeof(GameObject))
				field.SetValue(script, Child(menu, name));
			else
				field.SetValue(script, Component(Child(menu, name), field.FieldType));
		}
	}

	static GameObject EndScreen()
	{
		GameObject endGO = Child(null, "EndScreen");
		EndGameGUI end = endGO.AddComponent<EndGameGUI>();
		end.parent = Child(endGO, "parent");
		// hintBS and hintButton are the same button.
		end.hintBS = end.hintButton = Button(end.parent, "HintButton", "ver1/label", "ver2");
		end.hintBS.gameObject.AddComponent<PulseMe>();
		end.rateThisAppButton = Button(end.parent, "rateThisAppButton", "ver1", "ver2/label");
		end.coinMenu = At(CoinsBar(end.parent), 400, 330);
		Child(end.parent, "MoreFreeGames");
		Menu(end, end.parent, "nextLevesBS", "restartLevelBS", "mainMenuBS", "upgradeBS", "levelSelectBS", "shareButton",
			"bstar1", "bstar2", "bstar3", "sstar1", "sstar2", "sstar3", "failLabel", "succesLabel", "scoreGO", "scoreLabelGO", "otherGames", "otherGames2");
		// scoreGO was set by Menu just above; its name lacks the label prefix, so Text gives it
		// its font.
		Text(end.scoreGO, "");
		StoreMenu store = Store(endGO, "StoreMenu");
		end.storeMenu = At(store, 0, -1000);
		// The store's back button doubles as backStoreBS.
		end.backStoreBS = store.backButton;
		Menu(end, end.easyModePopup = Child(endGO, "easyModePopup"), "easyModeBuy", "easyModeCancel");
		Menu(end, end.hardModePopup = Child(endGO, "hardModePopup"), "hardModeBuy", "hardModeCancel");
		end.unlockMenu = Hidden(endGO, "unlockMenu");
		Menu(end, end.unlockMenu, "UnlockAllLevels", "UnlockAll", "UnlockForVideo", "UnlockCancel", "backButtonBG");
		end.noCoinsLabel = Hidden(end.unlockMenu, "noCoinsLabel");
		end.ok = Button(end.unlockMenu, "ok", "label");
		// ok needs its ButtonScript, so it is made by Button and deactivated afterwards instead of
		// through Hidden.
		end.ok.gameObject.SetActive(false);
		end.iconsContainerControllerUp = Icons(endGO, "upIcons/iconsContainerControllerUp");
		end.iconsContainerControllerLeft = Icons(endGO, "leftIcons/iconsContainerControllerLeft");
		end.iconsContainerControllerRight = Icons(endGO, "rightIcons/iconsContainerControllerRight");
		Fill(end);
		return endGO;
	}

	static GameObject HelpTexts()
	{
		GameObject textsGO = Child(null, "HelpTexts");
		textsGO.AddComponent<HelpTexts>();
		// Each pair holds a child name and the text its font shows.
		string[][] texts =
		{
			new[] { "clearAllBS", "CLEAR ALL" }, new[] { "hintBS", "HINT" }, new[] { "gridBS", "GRID" },
			new[] { "mainMenuBS", "PAUSE" }, new[] { "budgetBS", "BUDGET" }, new[] { "testBS", "RUN TEST" },
			new[] { "undoBS", "UNDO" }, new[] { "modeBS", "BUILD / DESTROY" }, new[] { "materialBS", "MATERIAL" }
		};
		foreach (string[] text in texts)
			Text(Child(textsGO, text[0]), text[1]);
		return textsGO;
	}
}
