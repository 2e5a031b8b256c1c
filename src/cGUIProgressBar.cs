using UnityEngine;

/// <summary>
/// Loading bar with its label and counts, e.g. "Maps Loading  12/30"; nothing is drawn while total
/// is 0.
/// </summary>
public class cGUIProgressBar
{
	public static void DrawGUI(int x, int y, int done, int total, string label, int width)
	{
		if (total == 0)
			return;

		Texture2D white = Resources.Load("Textures/white") as Texture2D;
		Color saved = GUI.color;

		GUI.color = new Color(0, 0, 0, 0.6f);
		GUI.DrawTexture(new Rect(x, y, width, 16), white);

		GUI.color = new Color(0.2f, 0.6f, 1.0f, 0.8f);
		GUI.DrawTexture(new Rect(x, y, width * Mathf.Clamp01((float)done / total), 16), white);

		GUI.color = Color.white;
		GUI.Label(new Rect(x + 5, y, width - 10, 16), label + done + "/" + total);

		GUI.color = saved;
	}
}
