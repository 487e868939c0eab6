/*
 * Turns the engine's mouse-down and click-release messages on this object into events that carry
 * the object.
 */
using System;
using UnityEngine;

public class ButtonScript : MonoBehaviour
{
	public event Action<GameObject> TouchDown;
	public event Action<GameObject> TouchUpInside;

	void OnMouseDown()
	{
		if (TouchDown != null)
			TouchDown(gameObject);
	}

	void OnMouseUpAsButton()
	{
		if (TouchUpInside != null)
			TouchUpInside(gameObject);
	}
}
