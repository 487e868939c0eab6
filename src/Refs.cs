/*
 * Each property searches the scene on every read and caches nothing; with no such object it gives
 * null.
 */
using UnityEngine;

public static class Refs
{
	public static GameplayGUI GameplayGUI
	{
		get { return Object.FindObjectOfType<GameplayGUI>(); }
	}

	public static UnderConstructionSpritesManager UnderConstructionSpritesManager
	{
		get { return Object.FindObjectOfType<UnderConstructionSpritesManager>(); }
	}
}
