/*
 * Static, publicly writable settings for map display, disk caching and in-memory texture limits.
 * Deriving from MonoBehaviour adds nothing here, since every member is static.
 */
using UnityEngine;

public class cSettings : MonoBehaviour 
{
	public	static	string	Version = "2.6";
	
	// MAP
	public	static int			MaxZoom = 21;
	public	static bool			UseMask = true;
	public	static int			TEXMAP_WIDTH   = 512;
	public	static bool			AvoidIfOutFrustrum = true;
	public	static bool			UseRecouvrement = true;
	public	static TextureFormat	TextureFormat = UnityEngine.TextureFormat.ARGB32;
	public	static bool			PriorityToLast = true;
	
	// CACHE DISK
	public	static bool			UseCacheDisk = true;	
	public	static int			MaxElementToLoadAtSameTime = 10;

	public	static int			MaxTextureToKeepInMemory = 25;
	
	
}
