using UnityEngine;

// The level buttons, "Level1" to "Level24", lie in pages of six under the slide's levelsParentGO.
public class LevelSelectMenu : MonoBehaviour
{
	public ChooseWorldMenu worldMenu;
	public ChooseModeMenu modeMenu;
	public ButtonScript backButton;
	GameObject levels;

	void Start()
	{
		levels = GetComponentInChildren<MenuSlide>().levelsParentGO;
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

	void ShowWorld(WorldName world)
	{
		Vector3 at = levels.transform.localPosition;
		iTween.MoveTo(levels, iTween.Hash("position", new Vector3(-240 - 900 * (int)world, at.y, at.z), "islocal", true));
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
