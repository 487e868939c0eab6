/*
 * Lets an icon hide itself by deactivating its own object.
 */
using UnityEngine;

public class IconsInMenu : MonoBehaviour
{
	public void hide()
	{
		gameObject.SetActive(false);
	}
}
