/*
 * Each frame, unless blocked, reads the mouse in world coordinates. In build mode, a press near a
 * point starts a drag, and the preview cost follows the clamped end. The release then joins a
 * girder to a point near that end, or to a new point. In destroy mode, a press removes the nearest
 * girder instead. The bridge belongs to Globals.engine.
 */
using System;
using UnityEngine;

// Takes the touches on the world: building girders by dragging from a point, or removing them in destroy mode.
public class EngineUserInteraction : MonoBehaviour
{
	public static bool isBuildingAndDestroyingAllowed = true;
	public static bool isUserInteractionEnabled = true;

	public bool isButtonPressed;
	public bool isBuildingModeActive = true;
	bool isCameraBlocked;
	Bridge.Point dragStart;

	public Bridge bridge
	{
		get { return Globals.engine.bridge; }
	}

	public void blockCamera(bool block)
	{
		isCameraBlocked = block;
	}

	public void Undo()
	{
		bridge.Undo();
	}

	public void RemoveAllConstraints()
	{
		bridge.Clear();
	}

	public void StartSimulation()
	{
		Globals.engine.StartSimulation();
	}

	public void StopSimulation()
	{
		Globals.engine.StopSimulation();
	}

	void Update()
	{
		UnderConstructionSpritesManager underConstruction = Refs.UnderConstructionSpritesManager;
		// Any block, including a running simulation, cancels a drag in progress and clears the
		// preview cost.
		if (!isBuildingAndDestroyingAllowed || !isUserInteractionEnabled || isButtonPressed || isCameraBlocked || Globals.engine.isRunning)
		{
			dragStart = null;
			underConstruction.Cost = 0;
			return;
		}
		Vector3 at = Camera.main.ScreenToWorldPoint(Input.mousePosition);
		if (Input.GetMouseButtonDown(0))
		{
			if (isBuildingModeActive)
				dragStart = bridge.PointNear(at, Globals.ppRadius);
			else
			{
				Bridge.Girder touched = bridge.GirderNear(at, Globals.ppRadius);
				if (touched != null)
					bridge.RemoveGirder(touched);
			}
		}
		if (dragStart == null)
			return;
		ConstraintType type = Refs.GameplayGUI.activeConstrainType;
		Vector3 end = GirderEnd(dragStart.position, at, Bridge.maxLengths[(int)type]);
		underConstruction.Cost = (int)Math.Round(Vector3.Distance(dragStart.position, end) * Bridge.prices[(int)type]);
		if (Input.GetMouseButtonUp(0))
		{
			Bridge.Point endPoint = bridge.PointNear(end, Globals.ppRadius);
			// A point found near the end but too far from the start for this material is ignored.
			if (endPoint != null && Vector3.Distance(dragStart.position, endPoint.position) > Bridge.maxLengths[(int)type])
				endPoint = null;
			// A new point is made only when the drag is longer than ppRadius, so a tap adds
			// nothing.
			if (endPoint == null && Vector3.Distance(dragStart.position, end) > Globals.ppRadius)
				endPoint = bridge.AddPoint(end);
			if (endPoint != null && endPoint != dragStart)
				bridge.AddGirder(dragStart, endPoint, type);
			dragStart = null;
			underConstruction.Cost = 0;
		}
	}

	// The girder's end in whole units, no further from the start than the material allows.
	static Vector3 GirderEnd(Vector3 start, Vector3 at, float maxLength)
	{
		// Start (0,0) with the mouse at (300,0) for wood (max 100) clamps to (100,0). An offset of
		// (70.6,70.6), length 99.8, rounds to (71,71), length 100.4, which is too long, so it is
		// truncated to (70,70).
		Vector3 offset = at - start;
		if (offset.magnitude > maxLength)
			offset = offset * (maxLength / offset.magnitude);
		Vector3 whole = new Vector3((float)Math.Round(offset.x), (float)Math.Round(offset.y));
		if (whole.magnitude > maxLength)
			whole = new Vector3((float)Math.Truncate(offset.x), (float)Math.Truncate(offset.y));
		return start + whole;
	}
}
