using UnityEngine;

// Frames the level: the camera looks at the middle of the gap.
public class CameraPosition : MonoBehaviour
{
	void Start()
	{
		Camera.main.transform.position = new Vector3(200, -60, Camera.main.transform.position.z);
	}
}
