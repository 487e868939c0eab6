using UnityEngine;

// The level buttons, "Level1" to "Level24", lie in pages of six under the slide's levelsParentGO.
public class LevelSelectMenu : MonoBehaviour
{
	public ChooseWorldMenu worldMenu;
	public ChooseModeMenu modeMenu;
	public ButtonScript backButton;
	GameObject levels;
	MenuSlide slide;

	// Back from a level, the slide starts on the played level's page.
	void Awake()
	{
		slide = GetComponentInChildren<MenuSlide>();
		levels = slide.levelsParentGO;
		if (EndGameGUI.quitToLevels)
			PlaceOnPage(EndGameGUI.playedLevel / 6);
	}

	void Start()
	{
		worldMenu.worldChoosen += ShowWorld;
		modeMenu.modeChoosen += mode => ShowLevels();
		for (int level = 1; level <= LevelNameHelper.levelBinding.Length; level++)
		{
			int chosen = level;
			LevelButton(level).TouchUpInside += go => StartLevel(chosen);
		}
		ShowLevels();
	}

	ButtonScript LevelButton(int level)
	{
		return levels.transform.Find("Level" + level).GetComponent<ButtonScript>();
	}

	// The slide scrolls to the world's page from the page beside it, so its arrows and return position follow.
	void ShowWorld(WorldName world)
	{
		int page = (int)world;
		slide.leftArrowBS.gameObject.SetActiveRecursively(true);
		slide.rightArrowBS.gameObject.SetActiveRecursively(true);
		PlaceOnPage(page == 0 ? 1 : page - 1);
		slide.SendMessage(page == 0 ? "ScrollRight" : "ScrollLeft");
	}

	void PlaceOnPage(int page)
	{
		Vector3 at = levels.transform.localPosition;
		levels.transform.localPosition = new Vector3(-240 - 900 * page, at.y, at.z);
	}

	// Each button shows its level and stars, or that it is locked in the current mode.
	void ShowLevels()
	{
		for (int level = 1; level <= LevelNameHelper.levelBinding.Length; level++)
		{
			GameMode mode = GameModeHelper.currentMode;
			LevelButton(level).GetComponentInChildren<exSpriteFont>().text = ProgressController.IsLevelAvailable(level, mode)
				? level + new string('*', ProgressController.GetStarsNumberForLevel(level, mode))
				: "LOCKED";
		}
	}

	void StartLevel(int level)
	{
		if (!ProgressController.IsLevelAvailable(level, GameModeHelper.currentMode))
			return;
		ProgressController.currentlyPlayedLevel = level;
		Loading.LoadLevel(LevelNameHelper.levelBinding[level - 1]);
	}
}
