/*
 * Loads a level by passing its name straight to Application.LoadLevel.
 */
using UnityEngine;

public static class Loading
{
	public static void LoadLevel(string name)
	{
		Application.LoadLevel(name);
	}
}
