/*
 * Turns a tile center into a map texture. It builds the provider's URL and reuses a texture
 * already in the memory cache under that URL. Otherwise it takes a pooled texture, registers it,
 * shows it at once and queues a download whose callback fills the texture in place.
 */
using UnityEngine;

public class cStaticMaps
{
	public static Texture2D		mRayuresTex;
	public static cProvider[]	mProviders;

	public static void Init()
	{
		mRayuresTex = Resources.Load("Textures/rayures") as Texture2D;
		// The array is indexed by enum value, with one slot for each member of the enum.
		mProviders = new cProvider[System.Enum.GetValues( typeof(eProvider) ).Length];
		mProviders[(int)eProvider.GoogleMaps] 		= new cProvider_GoogleMaps(false);
		mProviders[(int)eProvider.GoogleMapsKey] 	= new cProvider_GoogleMaps(true);
		mProviders[(int)eProvider.VirtualEarth] 	= new cProvider_VirtualEarth();
		mProviders[(int)eProvider.Nokia] 			= new cProvider_Nokia();
		mProviders[(int)eProvider.ViaMichelin] 		= new cProvider_ViaMichelin();
		mProviders[(int)eProvider.MapRequest] 		= new cProvider_MapRequest();
	}

	public static void Process()
	{
	}

	/// <summary>
	/// param is the texture when no list element is passed; otherwise the element's texture is
	/// used. A deleted element is left alone, without an unlock, and a live element is unlocked
	/// even when the download failed.
	/// </summary>
	static void Callback_GetMap(cWebLoader.eError error,string url,Object param, cWebLoader.cElementToLoad param2,byte[] data)
	{
		Texture2D tex;
		if (param2 == null)
		{
			tex = (Texture2D)param;
		}
		else
		{
			if (param2.mParam2.mState == ElemForLists.eState.Deleted)
				return;
			tex = param2.mParam2.mTex;
		}

		if (error == cWebLoader.eError.ERROR_NOT)
		{
			// LoadImage replaces the texture's contents in place, so a material already using this
			// texture shows the map without being reassigned.
			if (tex != null)
				tex.LoadImage(data);
			else
				Debug.LogError("Callback_GetMap NULL Tex !!  " + url);
		}
		else
			Debug.LogWarning("Callback_GetMap cWebLoader ERROR !!");

		if (param2 != null)
			cTextureCacheMemory.UnLock(param2.mParam2);
	}

	public static Texture2D GetMask(eProvider mapsProvider)
	{
		return cProvider.GetMask();
	}

	public static void GetMapSync(eProvider mapsProvider,double lat,double lng,int zoom,Material mat,int frameCounter)
	{
		string url = mProviders[(int)mapsProvider].BuildURL(lat,lng,zoom,cSettings.TEXMAP_WIDTH);
		Texture2D alreadymade = cTextureCacheMemory.GetTexture(url,frameCounter);

		if (alreadymade != null)
		{
			mat.mainTexture = alreadymade;
			if (cSettings.PriorityToLast)
				cWebLoader.PriorityToThisIfExist(url);
			return;
		}

		Texture2D texture2d = cTexturePool.getTexture();
		if (texture2d == null)
			Debug.LogError("Texture Creation return NULL for size: " + cSettings.TEXMAP_WIDTH + "," + cSettings.TEXMAP_WIDTH + "   format:" + cSettings.TextureFormat);

		texture2d.wrapMode = TextureWrapMode.Clamp;


		ElemForLists ts = cTextureCacheMemory.AddTexture(url,texture2d,true,frameCounter);
		mat.mainTexture = texture2d;

		bool alreadyExist;
		// When the loader reports that the URL is already queued, the new cache entry is unlocked
		// here instead of in Callback_GetMap.
		bool newElem = cWebLoader.AddElementToLoad(new cWebLoader.CallbackForResult(Callback_GetMap),url,texture2d,ts,false,out alreadyExist);
		if (alreadyExist)
			cTextureCacheMemory.UnLock(ts);
	}

	
}
