/*
 * Pulses its object, ping-ponging its scale to 110% every half second until StopAnimation halts
 * its tweens.
 */
using UnityEngine;

public class PulseMe : MonoBehaviour
{
	void Start()
	{
		iTween.ScaleTo(gameObject, iTween.Hash("name", "pulse", "scale", transform.localScale * 1.1f, "time", 0.5f, "looptype", "pingpong"));
	}

	public void StopAnimation()
	{
		iTween.Stop(gameObject);
	}
}
