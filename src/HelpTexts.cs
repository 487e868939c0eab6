using UnityEngine;

// Each help text is a child named after the field of the button it explains.
public class HelpTexts : MonoBehaviour
{
	public GameObject clearAllBS, hintBS, gridBS, mainMenuBS, budgetBS, testBS, undoBS, modeBS, materialBS;

	public void ArrangeTexts()
	{
		PutBeside("clearAllBS", clearAllBS);
		PutBeside("hintBS", hintBS);
		PutBeside("gridBS", gridBS);
		PutBeside("mainMenuBS", mainMenuBS);
		PutBeside("budgetBS", budgetBS);
		PutBeside("testBS", testBS);
		PutBeside("undoBS", undoBS);
		PutBeside("modeBS", modeBS);
		PutBeside("materialBS", materialBS);
	}

	// On the side of the button that faces the middle of the screen.
	void PutBeside(string text, GameObject button)
	{
		Vector3 at = button.transform.position;
		transform.Find(text).position = new Vector3(at.x < 0 ? at.x + 80 : at.x - 80, at.y, at.z);
	}
}
