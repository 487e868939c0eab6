/*
 * Options screen, shown and hidden by activating its own object.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	public ButtonScript backButton;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}
}
