/*
 * On Start, wires each child button world1, world2 and so on to raise worldChoosen with the
 * matching WorldName.
 */
using System;
using UnityEngine;

public class ChooseWorldMenu : MonoBehaviour
{
	public event Action<WorldName> worldChoosen;

	void Start()
	{
		foreach (WorldName world in Enum.GetValues(typeof(WorldName)))
		{
			WorldName chosen = world;
			transform.Find("world" + ((int)world + 1)).GetComponent<ButtonScript>().TouchUpInside += go => worldChoosen(chosen);
		}
	}
}
