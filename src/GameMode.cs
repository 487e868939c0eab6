/// <summary>
/// Play modes; the index picks PhysicsEngine's vehicle weight and save key.
/// </summary>
public enum GameMode
{
	EasyMode,
	NormalMode,
	HardMode
}
