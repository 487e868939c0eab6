/// <summary>
/// The mode in play, read by the physics and by saved-bridge keys.
/// </summary>
public static class GameModeHelper
{
	public static GameMode currentMode = GameMode.NormalMode;
}
