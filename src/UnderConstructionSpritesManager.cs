using UnityEngine;

public class UnderConstructionSpritesManager : MonoBehaviour
{
	// The price of the girder being dragged; 0 when none is.
	public int Cost { get; set; }
}
