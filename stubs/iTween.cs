// Stand-in for the iTween animation library: there are no frames to animate here, so each tween lands on its end value at once.
using System.Collections;
using UnityEngine;

public class iTween
{
	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Vector3 position, float time)
	{
		target.transform.position = position;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		if (args.ContainsKey("islocal") && (bool)args["islocal"])
			target.transform.localPosition = (Vector3)args["position"];
		else
			target.transform.position = (Vector3)args["position"];
	}

	public static void MoveBy(GameObject target, Vector3 amount, float time)
	{
		target.transform.position = target.transform.position + amount;
	}

	public static void ScaleTo(GameObject target, Vector3 scale, float time)
	{
		target.transform.localScale = scale;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		target.transform.localScale = (Vector3)args["scale"];
	}

	// Scaling from a value ends at the current scale.
	public static void ScaleFrom(GameObject target, Vector3 scale, float time)
	{
	}

	public static void FadeTo(GameObject target, float alpha, float time)
	{
		Renderer renderer = target.GetComponent<Renderer>();
		if (renderer != null)
			renderer.material.color = new Color(renderer.material.color.r, renderer.material.color.g, renderer.material.color.b, alpha);
	}

	public static void Stop(GameObject target)
	{
	}
}
