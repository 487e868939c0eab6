/*
 * Keeps the built structure as two lists, points and the girders joining them, each with its own
 * scene object made from the Globals prefabs. The physics engine moves the points and writes
 * strain into the girders, then UpdateViews puts every object back on its point or girder. Save
 * turns the girders into text, and Load rebuilds them from it, joining ends to points already
 * there through PointAt. Removing a girder also drops any free point it leaves without a girder,
 * and anchors are never removed.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

// The points and girders the player builds, each with its object in the scene.
public class Bridge
{
	public class Point
	{
		public Vector3 position;
		public Vector3 previous;
		public bool isAnchor;
		public GameObject view;
	}

	public class Girder
	{
		public Point a;
		public Point b;
		public ConstraintType type;
		public float length;
		public float strain;
		public GameObject view;
	}

	// By ConstraintType: wood, steel, cable.
	public static float[] prices = { 1f, 2f, 0.5f };
	public static float[] maxLengths = { 100f, 140f, 200f };
	public static float[] strainLimits = { 0.0014f, 0.0025f, 0.004f };

	/// <summary>
	/// One half-transparent white material, shared by every girder of a ghost bridge.
	/// </summary>
	static Material ghostMaterial = new Material { color = new Color(1, 1, 1, 0.5f) };

	public List<Point> points = new List<Point>();
	public List<Girder> girders = new List<Girder>();
	public int maxTotalCost;
	public bool isStressEnabled;
	public bool isGhost;

	public int cost
	{
		// Uses each girder's rest length rather than its current length: a wood girder 100 long
		// plus a cable 50 long costs 100 × 1 + 50 × 0.5 = 125.
		get { return (int)Math.Round(girders.Sum(g => g.length * prices[(int)g.type])); }
	}

	public Point AddPoint(Vector3 position, bool isAnchor = false)
	{
		// previous equals position, so the point starts with no Verlet velocity.
		Point point = new Point { position = position, previous = position, isAnchor = isAnchor };
		point.view = NewView(isAnchor ? Globals.basePoint : Globals.particlePoint);
		point.view.transform.position = position;
		points.Add(point);
		return point;
	}

	public Girder AddGirder(Point a, Point b, ConstraintType type)
	{
		GameObject prefab = type == ConstraintType.Wood ? Globals.constraint : type == ConstraintType.Steel ? Globals.constraintWithTwoGirders : Globals.constraintWithEggTimerShape;
		// The rest length is fixed here, from the ends' positions when the girder is made; strain
		// is later measured against it.
		Girder girder = new Girder { a = a, b = b, type = type, length = Vector3.Distance(a.position, b.position), view = NewView(prefab) };
		girders.Add(girder);
		UpdateViews();
		return girder;
	}

	GameObject NewView(GameObject prefab)
	{
		GameObject view = (GameObject)UnityEngine.Object.Instantiate(prefab);
		// A ghost bridge's objects get "Ghost" in front of their names.
		if (isGhost)
			view.name = "Ghost" + view.name;
		return view;
	}

	// Removes the girder, and its points when no other girder holds them.
	public void RemoveGirder(Girder girder)
	{
		girders.Remove(girder);
		UnityEngine.Object.Destroy(girder.view);
		foreach (Point point in new[] { girder.a, girder.b })
		{
			// Anchors always stay. The Contains check skips a point already removed, as when both
			// ends are the same point.
			if (!point.isAnchor && points.Contains(point) && !girders.Any(g => g.a == point || g.b == point))
			{
				points.Remove(point);
				UnityEngine.Object.Destroy(point.view);
			}
		}
	}

	public void Undo()
	{
		// Removes the girder added last; Load adds girders in saved order, so after a reload Undo
		// removes the last saved one.
		if (girders.Count > 0)
			RemoveGirder(girders[girders.Count - 1]);
	}

	public void Clear()
	{
		while (girders.Count > 0)
			Undo();
	}

	public Point PointNear(Vector3 at, float radius)
	{
		// Returns the nearest point within the radius, the earliest in the list on a tie, or null
		// when none is that close.
		return points.Where(p => Vector3.Distance(p.position, at) <= radius).OrderBy(p => Vector3.Distance(p.position, at)).FirstOrDefault();
	}

	public Girder GirderNear(Vector3 at, float radius)
	{
		return girders.Where(g => DistanceToGirder(g, at) <= radius).OrderBy(g => DistanceToGirder(g, at)).FirstOrDefault();
	}

	static float DistanceToGirder(Girder girder, Vector3 at)
	{
		Vector3 along = girder.b.position - girder.a.position;
		Vector3 from = at - girder.a.position;
		// Projects onto the girder in x and y and clamps to 0..1, so beyond either end the
		// distance is measured to that end.
		float t = Math.Clamp((from.x * along.x + from.y * along.y) / (along.x * along.x + along.y * along.y), 0, 1);
		return Vector3.Distance(at, girder.a.position + along * t);
	}

	// "x1,y1,x2,y2,type;..." with the points rounded.
	public string Save()
	{
		// A wood girder from (0,0) to (100,0) saves as "0,0,100,0,0". Positions are rounded, so a
		// reload can move a point by up to half a unit.
		return string.Join(";", girders.Select(g => string.Join(",", new[] { g.a.position.x, g.a.position.y, g.b.position.x, g.b.position.y, (float)g.type }.Select(v => Math.Round(v).ToString(CultureInfo.InvariantCulture)))));
	}

	// Adds the girders saved in that form; their ends join the points already there.
	public void Load(string saved)
	{
		foreach (string entry in saved.Split(';', StringSplitOptions.RemoveEmptyEntries))
		{
			float[] v = entry.Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
			AddGirder(PointAt(new Vector3(v[0], v[1])), PointAt(new Vector3(v[2], v[3])), (ConstraintType)(int)v[4]);
		}
	}

	Point PointAt(Vector3 at)
	{
		// A radius of 0.5 lets ends that were rounded to the same spot join one point, and lets
		// them join the anchors.
		return PointNear(at, 0.5f) ?? AddPoint(at);
	}

	public void SaveToPlayerPrefsMD5(string key)
	{
		PlayerPrefsMD5.SetString(key, Save());
	}

	public void LoadFromPlayerPrefsMD5(string key)
	{
		Load(PlayerPrefsMD5.GetString(key));
	}

	// Puts each object on its point or girder; girders take the stress colour when it is on, else the plain one.
	public void UpdateViews()
	{
		foreach (Point point in points)
			point.view.transform.position = point.position;
		foreach (Girder girder in girders)
		{
			girder.view.transform.position = (girder.a.position + girder.b.position) * 0.5f;
			// The object is stretched along x to the girder's current length and centred between
			// its ends.
			girder.view.transform.localScale = new Vector3(Vector3.Distance(girder.a.position, girder.b.position), 1, 1);
			girder.view.GetComponent<Renderer>().material = isGhost ? ghostMaterial : StressMaterial(girder);
		}
	}

	Material StressMaterial(Girder girder)
	{
		if (!isStressEnabled)
			return Globals.constraintMaterials[128];
		// The slot grows with strain relative to the material's limit: wood at strain 0.0007 gives
		// 0.0007 / 0.0014 × 128 = 64. At or beyond the limit the slot is held at 127. Slot 128 is
		// the plain material used when stress is off.
		int slot = Math.Clamp((int)(Math.Abs(girder.strain) / strainLimits[(int)girder.type] * 128), 0, 127);
		return girder.type == ConstraintType.SteelCable ? Globals.ropeConstraintMaterials[slot] : Globals.constraintMaterials[slot];
	}
}
