/*
 * Once per run, when the running vehicle drops below this object's height, shows the end screen
 * and asks it for the fail popup.
 */
using UnityEngine;

public class FailColliderScript : MonoBehaviour
{
	public GameObject endScreen;
	int failedRun;

	void Update()
	{
		PhysicsEngine engine = Globals.engine;
		// runNumber is 1 on the first run, so the starting 0 never matches it.
		if (!engine.isRunning || failedRun == engine.runNumber || engine.vehiclePosition.y > transform.position.y)
			return;
		failedRun = engine.runNumber;
		endScreen.SetActive(true);
		endScreen.GetComponent<EndGameGUI>().tryFailPopup();
	}
}
