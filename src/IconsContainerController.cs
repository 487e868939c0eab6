using UnityEngine;

// Shows or hides the cross-promotion icons, its children, after a delay.
public class IconsContainerController : MonoBehaviour
{
	public void ShowIcons(float delay)
	{
		Invoke("ShowNow", delay);
	}

	public void HideIcons(float delay = 0)
	{
		Invoke("HideNow", delay);
	}

	void ShowNow()
	{
		SetIcons(true);
	}

	void HideNow()
	{
		SetIcons(false);
	}

	void SetIcons(bool visible)
	{
		for (int i = 0; i < transform.childCount; i++)
			transform.GetChild(i).gameObject.SetActive(visible);
	}
}
