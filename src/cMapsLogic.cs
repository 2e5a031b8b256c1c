/*
 * Lays out the visible map as a quadtree of textured planes around a camera center. Init fills a
 * table of powers of two, starts the map fetcher and the memory texture cache, and finds the
 * camera. After that, each Process call returns the previous frame's planes to their pool,
 * recomputes the view frustum and walks the quadtree from the root. Tiles near the camera are
 * split, and each leaf gets a plane whose texture is fetched by the tile's center. In world
 * coordinates one unit is one tile at the deepest zoom, and scene positions are taken relative to
 * the user position set beforehand.
 */
using UnityEngine;
using System.Collections;
using Microsoft.MapPoint;

public class cMapsLogic
{
	/// <summary>
	/// These radii are in kilometers, and MeterPerPixel multiplies the equatorial one by 1000.
	/// </summary>
	public const double RayonTerreEquateur = 6378.137;
	public const double RayonTerrePole = 6356.752;
	public const double RayonTerreDefault = 6378.0;

	public static ArrayList	mPlaneList;
	public static Camera	mCam;
	public static GameObject	mRootCam;

	public static eProvider	mMapsProvider;

	public	static int		mUsedPlane = 0;
	public static int		mDeepCurrent = 0;
	public static int		mDeepMax = 0;

	static private Plane[]  planes;
	static private Vector3  mWorldCamCenter;
	/// <summary>
	/// Pow2[n] is 2^n for n up to MaxZoom and is filled in Init, so Build and BuildPlane need Init
	/// to have run first.
	/// </summary>
	static private float[]	Pow2 = new float[cSettings.MaxZoom + 1];


	public static int		mFrameCounter = 0;
	public static bool		mCacheFileHaveBeenDropInMemory = false;

	public static void Init()
	{
		mMapsProvider = eProvider.GoogleMaps;
		mCacheFileHaveBeenDropInMemory = false;

		for (int n=0;n<=cSettings.MaxZoom;n++)
		{
			Pow2[n] = Mathf.Pow(2,n);
		}

		cStaticMaps.Init();
		cTextureCacheMemory.Init();

		mCam = GameObject.Find("Main Camera").camera;
		mRootCam = GameObject.Find("RootCam");
		planes = GeometryUtility.CalculateFrustumPlanes(mCam);
		
		mPlaneList = new ArrayList();
		mUsedPlane = 0;

		mFrameCounter = 0;
	}

	public static bool IsInitializing()
	{
		if (!cCacheFile.HaveBeenInitialized())
			return true;

		if (!mCacheFileHaveBeenDropInMemory)
			return true;

		return false;
	}

	/// <summary>
	/// alt goes into the y of the stored world center and sets the camera root's height, while
	/// ground positions keep y at zero.
	/// </summary>
	public static void SetUserPosition(float lat,float lng,float alt)
	{
		mWorldCamCenter = LatLongToWorld(lat,lng,alt);
		mRootCam.transform.position = new Vector3(0,alt,0);
	}

	public static Vector3 GetScenePosition(double lat,double lng)
	{
		Vector3 v = LatLongToWorld(lat,lng);
		Vector3 scenePos = v - mWorldCamCenter ;
		scenePos.y = 0;
		return scenePos;
	}

	/// <summary>
	/// Passing true keeps last frame's planes and skips the rebuild. The root tile sits at the
	/// world origin, so its scene center is the origin minus the user's world center, flattened to
	/// the ground.
	/// </summary>
	public static void Process(bool avoidPlaneBuild)
	{
		if (!avoidPlaneBuild)
			ResetPlaneList();

		Vector3 centerToCam = Vector3.zero - mWorldCamCenter;
		centerToCam.y = 0;

		if (!avoidPlaneBuild)
			Build(string.Empty,0,centerToCam,1,cSettings.AvoidIfOutFrustrum,0);

		cStaticMaps.Process();


		if (Input.GetKeyDown(KeyCode.B))
		{
			cTextureCacheMemory.Dump();
		}

		if (Input.GetKeyDown(KeyCode.A))
		{
			Debug.Log("--------------------------");
			ResetPlaneList();
			Build(string.Empty,0,Vector3.zero,1,true,0);
		}
		// Textures not used with the current frame number are released before the counter moves
		// on.
		cTextureCacheMemory.RemoveUnusedOnThisFrame(GetFrameCounter());
		mFrameCounter++;
	}

	public static int GetFrameCounter()
	{
		return mFrameCounter;
	}



	/// <summary>
	/// A tile's side is 2^(MaxZoom - zoom) units, and the zoom argument is replaced by the key
	/// length. The root is always split. Other tiles are split while the camera is closer to their
	/// center than their side and the deepest zoom is not reached; otherwise they get a plane. The
	/// four children have half the side and centers a quarter side off on x and z, in key order
	/// (-,+), (+,+), (-,-), (+,-).
	/// </summary>
	public static void Build(string quadKey,int zoom,Vector3 center,float alpha,bool avoidIfOutFrustrum,int deep)
	{
		if (deep > mDeepMax)
			mDeepMax = deep;
		mDeepCurrent = deep;

		zoom = quadKey.Length;
		float distCenterToCam = Vector3.Distance(mCam.transform.position,center);
		float size = Pow2[cSettings.MaxZoom - zoom];

		if (avoidIfOutFrustrum)
		{
			// The bounds have zero height, so the test is against a flat square.
			Bounds bo = new Bounds(center,new Vector3(size,0,size));
			if (!GeometryUtility.TestPlanesAABB(planes,bo))
				return;
		}

		if ((distCenterToCam < size && zoom < cSettings.MaxZoom) || zoom == 0 )
		{
			float rayonSubs = size/4;

			Build(quadKey + "0",zoom+1,center + new Vector3(-rayonSubs,0,rayonSubs),1,avoidIfOutFrustrum,deep + 1);
			Build(quadKey + "1",zoom+1,center + new Vector3(rayonSubs,0,rayonSubs),1,avoidIfOutFrustrum,deep + 1);
			Build(quadKey + "2",zoom+1,center + new Vector3(-rayonSubs,0,-rayonSubs),1,avoidIfOutFrustrum,deep + 1);
			Build(quadKey + "3",zoom+1,center + new Vector3(rayonSubs,0,-rayonSubs),1,avoidIfOutFrustrum,deep + 1);
		}
		else
		{
			GameObject obj = BuildPlane(quadKey);

			int TileX;
			int TileY;
			int level;
			TileSystem.QuadKeyToTileXY(quadKey,out TileX,out TileY,out level);
			int PixelX;
			int PixelY;
			TileSystem.TileXYToPixelXY(TileX,TileY,out PixelX,out PixelY);
			double lat;
			double lng;
			// Adding half of a 256-pixel tile to the tile's corner pixel gives the tile's center,
			// and the provider URL uses its latitude and longitude.
			TileSystem.PixelXYToLatLong(PixelX + 256/2,PixelY + 256/2,level,out lat,out lng);

			cStaticMaps.GetMapSync(mMapsProvider,lat,lng,zoom,obj.renderer.material,GetFrameCounter());

			obj.transform.position = center;
			obj.renderer.material.SetFloat("_AlphaPower",alpha);

			// Here the distance is at least size, so valpha runs from 0 at size to 1 at 1.5·size,
			// and the child tiles drawn over this leaf fade from opaque to clear. For example,
			// size 8 and distance 10 give valpha 0.5 and a child alpha of 0.5.
			if (cSettings.UseRecouvrement && distCenterToCam < size * 1.5f && zoom < cSettings.MaxZoom)
			{
				float overlapWidth = size * 0.5f;

				float valpha = (distCenterToCam - size) / overlapWidth;
				
				float rayonSubs = size/4;
				
				Build(quadKey + "0",zoom+1,center + new Vector3(-rayonSubs,0,rayonSubs),1 - valpha,avoidIfOutFrustrum,deep + 1);
				Build(quadKey + "1",zoom+1,center + new Vector3(rayonSubs,0,rayonSubs),1 - valpha,avoidIfOutFrustrum,deep + 1);
				Build(quadKey + "2",zoom+1,center + new Vector3(-rayonSubs,0,-rayonSubs),1 - valpha,avoidIfOutFrustrum,deep + 1);
				Build(quadKey + "3",zoom+1,center + new Vector3(rayonSubs,0,-rayonSubs),1 - valpha,avoidIfOutFrustrum,deep + 1);
			}
		}
	}

	public static void TraceRect(Vector3 center,float cote,Color col)
	{
		float r = cote/2;
		Vector3 v0 = center + new Vector3(-r,0,-r);
		Vector3 v1 = center + new Vector3(-r,0,r);
		Vector3 v2 = center + new Vector3(r,0,r);
		Vector3 v3 = center + new Vector3(r,0,-r);

		cDrawLine.NewLine(v0 , v1 ,col);
		cDrawLine.NewLine(v1 , v2 ,col);
		cDrawLine.NewLine(v2 , v3 ,col);
		cDrawLine.NewLine(v3 , v0 ,col);
	}
	public static void TraceRectDebug(Vector3 center,float cote,Color col)
	{
		float r = cote/2;
		Vector3 v0 = center + new Vector3(-r,0,-r);
		Vector3 v1 = center + new Vector3(-r,0,r);
		Vector3 v2 = center + new Vector3(r,0,r);
		Vector3 v3 = center + new Vector3(r,0,-r);
		
		Debug.DrawLine(v0 , v1 ,col);
		Debug.DrawLine(v1 , v2 ,col);
		Debug.DrawLine(v2 , v3 ,col);
		Debug.DrawLine(v3 , v0 ,col);
	}

	/// <summary>
	/// Returns every plane to the pool and recomputes the frustum planes from the camera's current
	/// pose, which Build's culling uses.
	/// </summary>
	public static void ResetPlaneList()
	{
		foreach(GameObject obj in mPlaneList)
		{
			cPlanePool.DestroyPlane(obj);
		}
		mPlaneList.Clear();
		mUsedPlane = 0;

		planes = GeometryUtility.CalculateFrustumPlanes(mCam);
	}



	public static GameObject BuildPlane(string quadKey)
	{
		int zoom = quadKey.Length;
		float size = Pow2[cSettings.MaxZoom - zoom];
		GameObject obj = cPlanePool.getAlphaBlendedPlane(cStaticMaps.GetMask(mMapsProvider));
		obj.name = zoom + "_" + quadKey;

		// The scale is the tile side times the texture width over 256.
		obj.transform.localScale = Vector3.one * size * (cSettings.TEXMAP_WIDTH/256f);

		int suffixRenderQueue;
		if (zoom==0)
			suffixRenderQueue = 0;
		else if (zoom==1)
			suffixRenderQueue = int.Parse(quadKey.Substring(quadKey.Length -1));
		else 
			suffixRenderQueue = int.Parse(quadKey.Substring(quadKey.Length -2));

		// The queue is 3000, plus 100 per zoom level, plus the last one or two key digits (at most
		// 33), so deeper tiles come later in the queue. For example, key 0213 gives 3000 + 400 +
		// 13 = 3413.
		obj.renderer.material.renderQueue = 3000 + zoom * 100 + suffixRenderQueue;


		mPlaneList.Add(obj);
		
		mUsedPlane++;

		return obj;
	}

	public static Vector3 LatLongToWorld(double lat,double lng)
	{
		return LatLongToWorld(lat,lng,0);
	}


	public static Vector3 LatLongToWorld(double lat,double lng,float alt)
	{
		int X;
		int Y;
		TileSystem.LatLongToPixelXY(lat,lng,cSettings.MaxZoom,out X,out Y);

		// X/256 is integer division, which gives a whole tile index at MaxZoom, shifted down by
		// 2^20. Pixel rows grow southward, so y is negated to put north toward +z.
		double fX = X/256 - Mathf.Pow(2,20);
		double fY = Y/256 - Mathf.Pow(2,20);
		return new Vector3((float)fX,alt,(float)-fY);
	}

	public static double MeterPerPixel(int zoom, double lat)
	{
		// The parallel's radius in meters (R·cos lat); the next line turns it into a circumference.
		double parallelRadius = (float)(RayonTerreEquateur * 1000) * Mathf.Cos((float)lat * Mathf.Deg2Rad);
		double circumference = 2 * Mathf.PI * parallelRadius; 
		// At latitude 0 and zoom 0, a circumference of about 40,075,017 m over 256 pixels gives
		// about 156,543 m per pixel, and each zoom step halves that.
		ulong totalPixelsPerRow = (ulong)(256f * Pow2[zoom]); 
		double resolution = circumference / totalPixelsPerRow;
		return resolution;
	}

	public static double MeterPerUnitWorld(double lat)
	{
		// One world unit is one 256-pixel tile at MaxZoom.
		double r = 256 * MeterPerPixel(cSettings.MaxZoom,lat);
		return r;
	}

	public static double UnitWorldPerMeter(double lat)
	{
		return 1/MeterPerUnitWorld(lat);
	}

	public static void DrawGUI(int y)
	{

	}
	/// <summary>
	/// Creates a texture for each index entry, but decodes and adds it only while the count of
	/// entries visited is under the startup limit. A texture is destroyed when its entry comes past
	/// that limit or cannot be read or decoded. addedCounter counts successful decodes.
	/// </summary>
	public static void LoadAllTextureCacheFilesInCacheMemory()
	{
		Debug.Log("LoadAllTextureCacheFilesInCacheMemory()");
		Hashtable l = cCacheFile.GetItemList();
		if (l == null)
		{
			Debug.LogWarning("LoadAllTextureCacheFilesInCacheMemory: cCacheFile.GetItemList NULL");
			return;
		}

		int loadedCounter = 0;
		int addedCounter = 0;
		foreach(DictionaryEntry entry in l)
		{
			cCacheFileItem item = (cCacheFileItem)entry.Value;
			Texture2D newTex = new Texture2D(cSettings.TEXMAP_WIDTH,cSettings.TEXMAP_WIDTH,cSettings.TextureFormat,false);
			newTex.wrapMode = TextureWrapMode.Clamp;
			bool added = false;
			byte[] bt;
			if (cCacheFile.GetItem(item.Name,out bt))
			{
				if (loadedCounter < cConfig.GetMaxTextureToLoadAtStartup())
				{
					bool r = newTex.LoadImage(bt);
					if (r)
					{
						added = cTextureCacheMemory.AddTexture(item.Name,newTex,false,GetFrameCounter()) != null;
						addedCounter++;
					}
				}
			}
			loadedCounter ++;
			// A texture left out of the memory cache is released.
			if (!added)
				Object.Destroy(newTex);
		}
		Debug.Log("LoadAllTextureCacheFilesInCacheMemory : " + addedCounter + " Textures loaded sur " + l.Count + " file en cache");
	}
}
