// No scene holds a tutorial: GameplayGUI clears the flag when it finds no "Tutorial" object.
public static class Tutorial
{
	public static bool isTutorialActive;
	public static bool runButtonAvailable;
}
