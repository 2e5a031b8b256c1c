using UnityEngine;

/// <summary>
/// App configuration read by the loaders.
/// </summary>
public class cConfig
{
	public static void Init()
	{
	}

	/// <summary>
	/// How many disk-cached textures are moved into memory at startup: as many as are kept in memory.
	/// </summary>
	public static int GetMaxTextureToLoadAtStartup()
	{
		return cSettings.MaxTextureToKeepInMemory;
	}
}
