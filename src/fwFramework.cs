using UnityEngine;

/// <summary>
/// Shared framework resources; Init must run before fwFondu draws.
/// </summary>
public class fwFramework
{
	public static Texture2D white;

	public static void Init()
	{
		white = Resources.Load("Textures/white") as Texture2D;
	}
}
