/*
 * Start reads the loaded level's budget, places the fixed anchors and reloads the bridge saved for
 * this level and mode. StartSimulation keeps the built bridge as text, and each Update then runs
 * one step. In that step the vehicle drives, free points move and fall, and its load presses the
 * girder under it. Girders are then relaxed 20 times, and overstrained ones break. StopSimulation
 * rebuilds the saved bridge, so sag and breaks never outlast a run. runNumber lets
 * FailColliderScript react once per run.
 */
using System;
using System.Linq;
using UnityEngine;

// Verlet physics of the bridge and the vehicle that tests it.
public class PhysicsEngine : MonoBehaviour
{
	/// <summary>
	/// Two anchors sit at road height, 400 apart, with the gap between x 0 and 400; two more sit
	/// 120 lower.
	/// </summary>
	static Vector3[] anchors = { new Vector3(0, 0), new Vector3(400, 0), new Vector3(0, -120), new Vector3(400, -120) };
	static Vector3 vehicleStart = new Vector3(-150, 0);
	/// <summary>
	/// Vehicle weight by GameMode: easy 0.5, normal 1, hard 1.5 times the load.
	/// </summary>
	static float[] vehicleWeights = { 0.5f, 1f, 1.5f };
	const float gravity = 100f;
	const float vehicleLoad = 3000f;
	const float vehicleSpeed = 100f;
	const float steepestRise = 1f; // the vehicle climbs no girder steeper than 45 degrees
	const float damping = 0.98f;
	const int iterations = 20;

	public Bridge bridge = new Bridge();
	public GameObject vehicle;
	public bool isRunning;
	public int runNumber;
	public Vector3 vehiclePosition = vehicleStart;
	string builtBridge;
	float fallSpeed;

	void Start()
	{
		bridge.maxTotalCost = LevelNameHelper.levels[Application.loadedLevelName].maxTotalCost;
		foreach (Vector3 anchor in anchors)
			bridge.AddPoint(anchor, true);
		// The key is the level name, then "Mode" and the mode number, e.g. ending "Mode1" in
		// NormalMode, so each mode keeps its own bridge.
		bridge.LoadFromPlayerPrefsMD5(Application.loadedLevelName + "Mode" + (int)GameModeHelper.currentMode);
	}

	void Update()
	{
		if (isRunning)
		{
			Step();
			bridge.UpdateViews();
		}
		vehicle.transform.position = vehiclePosition;
	}

	public void StartSimulation()
	{
		builtBridge = bridge.Save();
		runNumber++;
		isRunning = true;
		bridge.isStressEnabled = true;
		vehiclePosition = vehicleStart;
		fallSpeed = 0;
	}

	public void StopSimulation()
	{
		isRunning = false;
		bridge.isStressEnabled = false;
		// Clear removes every girder and the points only they held, leaving the anchors for Load
		// to join to.
		bridge.Clear();
		bridge.Load(builtBridge);
		vehiclePosition = vehicleStart;
	}

	void Step()
	{
		float dt = Time.deltaTime;
		// The vehicle moves first, so the girder it now stands on takes its weight in this step.
		Bridge.Girder support = Drive(dt);
		foreach (Bridge.Point point in bridge.points.Where(p => !p.isAnchor))
		{
			// Verlet: the last move, damped to 98%, carries on, with gravity added as a
			// displacement; at dt = 1/60, gravity adds about 0.028 downward.
			Vector3 velocity = (point.position - point.previous) * damping;
			point.previous = point.position;
			point.position = point.position + velocity + new Vector3(0, -gravity * dt * dt);
		}
		if (support != null)
		{
			// The load is split by how far along the girder the vehicle is: a quarter of the way
			// from a puts 75% on a and 25% on b.
			float t = Along(support, vehiclePosition.x);
			Vector3 press = new Vector3(0, -vehicleLoad * vehicleWeights[(int)GameModeHelper.currentMode] * dt * dt);
			Push(support.a, press * (1 - t));
			Push(support.b, press * t);
		}
		// Each pass pulls every girder toward its length; repeated passes let the joined girders
		// settle together.
		for (int i = 0; i < iterations; i++)
		{
			foreach (Bridge.Girder girder in bridge.girders)
				Relax(girder);
		}
		// ToList because RemoveGirder changes the list. A wood girder 100 long stretched to 100.2
		// has strain 0.002, over its 0.0014 limit, and breaks. A cable breaks only when stretched.
		foreach (Bridge.Girder girder in bridge.girders.ToList())
		{
			girder.strain = (Vector3.Distance(girder.a.position, girder.b.position) - girder.length) / girder.length;
			if (Math.Abs(girder.strain) > Bridge.strainLimits[(int)girder.type] && (girder.type != ConstraintType.SteelCable || girder.strain > 0))
				bridge.RemoveGirder(girder);
		}
	}

	static void Push(Bridge.Point point, Vector3 by)
	{
		if (!point.isAnchor)
			point.position = point.position + by;
	}

	// Pulls the girder's ends back to its length; a cable only pulls.
	static void Relax(Bridge.Girder girder)
	{
		Vector3 delta = girder.b.position - girder.a.position;
		float distance = delta.magnitude;
		if (distance == 0 || (girder.type == ConstraintType.SteelCable && distance <= girder.length))
			return;
		// Push leaves anchors in place, so a girder with an anchor end moves its free end by the
		// whole error; otherwise each end takes half.
		float share = girder.a.isAnchor || girder.b.isAnchor ? 1f : 0.5f;
		// When the girder is stretched, the correction points from a to b, drawing the ends
		// together; when squeezed, it pushes them apart.
		Vector3 correction = delta * ((distance - girder.length) / distance * share);
		Push(girder.a, correction);
		Push(girder.b, correction * -1);
	}

	// Moves the vehicle along the ground or the highest girder under it, or lets it fall; returns the girder it presses on.
	Bridge.Girder Drive(float dt)
	{
		Bridge.Girder support = null;
		float x = vehiclePosition.x + vehicleSpeed * dt;
		// Ground at height 0 exists only outside the gap from 0 to 400, and only while the vehicle
		// is no more than 5 below it; otherwise there is no floor.
		float height = (x <= anchors[0].x || x >= anchors[1].x) && vehiclePosition.y + 5 >= 0 ? 0 : float.MinValue;
		// Cables can't be driven on. Upright girders are left out, since Along would divide by
		// zero for them.
		foreach (Bridge.Girder girder in bridge.girders.Where(g => g.type != ConstraintType.SteelCable && Math.Min(g.a.position.x, g.b.position.x) <= x && Math.Max(g.a.position.x, g.b.position.x) >= x && g.a.position.x != g.b.position.x))
		{
			float y = girder.a.position.y + (girder.b.position.y - girder.a.position.y) * Along(girder, x);
			float rise = (girder.b.position.y - girder.a.position.y) / (girder.b.position.x - girder.a.position.x);
			// The highest surface no more than 5 above the vehicle wins, but only if it rises at
			// most 1 per unit of x from a to b.
			if (y <= vehiclePosition.y + 5 && y > height && rise <= steepestRise)
			{
				height = y;
				support = girder;
			}
		}
		// Within 5 of the surface, the vehicle stands on it and moves on. Otherwise it falls in
		// place with growing speed and stops at the surface, if there is one.
		if (vehiclePosition.y - height <= 5)
		{
			vehiclePosition = new Vector3(x, height);
			fallSpeed = 0;
			return support;
		}
		fallSpeed += gravity * dt;
		vehiclePosition = new Vector3(vehiclePosition.x, Math.Max(vehiclePosition.y - fallSpeed * dt, height));
		return null;
	}

	static float Along(Bridge.Girder girder, float x)
	{
		// The fraction of the way from a to b in x: 0 at a, 1 at b.
		return (x - girder.a.position.x) / (girder.b.position.x - girder.a.position.x);
	}
}
