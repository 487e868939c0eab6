// Stand-in for the Ex2D sprite plug-in: sprites and sprite fonts keep their colours and text; nothing is drawn.
using UnityEngine;

public class exSprite : MonoBehaviour
{
	public Color color = Color.white;
}

public class exSpriteFont : MonoBehaviour
{
	public string text = "";
	public Color topColor = Color.white;
	public Color botColor = Color.white;
}
