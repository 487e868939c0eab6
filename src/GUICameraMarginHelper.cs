using UnityEngine;

public static class GUICameraMarginHelper
{
	// This device has no margin, so the point is the camera's own.
	public static Vector3 ScreenToWorldPointWithDeviceMargin(Camera camera, Vector3 point)
	{
		return camera.ScreenToWorldPoint(point);
	}
}
