/*
 * Static controller for a map of live planes. It loads the airport and aircraft-model tables,
 * restores saved preferences, and each frame eases the view toward a target position, advances the
 * planes and drops followed entries that no longer exist. Init must run first, because it builds
 * the dictionaries, styles and cameras that Process, the lookups and the GUI methods all read.
 * Process moves the current lat/lng a tenth of the way toward the desired lat/lng on each call.
 * While centering is on and the left mouse button is up, it copies the master plane's position
 * into that target. DrawGUI draws either the settings panel or the main overlay. Both change
 * shared static state (selected, master and followed planes, airport, map server, provider) and
 * store it in PlayerPrefs through SaveSettings.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class cMainLogic
{
	enum eState
	{
		NotFound =0,
		Found,
		CheckingXML,
		CheckingIMG,
	}
	private static eState mState;
	
	private static GameObject  mRootCam;
    public static Camera mAppCam;
    public static string mMapServer;

	/// <summary>
	/// Current view position. Process eases it toward mDesiredUserLat/Lng, and SetUserPosition sets
	/// both pairs at once so the view jumps without easing.
	/// </summary>
	private static float mUserLat;
	private static float mUserLng;
	/// <summary>
	/// Target position for the easing in Process. It is rewritten from the master plane each frame
	/// while centering is on.
	/// </summary>
	private static float mDesiredUserLat;
	private static float mDesiredUserLng;
	
	/// <summary>
	/// Plane the view can center on. It may be null, and then the centering button is shown off and
	/// centering is forced off in DrawGUI.
	/// </summary>
	private static cPlane mMasterPlane;

	/// <summary>
	/// Keyed by the airport code in the first field of each line of the AirportsList resource.
	/// </summary>
	public static Dictionary<string, cAirport> mAirportList;

	/// <summary>
	/// Holds cFollowedPlane entries that carry only a pilot name. The plane itself is reached
	/// through Exist/GetPlane, and Process removes entries whose plane no longer exists.
	/// </summary>
	private static ArrayList mFollowedPlaneList;

	/// <summary>
	/// Used as the fallback in LoadSettings whenever the stored pilot name is empty.
	/// </summary>
	private static string mMasterPilot ="Maverick";
	private static string mAirport = Settings.DefaultAirport;

	/// <summary>
	/// Seconds summed by Process from Time.deltaTime. Once it passes Settings.TimeFreeVersion,
	/// DrawGUI shows a centered splash button on every call.
	/// </summary>
	private static float mElapsedTime = 0;


    public static Dictionary<string, cPlaneModel> mPlaneModelList;
    public static Dictionary<string, string> mPlaneModelNameList; // key is plane name in xml; data is "Type xxxx" that is name of an entry in mPlaneModelList

	private static bool mDispSettings = false;
	/// <summary>
	/// Slider value, not the value sent to the map. Process scales it by 0.0005 and squares it, so
	/// 10500 becomes 5.25 × 5.25 = 27.5625.
	/// </summary>
	public static float mAltitude = 10500;
	private static bool mCenterOnMasterPlane = false;
	/// <summary>
	/// Cycled by the info button: each click adds one to the integer value, and the value goes back
	/// to No once it reaches 3.
	/// </summary>
	private static eDisplayInfoState mDispPlanesInfo = eDisplayInfoState.No;

	private static cPlane mSelected;
	/// <summary>
	/// Set by SelectPlane and cleared by UnSelectPlane and by each action in the menu. While true,
	/// DrawGUI draws the contextual menu for mSelected.
	/// </summary>
	private static bool mDispContextualSelectedPlaneMenu = false;
    public static string mKeyForBing = Settings.KeyForVirtualEarth;
    public static bool mKeyForBingIsInEditionByUser = false;
    /// <summary>
    /// While true, the Google key text field keeps what the user typed instead of being refilled
    /// from the provider on every draw.
    /// </summary>
    public static bool mKeyForGoogleIsInEditionByUser = false;

    /// <summary>
    /// Toggled by typing the special codes into the airport field. It only tints the settings
    /// background green and raises cEvents.OnGodModeChange.
    /// </summary>
    public static bool mGodMode = false;

    public static Camera mCam;
	public static GUIStyle mStyle01;
    public static GUIStyle mStyleTextExplanation;
    public static GUIStyle mStyleTextField;
	public static GUIStyle mStyleTextField2;
	public static GUIStyle mStyleTextFollowedPilot;
	public static GUIStyle mStyleTextFollowedPlane;
	public static GUIStyle mStyleTextMinimalView;

    /// <summary>
    /// Picks the smaller free-version limits for cache size and followed-plane count. It also locks
    /// the airport to the default and changes the startup message and the settings label.
    /// </summary>
    public static bool mFreeLimitedVersion = true;

    public static string mKeyForGoogle;



	/// <summary>
	/// Order matters here. The airport table must exist before LoadSettings checks the saved
	/// airport. The cameras must be found before SetUserPositionOnAirport, which moves mCam and
	/// mAppCam. LoadSettings must run before that call so the saved airport is the one used.
	/// </summary>
	public static void Init()
	{
        // Keeps the screen from dimming while the map is watched.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        BuildAirportList();
        BuildPlanesList();
		mFollowedPlaneList = new ArrayList();

		mStyleTextFollowedPilot = new GUIStyle();
		mStyleTextFollowedPlane = new GUIStyle();
		mStyleTextMinimalView = new GUIStyle();

		mStyleTextMinimalView.font = Resources.Load("Fonts/arialbd01")as Font;
		mStyleTextMinimalView.fontStyle = FontStyle.Bold;
		mStyleTextMinimalView.normal.textColor = Color.white;

		mStyleTextFollowedPilot.font = Resources.Load("Fonts/arialbd")as Font;
		mStyleTextFollowedPilot.alignment = TextAnchor.UpperLeft;

		mStyleTextFollowedPlane.font = Resources.Load("Fonts/ARIAL01")as Font;
		mStyleTextFollowedPlane.alignment = TextAnchor.LowerRight;

        mStyleTextExplanation = new GUIStyle();
        mStyleTextExplanation.font = Resources.Load("Fonts/ARIAL02")as Font;
        mStyleTextExplanation.alignment = TextAnchor.UpperLeft;

		mStyle01 = new GUIStyle();

        // A separate camera is created at runtime. Process makes it trail mCam with smoothing
        // instead of following it rigidly.
        GameObject _pCamRoot = new GameObject("AppCam");
        _pCamRoot.AddComponent<Camera>();
        mAppCam = _pCamRoot.camera;
        mAppCam.nearClipPlane = 1.0f;
        mAppCam.farClipPlane = 1000000.0f;
        // EulerAngles takes radians, so this is a 90 degree turn about X. It makes the camera's
        // forward axis point straight down onto the map.
        mAppCam.transform.rotation = Quaternion.EulerAngles(Mathf.PI / 2.0f, 0.0f, 0.0f);

        // GameObject.Find matches by name, so the scene must contain objects named "Main Camera"
        // and "RootCam". Reading .camera on a missing object throws.
        mCam = GameObject.Find("Main Camera").camera;
		mRootCam = GameObject.Find("RootCam");

		mElapsedTime = 0;
		cPlaneList.Init();
        cMapsLogic.Init();
        LoadSettings();
        SetUserPositionOnAirport(mAirport,true);
        if(mFreeLimitedVersion)
        	cMessageBox.Open("FlightGear Map Pro Free\n"+Settings.Version,Settings.TimeMsgFirst);
        else
        	cMessageBox.Open("FlightGear Map Pro Full version\n"+Settings.Version,Settings.TimeMsgFirst);

	}
	/// <summary>
	/// Runs once per frame. Centering and the position easing come first, then map and touch
	/// handling, then camera smoothing, plane updates, pruning of followed planes and the cache
	/// size check.
	/// </summary>
	public static void Process()
	{
		// Centering follows the master plane only while the left button is up, so dragging the map
		// with the mouse or a touch is not overridden during the drag.
		if(mMasterPlane!=null && mCenterOnMasterPlane && !Input.GetMouseButton(0))
		{
			// The feed writes lat and lng with a dot, whatever the device's culture.
			mDesiredUserLat	= float.Parse(mMasterPlane.mPlaneDesc.lat, CultureInfo.InvariantCulture);
			mDesiredUserLng = float.Parse(mMasterPlane.mPlaneDesc.lng, CultureInfo.InvariantCulture);
			// Clears any drag offset of mCam inside its rig so the centered plane sits at the
			// rig's center.
			mCam.transform.localPosition =  Vector3.zero;
		}
        float fac = 0.0005f;
        // The scale is squared, so the value grows quadratically with the slider. For example,
        // 2000 gives 1 × 1 = 1 and 4000 gives 2 × 2 = 4.
        float altitude = mAltitude * fac * (mAltitude * fac);

		// Each call covers 10% of the remaining distance, so the rate depends on frame rate. From
		// 48.0 toward 49.0 the latitude goes 48.1, then 48.19, then 48.271.
		mUserLat = Mathf.Lerp(mUserLat,mDesiredUserLat,0.1f);
        mUserLng = Mathf.Lerp(mUserLng, mDesiredUserLng, 0.1f);
		cMapsLogic.SetUserPosition(mUserLat,mUserLng , altitude);
		// Tells the map logic whether a zoom or drag gesture is in progress.
		cMapsLogic.Process(cInputTouch.isZooming() || cInputTouch.isDraging());

		// Picking runs on the release of the left button, not on the press.
		if(Input.GetMouseButtonUp(0))
		{
			cPlaneList.Picking();
		}
		cInputTouch.GestionTouch();


		// AppCam covers 15% of the gap per frame while more than 0.1 units away. Inside that
		// distance it snaps, so it settles exactly on mCam instead of creeping toward it forever.
		if(Vector3.Distance(cMainLogic.mCam.transform.position,cMainLogic.mAppCam.transform.position)>0.1f)
		{
			cMainLogic.mAppCam.transform.position = Vector3.Lerp(cMainLogic.mAppCam.transform.position,cMainLogic.mCam.transform.position,0.15f);
		}
		else
			cMainLogic.mAppCam.transform.position = cMainLogic.mCam.transform.position;

		if(mMasterPlane!=null && mCenterOnMasterPlane && !Input.GetMouseButton(0))
		{
			// Keeps easing mCam's local offset back to the rig center while centering holds.
			mCam.transform.localPosition =  Vector3.Lerp(mCam.transform.localPosition,Vector3.zero,0.2f);
		}


		cPlaneList.ComputePositionAllPlane();
		cPlaneList.ProcessAllPlanes();

		// The loop runs backwards so RemoveAt does not shift entries that have not been checked
		// yet.
		for(int i =  mFollowedPlaneList.Count-1 ; i>=0 ; i--)
		{
			cFollowedPlane pl = mFollowedPlaneList[i] as cFollowedPlane;
			if(!pl.Exist())
			{
				mFollowedPlaneList.RemoveAt(i);
			}
		}
        // The limit is in megabytes and the cache size is compared in bytes, so a limit of 100
        // means 100 × 1024 × 1024 = 104,857,600 bytes. Going over it shows a message and clears
        // the whole cache.
        int maxSize = (mFreeLimitedVersion ? Settings.MaxMegaNumberForCacheFreeVersion : Settings.MaxMegaNumberForCache);
        if (cCacheFile.GetTotalUsedSize() > maxSize * 1024 * 1024)
        {
            cMessageBox.Open("Limit of "+maxSize+ (mFreeLimitedVersion ? " (In Free Version)":string.Empty)+" Mo for Cache reached\nThen cache is now Cleared automaticaly.",Settings.TimeMsgVersion);
            cCacheFile.ClearCache();
        }
		mElapsedTime += Time.deltaTime;
	}

/// <summary>
/// Does nothing for an unknown airport code. resetAltitude puts the slider back to
/// Settings.StartAltitude before the move. The move is direct, so neither the position nor AppCam
/// eases in.
/// </summary>
public static void SetUserPositionOnAirport(string airport, bool resetAltitude)
	{
		if(AirportExist(airport))
		{
            if (resetAltitude)
                mAltitude = Settings.StartAltitude;
			mUserLat = (float)GetAirportLat(mAirport);
			mUserLng = (float)GetAirportLng(mAirport);

			Debug.Log("Start on airport: "+ mAirport+ "     Lat="+mUserLat + "     Lng="+mUserLng);
			SetUserPosition(mUserLat, mUserLng, mAltitude,true);
		}
	}
	/// <summary>
	/// Setting both the current and the desired lat/lng leaves Process nothing to ease. mCam keeps
	/// its height but is put back at x = 0 and z = 0. With direct, AppCam is snapped onto mCam as
	/// well.
	/// </summary>
	public static void SetUserPosition(float lat, float lng, float alt, bool direct)
	{
		mUserLat = lat;
		mUserLng = lng;
		mDesiredUserLat = lat;
		mDesiredUserLng = lng;
		Vector3 h =  mCam.transform.position;
		mCam.transform.position = new Vector3(0 ,h.y, 0);
        cMapsLogic.SetUserPosition(lat, lng, alt);
		if(direct)
			mAppCam.transform.position = mCam.transform.position;
	}
	/// <summary>
	/// Looks the plane up by pilot name. If no plane is found, the lookup result is passed on as
	/// is, and the null branch of the overload clears the master.
	/// </summary>
	public static void SetMasterPlane(string pilot)
	{
		SetMasterPlane(cPlaneList.GetPlaneByPilot(pilot));
	}
	public static void SetMasterPlane(cPlane pl)
	{
		// The field is assigned before the null check, so passing null clears the master plane and
		// changes nothing else.
		mMasterPlane = pl;
		if(pl==null)
			return;
		// The target icon is exclusive: it is taken off every plane, and all lines are cleared,
		// before the new master gets it. SaveSettings stores the pilot name so the choice survives
		// a restart.
		mMasterPilot = pl.GetPilot();
		pl.Select(false);
		cPlaneList.UnSetAllIconState(ePlaneIconState.Cible);
		cPlaneList.UnSetLineOnAllPlane();
		pl.SetStateIcon(ePlaneIconState.Cible);
		SaveSettings();
	}
	public static cPlane GetMasterPlane()
	{
		return mMasterPlane;
	}
	public static void SetSelectedPlane(string pilot)
	{
		mSelected = cPlaneList.GetPlaneByPilot(pilot);
	}
	public static void SetSelectedPlane(cPlane pl)
	{
		mSelected = pl;
	}
	public static cPlane GetSelectedPlane()
	{
		return mSelected;
	}

	public static string GetMasterPilot()
	{
		return mMasterPilot;
	}
	/// <summary>
	/// pl must not be null. All planes are unselected first so only this one shows as selected,
	/// then the contextual menu is opened.
	/// </summary>
	public static void SelectPlane(cPlane pl)
	{
		SetSelectedPlane(pl);
		cPlaneList.UnSelectAll();
		pl.Select(true);
		mDispContextualSelectedPlaneMenu = true;
	}
	public static void UnSelectPlane()
	{
		SetSelectedPlane((cPlane)null);
		cPlaneList.UnSelectAll();
		mDispContextualSelectedPlaneMenu = false;
	}
	/// <summary>
	/// The cap is the free or the full setting from Settings. For example, with a cap of 3 the
	/// fourth request fires cEvents.OnTooMutchPlaneToFollow and adds nothing. The list holds the
	/// pilot name, not the plane.
	/// </summary>
	public static void AddPlaneToFollow(cPlane pl)
	{
        int maxPlaneToFollow = (mFreeLimitedVersion ? Settings.MaxPlaneToFollowFreeVersion : Settings.MaxPlaneToFollow );
        if(mFollowedPlaneList.Count < maxPlaneToFollow)
		{
			mFollowedPlaneList.Add(new cFollowedPlane(pl.GetPilot()));
			pl.SetStateIcon(ePlaneIconState.Rond);
		}
		else
		{
			cEvents.OnTooMutchPlaneToFollow();
		}
	}
	/// <summary>
	/// Matches by pilot name. The immediate return after Remove is required: changing the ArrayList
	/// during foreach makes the next MoveNext throw. The icon is reset only if the plane still
	/// exists.
	/// </summary>
	public static void RemovePlaneToFollow(cPlane pl)
	{
		foreach(cFollowedPlane fpl in mFollowedPlaneList)
		{
			if(fpl.mPilot == pl.GetPilot())
			{
				mFollowedPlaneList.Remove(fpl);
				if(fpl.Exist())
					fpl.GetPlane().SetStateIcon(ePlaneIconState.No);
				return;
			}
		}
	}
	/// <summary>
	/// Matches by pilot name, so a new plane object with the same pilot still counts as followed.
	/// </summary>
	public static bool IsPlaneToFollow(cPlane pl)
	{
		foreach(cFollowedPlane fpl in mFollowedPlaneList)
		{
			if(fpl.mPilot == pl.GetPilot())
			{
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Each line is split on '|', and only lines with exactly three fields become entries. Blank
	/// lines and lines with another field count are skipped. The third field is passed to the
	/// cAirport constructor before the second.
	/// </summary>
	public static void BuildAirportList()
	{
		mAirportList = new Dictionary<string, cAirport>();

		TextAsset file = Resources.Load ("Airports/AirportsList") as TextAsset;
		string[] lines= file.text.Split('\n');
		foreach(string line in lines)
		{
			string[] parts =  line.Split('|');
			if(parts.Length==3)
			{
				// Dictionary.Add throws on a repeated code, so each airport code may appear only
				// once in the file. The coordinates are written with a dot.
				mAirportList.Add(parts[0],new cAirport(parts[0], double.Parse(parts[2], CultureInfo.InvariantCulture), double.Parse(parts[1], CultureInfo.InvariantCulture)));
			}
		}
		Debug.Log ("BuildAirportList found "+mAirportList.Count+" airports");
    }
	public static bool AirportExist(string oaci)
	{
		return mAirportList.ContainsKey(oaci);
	}
	/// <summary>
	/// An unknown code returns 0, not an error, and GetAirportLng does the same.
	/// </summary>
	public static double GetAirportLat(string oaci)
	{
		if(!mAirportList.ContainsKey(oaci))
			return 0;
		return mAirportList[oaci].mLat;
	}
	public static double GetAirportLng(string oaci)
	{
		if(!mAirportList.ContainsKey(oaci))
			return 0;
		return mAirportList[oaci].mLng;
	}
        
    /// <summary>
    /// Dictionary.Add throws on a repeated model key, so each key may be registered only once.
    /// </summary>
    public static void AddModel(string modelName, string imgName, ePlaneModel model)
    {
        mPlaneModelList.Add(modelName, new cPlaneModel(imgName, model));
    }

    /// <summary>
    /// Default mapping to "Type " plus the name, so "707" maps to the model key "Type 707".
    /// </summary>
    public static void AddModelName(string planeName)
    {
        mPlaneModelNameList.Add(planeName, "Type " + planeName);
	}
    public static void AddModelName(string planeName, string modelName)
    {
        mPlaneModelNameList.Add(planeName, modelName);
	}
    /// <summary>
    /// The lookup has two steps: feed name, then model key, then cPlaneModel. The path is
    /// Textures/Planes/&lt;category&gt;/&lt;image&gt;. For example, "777-200ER" goes to "Type
    /// 777-200", then to category GrosPorteur and image "777-200". An unmapped name returns null,
    /// and so does a missing asset, through Resources.Load and the cast.
    /// </summary>
    public static Texture2D GetImgByPlaneName(string planeName)
    {
        if(!mPlaneModelNameList.ContainsKey(planeName))
            return null;

        string modelName = mPlaneModelNameList[planeName];
        string imgName = mPlaneModelList[modelName].mImageName;
        Texture2D img = Resources.Load("Textures/Planes/" + mPlaneModelList[modelName].mModel.ToString() +"/"+imgName) as Texture2D;
        return img;
	}
    /// <summary>
    /// The icon is chosen by category only. "c172r" gives "Type C172", then Monomoteur, then
    /// "Textures/PlaneIcon/PlaneIcon_Monomoteur". An unmapped name or a missing icon asset falls
    /// back to the unknown icon, so this does not return null for those cases.
    /// </summary>
    public static Texture2D GetIconByPlaneName(string planeName)
    {
        if(!mPlaneModelNameList.ContainsKey(planeName))
            return Resources.Load("Textures/PlaneIcon/PlaneIcon_Unknow") as Texture2D;

        string modelName = mPlaneModelNameList[planeName];
        ePlaneModel mdl= mPlaneModelList[modelName].mModel;
        Texture2D img = Resources.Load("Textures/PlaneIcon/PlaneIcon_" + mdl.ToString()) as Texture2D;
        if(img== null)
        {
            img = Resources.Load("Textures/PlaneIcon/PlaneIcon_Unknow") as Texture2D;
        }
        return img;
	}
	/// <summary>
	/// An unmapped name gives ePlaneModel.Unknow. A mapped name reads the category of its model
	/// entry.
	/// </summary>
	public static ePlaneModel GetTypePlaneModelByPlaneName(string planeName)
	{
        if (!mPlaneModelNameList.ContainsKey(planeName))
            return ePlaneModel.Unknow;

        string modelName = mPlaneModelNameList[planeName];
        ePlaneModel mdl = mPlaneModelList[modelName].mModel;
        return mdl;
	}
	/// <summary>
	/// The provider is stored as the string form of its enum's integer value, and the unit choice
	/// as 0 or 1. LoadSettings reads them back in the same forms.
	/// </summary>
	public static void SaveSettings()
	{

        Debug.LogWarning("SaveSettings "+mMapServer);
		PlayerPrefs.SetString("MasterPilot",mMasterPilot);
		PlayerPrefs.SetString("Airport",mAirport);
        PlayerPrefs.SetString("MapServer", mMapServer);
        PlayerPrefs.SetString("MapProvider", "" + (int)cMapsLogic.mMapsProvider);
        PlayerPrefs.SetString("MapProviderKeyForGoogle",mKeyForGoogle);
        PlayerPrefs.SetInt("UseMeterInsteadFoot",Settings.UseMeterInsteadFoot ? 1:0);
	}
	public static void LoadSettings()
	{
		mMasterPilot = PlayerPrefs.GetString("MasterPilot");
		mAirport = PlayerPrefs.GetString("Airport");
        mMapServer = PlayerPrefs.GetString("MapServer");
        // The provider stays a string here so that an empty value can be told apart from a stored
        // 0.
        string mapProv = PlayerPrefs.GetString("MapProvider");
        mKeyForGoogle = PlayerPrefs.GetString("MapProviderKeyForGoogle");
        // A missing int key reads as 0, so a first run uses feet.
        Settings.UseMeterInsteadFoot = (PlayerPrefs.GetInt("UseMeterInsteadFoot")==1);


        // PlayerPrefs.GetString returns an empty string for a missing key. An empty string
        // therefore means "never saved", and each value falls back to its default; an unknown
        // airport does too.
        if (!AirportExist(mAirport))
			mAirport = Settings.DefaultAirport;
		if(mMasterPilot== string.Empty)
			mMasterPilot = "Maverick";
        if (mMapServer == string.Empty)
            mMapServer = Settings.FlightgearMapServer;
        // A stored provider number is cast to eProvider without a range check. An empty string
        // keeps whatever cMapsLogic already holds.
        if (mapProv != string.Empty)
            cMapsLogic.mMapsProvider = (eProvider)(int.Parse(mapProv));

        // mProviders is indexed by the integer value of eProvider.
        cStaticMaps.mProviders[(int)eProvider.VirtualEarth].SetKey(mKeyForBing);
        cStaticMaps.mProviders[(int)eProvider.GoogleMapsKey].SetKey(mKeyForGoogle);
        Debug.LogWarning("LoadSettings   Airport=" + mAirport);
	}
    /// <summary>
    /// Draws the provider logo bottom right and another logo bottom left. Then it draws either the
    /// settings panel or the main overlay, and the upgrade banner in both cases. The top-right
    /// buttons sit 75 pixels apart, counting left from the right edge.
    /// </summary>
    public static void DrawGUI()
    {
        Texture2D img;

        Texture2D logo = null;

        switch(cMapsLogic.mMapsProvider)
        {
            case eProvider.GoogleMaps:
            case eProvider.GoogleMapsKey:
                logo = Resources.Load("Textures/logo_google", typeof(Texture2D)) as Texture2D;
                break;
            case eProvider.VirtualEarth:
                logo = Resources.Load("Textures/logo_bing", typeof(Texture2D)) as Texture2D;
                break;
            case eProvider.Nokia:
                logo = Resources.Load("Textures/logo_nokia", typeof(Texture2D)) as Texture2D;
                break;
        }

        GUI.DrawTexture(new Rect(cGUIRatio.GetWidth() - logo.width-5, cGUIRatio.GetHeight() - logo.height-5, logo.width, logo.height), logo);

        logo = Resources.Load("Textures/logo_adl", typeof(Texture2D)) as Texture2D;
        GUI.DrawTexture(new Rect(5, cGUIRatio.GetHeight() - logo.height-5, logo.width, logo.height), logo);

        if (mDispSettings)
        {
            DrawGUISettings();
        }
        else
        {
			img = Resources.Load("Textures/bt_settings", typeof(Texture2D))as Texture2D;
	        // Opens the settings panel. DrawGUISettings puts its close button in the same spot, so
	        // this works as a toggle.
	        if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width, 0, img.width, img.height), img, mStyle01))
	        {

	            mDispSettings = true;
	        }

			// Centering is forced off whenever there is no master plane, so Process never reads a
			// null master.
			if(GetMasterPlane()==null)
				mCenterOnMasterPlane = false;
			if(mCenterOnMasterPlane)
				img = Resources.Load("Textures/bt_target_red", typeof(Texture2D))as Texture2D;
			else if(GetMasterPlane()==null)
				img = Resources.Load("Textures/bt_target_off", typeof(Texture2D))as Texture2D;
			else
				img = Resources.Load("Textures/bt_target", typeof(Texture2D))as Texture2D;
			// The button texture is picked from the state: red while centering, off without a
			// master, normal otherwise.
			if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width-75, 0, img.width, img.height), img, mStyle01))
			{
				mCenterOnMasterPlane = !mCenterOnMasterPlane;
			}

			if(mDispPlanesInfo==eDisplayInfoState.No)
				img = Resources.Load("Textures/bt_info_off", typeof(Texture2D))as Texture2D;
			if(mDispPlanesInfo==eDisplayInfoState.Info)
				img = Resources.Load("Textures/bt_info0", typeof(Texture2D))as Texture2D;
			if(mDispPlanesInfo==eDisplayInfoState.MinimalInfo)
				img = Resources.Load("Textures/bt_info1", typeof(Texture2D))as Texture2D;
			if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width-75-75, 0, img.width, img.height), img, mStyle01))
			{
				// Adds one to the state's integer value; the check below turns 3 back into No.
				mDispPlanesInfo = (eDisplayInfoState)((int)mDispPlanesInfo+1);
				if((int)mDispPlanesInfo >= 3)
					mDispPlanesInfo = eDisplayInfoState.No;
			}

	        if(GetMasterPlane()!=null)
			{
				// The line button appears only when a master plane exists and toggles that plane's
				// line.
				if(GetMasterPlane()!=null && GetMasterPlane().isShowLine())
					img = Resources.Load("Textures/bt_line_on", typeof(Texture2D))as Texture2D;
				else
					img = Resources.Load("Textures/bt_line", typeof(Texture2D))as Texture2D;
				if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width-75-75-75, 0, img.width, img.height), img, mStyle01)&& GetMasterPlane()!=null)
				{
					GetMasterPlane().ShowLine(!GetMasterPlane().isShowLine());
				}
			}

			// The airport button is shown off, and its click is ignored, while centering holds,
			// since centering would pull the view away again.
			if(AirportExist(mAirport) && !mCenterOnMasterPlane)
				img = Resources.Load("Textures/bt_airport", typeof(Texture2D))as Texture2D;
			else
				img = Resources.Load("Textures/bt_airport_off", typeof(Texture2D))as Texture2D;
			if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width-75-75-75-75, 0, img.width, img.height), img, mStyle01)&& !mCenterOnMasterPlane)
			{
				SetUserPositionOnAirport(mAirport, true);
			}

			 GUI.color = Color.white;

			// The altitude slider is drawn only off Android and iPhone. VerticalSlider takes the
			// top value before the bottom one, so ZoomMax is at the top.
			if(Application.platform!=RuntimePlatform.Android && Application.platform!=RuntimePlatform.IPhonePlayer)
			{
				float v = GUI.VerticalSlider(new Rect(cGUIRatio.GetWidth()-20, (cGUIRatio.GetHeight()-500)/2,30,500), mAltitude, Settings.ZoomMax, Settings.ZoomMin);
				if(v != mAltitude)
				{
					mAltitude = v;
				}
			}

			if(mDispPlanesInfo == eDisplayInfoState.Info)
			{
				cPlaneList.DrawGUI();
			}
			else if(mDispPlanesInfo == eDisplayInfoState.MinimalInfo)
			{
				// Minimal info is drawn only for followed planes that still exist and for the
				// master plane.
				foreach(cFollowedPlane sp in mFollowedPlaneList)
				{
					if(sp.GetPlane() !=null)
						sp.GetPlane().DrawGUIMinimalViewInfo();
				}
				if(GetMasterPlane()!=null)
					GetMasterPlane().DrawGUIMinimalViewInfo();
			}

	        // These styles are shared with the settings panel and the contextual menu, which
	        // change their alignment and color. They are reset here before each use.
	        mStyleTextFollowedPilot.alignment = TextAnchor.UpperLeft;
	        mStyleTextFollowedPlane.alignment = TextAnchor.LowerRight;

	        Texture2D _pText = Resources.Load("Textures/cartoucheMasterPlane") as Texture2D;

	        GUI.color = Color.white;
	        GUI.DrawTexture(new Rect(0, 0, _pText.width, _pText.height),_pText);

	        // The master card's text is drawn grey (0.4) when there is no master plane.
	        mStyleTextFollowedPilot.normal.textColor = (GetMasterPlane()==null ?  new Color(0.4f,0.4f,0.4f): Color.white);
	        mStyleTextFollowedPlane.normal.textColor = (GetMasterPlane()==null ?  new Color(0.4f,0.4f,0.4f): Color.white);
	        GUI.Label(new Rect(7,5, _pText.width-14, _pText.height-10),mMasterPilot, mStyleTextFollowedPilot);
	        if(mMasterPlane!=null)
	            GUI.Label(new Rect(5,5, _pText.width-40, _pText.height-25),mMasterPlane.GetModel(), mStyleTextFollowedPlane);

	        img = Resources.Load("Textures/cartouchePlane") as Texture2D;
	        // Followed-plane cards start at y = 80. Each card moves the next one down by the
	        // height of the close-button texture that img holds at the end of the loop body.
	        int startInfo = 80;
			foreach(cFollowedPlane pl in mFollowedPlaneList)
			{
			
				img = Resources.Load("Textures/cartouchePlane") as Texture2D;
				GUI.color = Color.white;
				GUI.DrawTexture(new Rect(0, startInfo,img.width , img.height),img);
				mStyleTextFollowedPilot.normal.textColor = (pl.Exist() ?  Color.white: new Color(0.4f,0.4f,0.4f));
	            mStyleTextFollowedPlane.normal.textColor = (pl.Exist() ? Color.white : new Color(0.4f, 0.4f, 0.4f));
				GUI.Label(new Rect(7,startInfo+5, img.width-14, img.height-10),pl.mPilot, mStyleTextFollowedPilot);
				if(pl.Exist())
				{
					GUI.Label(new Rect(5,startInfo+5, img.width-25, img.height-25),pl.GetPlane().GetModel(), mStyleTextFollowedPlane);
				}
				GUI.color = Color.white;
				img = Resources.Load("Textures/bt_close") as Texture2D;
	            if (GUI.Button(new Rect(0+270, startInfo, img.width, img.height), img, mStyle01))
				{
					// The early return ends this draw pass right after the list is changed, so the
					// foreach does not go on over a modified ArrayList.
					RemovePlaneToFollow(pl.GetPlane());
					return;
				}

				startInfo+= img.height;

			}
			GUI.color = Color.white;

			if(mDispContextualSelectedPlaneMenu)
			{
				DrawGUIContextualSelectedPlaneMenu();
			}

	        // After the elapsed time passes the limit, a centered splash button is drawn. A click
	        // opens the full-version URL only on Android or iPhone, and only if the URL is not
	        // empty.
	        if (mElapsedTime > Settings.TimeFreeVersion)
	        {
	            img = Resources.Load("Textures/LiteVersionSplash", typeof(Texture2D)) as Texture2D;
	            if (GUI.Button(new Rect((cGUIRatio.GetWidth() - img.width) / 2, (cGUIRatio.GetHeight() - img.height) / 2, img.width, img.height), img, mStyle01) && Settings.GetUrlFullVersion() != string.Empty)
	            {
	                if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
	                {
	                    Application.OpenURL(Settings.GetUrlFullVersion());
	                }
	            }
	        }
        }

        // This banner is drawn in both the overlay and the settings panel. Like the splash, it
        // opens the URL only on mobile and only when a URL is set.
        img = Resources.Load("Textures/free_version", typeof(Texture2D)) as Texture2D;
        if (GUI.Button(new Rect((cGUIRatio.GetWidth() - img.width) / 2, cGUIRatio.GetHeight() - 50, img.width, img.height), img, mStyle01) && Settings.GetUrlFullVersion() != string.Empty)
        {
            if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            {
                Application.OpenURL(Settings.GetUrlFullVersion());
            }

        }

    }
    /// <summary>
    /// Closes itself and clears the selection when the selected plane is gone or inactive.
    /// Otherwise it draws a panel centered across the screen at y = 90, with the plane image, the
    /// pilot and the model. Each action button closes the menu and returns at once.
    /// </summary>
    public static void DrawGUIContextualSelectedPlaneMenu()
	{
        Texture2D img;
        int posy = 90;
        int posx;
        cPlane spl = GetSelectedPlane();
        if (spl == null || !spl.isActive())
		{
			UnSelectPlane();
			mDispContextualSelectedPlaneMenu = false;
			return;
		}
        
        Texture2D _pText = Resources.Load("Textures/CartoucheInfoPlane") as Texture2D;

        posx = (cGUIRatio.GetWidth() - _pText.width) / 2;
        GUI.DrawTexture(new Rect(posx, posy, _pText.width, _pText.height), _pText);

        img = GetImgByPlaneName(spl.GetModel());
        if(img!= null)
			GUI.DrawTexture(new Rect(posx+298, posy+15, img.width, img.height), img);

		mStyleTextFollowedPlane.alignment = TextAnchor.LowerLeft;
		mStyleTextFollowedPilot.normal.textColor = new Color(0.9f,0.9f,0.9f);
		mStyleTextFollowedPlane.normal.textColor = new Color(0.9f,0.9f,0.9f);
		GUI.Label(new Rect(posx+20,posy+30, 270, 50),spl.GetPilot(), mStyleTextFollowedPilot);
		GUI.Label(new Rect(posx+20,posy+30, 270, 50),spl.GetModel(), mStyleTextFollowedPlane);

		img = Resources.Load("Textures/bt_SetAsMasterPlane") as Texture2D;
		// The click counts only when this plane is not already the master. It is removed from the
		// followed list first, so the master is not also listed as followed.
		if ( GUI.Button(new Rect(posx+25, posy+165, img.width, img.height), img, mStyle01)&& GetMasterPlane() != spl)
        {
			RemovePlaneToFollow(spl);
            SetMasterPlane(spl);
            mDispContextualSelectedPlaneMenu = false;
			spl.Select(false);
			return;
        }
        // The follow and stop-follow buttons are hidden for the master plane. Only one of them
        // shows, depending on whether the plane is already followed.
        if (GetMasterPlane() != spl)
        {
			if(!IsPlaneToFollow(spl))
			{
				img = Resources.Load("Textures/bt_FollowThisPlane") as Texture2D;
				if (GUI.Button(new Rect(posx+250, posy+165, img.width, img.height), img, mStyle01))
				{
					if((GetMasterPlane()!=null && GetMasterPlane().GetPilot() != spl.GetPilot() ) || GetMasterPlane()==null)
					{
						AddPlaneToFollow(spl);
						mDispContextualSelectedPlaneMenu = false;
						spl.Select(false);
						return;
					}
				}
			}
			else
			{
				img = Resources.Load("Textures/bt_StopFollow") as Texture2D;
				if (GUI.Button(new Rect(posx+250, posy+165, img.width, img.height), img, mStyle01))
				{
					RemovePlaneToFollow(spl);
					mDispContextualSelectedPlaneMenu = false;
					spl.Select(false);
					return;
				}
			}
        }
        // An empty-label button in mStyle01, which has no background, covers a panel-sized area at
        // the top of the screen. A tap there closes the menu.
        _pText = Resources.Load("Textures/CartoucheInfoPlane") as Texture2D;
		posx = (cGUIRatio.GetWidth() - _pText.width) / 2;
		posy = 10;
		if (GUI.Button(new Rect(posx, posy, _pText.width, _pText.height), "", mStyle01))
		{

			mDispContextualSelectedPlaneMenu = false;
			spl.Select(false);
			return;
		}

    }


	/// <summary>
	/// Fills two tables. mPlaneModelList maps model keys to an image name and a category.
	/// mPlaneModelNameList maps feed names to model keys, and several feed names can share one key.
	/// Every model key given to AddModelName must already exist here, or the image and icon lookups
	/// throw.
	/// </summary>
	public static void BuildPlanesList()
	{
		mPlaneModelList = new Dictionary<string, cPlaneModel>();
		AddModel("Type 707","707", ePlaneModel.GrosPorteur);
		AddModel("Type 737-200","737-200",ePlaneModel.GrosPorteur);
		AddModel("Type 737-300","737-300",ePlaneModel.GrosPorteur);
		AddModel("Type 747","747",ePlaneModel.GrosPorteur);
		AddModel("Type 747-200","747-200",ePlaneModel.GrosPorteur);
		AddModel("Type 747-400","747-400",ePlaneModel.GrosPorteur);
		AddModel("Type 757-200","757-200",ePlaneModel.GrosPorteur);
		AddModel("Type 777-200","777-200",ePlaneModel.GrosPorteur);
		AddModel("Type 787","787",ePlaneModel.GrosPorteur);
		AddModel("Type A320","A320-familly",ePlaneModel.GrosPorteur);
		AddModel("Type A380", "A380", ePlaneModel.GrosPorteur);
		AddModel("Type A340-600","A340-600",ePlaneModel.GrosPorteur);
		AddModel("Type CRJ200","CRJ-200",ePlaneModel.GrosPorteur);
		AddModel("Type CRJ700","CRJ700-family",ePlaneModel.GrosPorteur);

		AddModel("Type A6E","A-6E",ePlaneModel.Chasseur);
		AddModel("Type A10","A-10",ePlaneModel.Chasseur);
		AddModel("Type A4","A4",ePlaneModel.Chasseur);
		AddModel("Type Alphajet","Alphajet",ePlaneModel.Chasseur);
		AddModel("Type B-1B","B-1B",ePlaneModel.Chasseur);
		AddModel("Type F14","f-14b",ePlaneModel.Chasseur);
		AddModel("Type F15","f15c",ePlaneModel.Chasseur);
		AddModel("Type F16","f16",ePlaneModel.Chasseur);
		AddModel("Type F18","f18",ePlaneModel.Chasseur);
		AddModel("Type Mig-15","MiG-15",ePlaneModel.Chasseur);
		AddModel("Type Mig-21","MiG-21bis",ePlaneModel.Chasseur);
		AddModel("Type Mig-29","MiG-29",ePlaneModel.Chasseur);
		AddModel("Type SeaHawk","seahawk",ePlaneModel.Chasseur);
		AddModel("Type SeaVixen","SeaVixen",ePlaneModel.Chasseur);
		AddModel("Type T4","T-4",ePlaneModel.Chasseur);
		AddModel("Type T50","T-50",ePlaneModel.Chasseur);
		AddModel("Type T38","T38",ePlaneModel.Chasseur);

		AddModel("Type B17","B-17",ePlaneModel.Bombardier);
		AddModel("Type B52","B-52F",ePlaneModel.Bombardier);
		AddModel("Type B247","Boeing-247",ePlaneModel.Bombardier);

		AddModel("Type A6M2","A6M2",ePlaneModel.ChasseurWW2);
		AddModel("Type AvroLancacter","Avro-Lancaster",ePlaneModel.ChasseurWW2);
		AddModel("Type P39","Bell-P-39",ePlaneModel.ChasseurWW2);
		AddModel("Type ME262","ME-262",ePlaneModel.ChasseurWW2);

		AddModel("Type TSR2","BAC-TSR2",ePlaneModel.Experimental);
		AddModel("Type ME262HG3","ME-262HGIII",ePlaneModel.Experimental);

		AddModel("Type Alouette2","Alouette-II",ePlaneModel.Helico);
		AddModel("Type Alouette3","Alouette-III",ePlaneModel.Helico);
		AddModel("Type Bell222","Bell-222X",ePlaneModel.Helico);
		AddModel("Type BO105","bo105",ePlaneModel.Helico);

		AddModel("Type Aerostar","Aerostar",ePlaneModel.JetPrive);
		AddModel("Type B1900","b1900d",ePlaneModel.JetPrive);
		AddModel("Type Beech99","beech99",ePlaneModel.JetPrive);
		AddModel("Type Seneca2","SenecaII",ePlaneModel.JetPrive);
		AddModel("Type Citation","Citation",ePlaneModel.JetPrive);
		AddModel("Type Citation-Bravo","Citation-Bravo",ePlaneModel.JetPrive);
		AddModel("Type Citation-X","CitationX",ePlaneModel.JetPrive);

		AddModel("Type C172","c172p",ePlaneModel.Monomoteur);
		AddModel("Type C182","c182",ePlaneModel.Monomoteur);

		AddModel("Type Tower","tower",ePlaneModel.TourDeControle);


		mPlaneModelNameList = new Dictionary<string, string>();
		AddModelName("707");
		AddModelName("737-200");
		AddModelName("737-300");
		AddModelName("747");
		AddModelName("747-8i","Type 747");
		AddModelName("boeing747-400-jw","Type 747");
		AddModelName("747-200");
		AddModelName("747-400");
		AddModelName("757-200");
		AddModelName("777-200");
		AddModelName("777-200ER","Type 777-200");
		AddModelName("787");
		AddModelName("A320-familly","Type A320");
		AddModelName("A320-iae","Type A320");
		AddModelName("A380");
		AddModelName("A340-600-Models","Type A340-600");
		AddModelName("CRJ700","Type CRJ700");
		AddModelName("CRJ200","Type CRJ200");

		AddModelName("A-6E","Type A6E");
		AddModelName("A-6E-model","Type A6E");
		AddModelName("A-10","Type A10");
		AddModelName("A-10-model","Type A10");
		AddModelName("A4","Type A4");
		AddModelName("Alphajet","Type Alphajet");
		AddModelName("B-1B","Type B-1B");
		AddModelName("f-14b","Type F14");
		AddModelName("f-14b-bs","Type F14");
		AddModelName("f15c","Type F15");
		AddModelName("f16","Type F16");
		AddModelName("f18","Type F18");
		AddModelName("MiG-15","Type Mig-15");
		AddModelName("MiG-21bis","Type Mig-21");
		AddModelName("MiG-29","Type Mig-29");
		AddModelName("seahawk","Type SeaHawk");
		AddModelName("SeaVixen","Type SeaVixen");
		AddModelName("sea-vixen-model","Type SeaVixen");
		AddModelName("T-4","Type T4");
		AddModelName("T-50","Type T50");
		AddModelName("T38","Type T38");

		AddModelName("B17","Type B17");
		AddModelName("B52","Type B52");
		AddModelName("Boeing-247","Type B247");
		
		AddModelName("A6M2","Type A6M2");
		AddModelName("Avro-Lancaster","Type AvroLancacter");
		AddModelName("Bell-P-39","Type P39");
		AddModelName("ME-262","Type ME262");
		
		AddModelName("BAC-TSR2","Type TSR2");
		AddModelName("ME-262HGIII","Type ME262HG3");
		
		AddModelName("Alouette-II","Type Alouette2");
		AddModelName("alouette","Type Alouette2");
		AddModelName("Alouette-III","Type Alouette3");
		AddModelName("Bell-222X","Type Bell222");
		AddModelName("bo105","Type BO105");
		
		AddModelName("Aerostar","Type Aerostar");
		AddModelName("Aerostar-700","Type Aerostar");
		AddModelName("b1900d","Type B1900");
		AddModelName("Beech99","Type Beech99");
		AddModelName("SenecaII","Type Seneca2");
		AddModelName("Citation","Type Citation");
		AddModelName("Citation-II","Type Citation");
		AddModelName("Citation-Bravo","Type Citation-Bravo");
		AddModelName("CitationX","Type Citation-X");
		AddModelName("Citation-X","Type Citation-X");
		
		AddModelName("c172p","Type C172");
		AddModelName("c172r","Type C172");
		AddModelName("c182","Type C182");
		AddModelName("c182rg","Type C182");
		AddModelName("c182rg-dpm","Type C182");

		AddModelName("atc-tower","Type Tower");

	}

    /// <summary>
    /// GUI.skin can be read only during GUI calls, so the text field styles are built here on the
    /// first draw, not in Init.
    /// </summary>
    public static void DrawGUISettings()
    {
		if(mStyleTextField==null)
		{
        mStyleTextField = new GUIStyle(GUI.skin.textField);
        mStyleTextField.alignment = TextAnchor.MiddleCenter;
        mStyleTextField.font = Resources.Load("Fonts/arialbd")as Font;
     }

        if(mStyleTextField2==null)
		{
        mStyleTextField2 = new GUIStyle(GUI.skin.textField);
        mStyleTextField2.alignment = TextAnchor.MiddleCenter;
				mStyleTextField2.font = Resources.Load("Fonts/ARIAL02")as Font;
		}
        Texture2D img;
		if(mGodMode)
			GUI.color = new Color(0.0f,0.5f,0.0f,1.0f);
		else
			GUI.color = Color.white;
        img = Resources.Load("Textures/settings", typeof(Texture2D)) as Texture2D;
        GUI.DrawTexture(new Rect(0, 0, img.width, img.height), img);

        
        GUI.color = Color.white;
		mStyleTextFollowedPlane.alignment = TextAnchor.MiddleCenter;
		mStyleTextFollowedPlane.normal.textColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);

		GUI.Label(new Rect(171, 0+80, 492+251, 20), (mFreeLimitedVersion ? "Free Version":"Full Version"), mStyleTextFollowedPlane);

		GUI.Label(new Rect(171, 0+90, 492+251, 20), Settings.Version, mStyleTextFollowedPlane);
		
		int startx = 265;
		int starty = 120;
		mStyleTextFollowedPilot.alignment = TextAnchor.MiddleLeft;
		mStyleTextFollowedPilot.normal.textColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		GUI.Label(new Rect(startx,starty, 200, 30), "Master Pilot", mStyleTextFollowedPilot);

        GUI.SetNextControlName("Pilot");
		// The pilot name is taken from the field on every draw but saved only when something else
		// calls SaveSettings, such as closing the panel.
		mMasterPilot= GUI.TextField(new Rect(startx+200, starty, 350, 35),mMasterPilot, mStyleTextField);


		startx = 265;
		starty = 160;
		mStyleTextFollowedPilot.alignment = TextAnchor.MiddleLeft;
		mStyleTextFollowedPilot.normal.textColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		GUI.Label(new Rect(startx,starty, 200, 30), "OACI Airport", mStyleTextFollowedPilot);

		mStyleTextFollowedPlane.alignment = TextAnchor.LowerLeft;
		if(mFreeLimitedVersion)
			GUI.Label(new Rect(startx,starty+9, 200, 30), "Not editable in Free version", mStyleTextFollowedPlane);
		// The airport field is tinted red while its text is not a known airport code.
		if(!AirportExist(mAirport))
			GUI.color = new Color(0.6f,0,0,1.0f);
		string tmpAirport = GUI.TextField(new Rect(startx+200, starty, 350, 35),mAirport, mStyleTextField);
        // Input is uppercased and cut to four characters, so a fifth typed character is dropped at
        // once.
        tmpAirport = tmpAirport.ToUpper();
        if (tmpAirport.Length > 4)
            tmpAirport = tmpAirport.Substring(0, 4);
		// Typing one special code turns god mode on and the other turns it off. Either way the
		// field goes back to the default airport.
		if(tmpAirport=="#GOD" && !mGodMode)
		{
			mGodMode =!mGodMode;
			tmpAirport = Settings.DefaultAirport;
			cEvents.OnGodModeChange(mGodMode);
		}
		if(tmpAirport=="#NOT" && mGodMode)
		{
			mGodMode =!mGodMode;
			tmpAirport = Settings.DefaultAirport;
			cEvents.OnGodModeChange(mGodMode);
		}
		GUI.color = Color.white;
		// Partial text is kept in mAirport as typed, but the position is saved and moved only when
		// the new text is a known code. In the free version even a valid code is replaced by the
		// default.
		bool modify = (tmpAirport != mAirport);
		mAirport = tmpAirport;
		if(modify && AirportExist(mAirport) )
		{
			if(mFreeLimitedVersion)
				mAirport = Settings.DefaultAirport;
			SaveSettings();
			SetUserPositionOnAirport(mAirport,true);
		}

		img = Resources.Load("Textures/bt_default", typeof(Texture2D))as Texture2D;
		// The default button is drawn only when the airport differs from the default. && stops the
		// button from being created otherwise.
		if(mAirport != Settings.DefaultAirport && GUI.Button(new Rect(startx+200+350+5, starty, img.width, img.height), img, mStyle01))
		{
			mAirport = Settings.DefaultAirport;
			SaveSettings();
			SetUserPositionOnAirport(mAirport,true);
		}
		startx = 265;
		starty = 200;
		mStyleTextFollowedPilot.alignment = TextAnchor.MiddleLeft;
		mStyleTextFollowedPilot.normal.textColor = new Color(0.1f, 0.1f, 0.1f, 1.0f);
		GUI.Label(new Rect(startx,starty, 200, 30), "Map Server", mStyleTextFollowedPilot);
		
		// The server field turns red while the data load state is Error.
		if(cFlightgearData.mLoadState_Xml == eDataLoadState.Error)
			GUI.color  = new Color(0.6f,0,0,1.0f);
        string tmpmap = GUI.TextField(new Rect(startx + 200, starty, 350, 35), mMapServer, mStyleTextField);
		GUI.color = Color.white;
		modify = (tmpmap != mMapServer);
		mMapServer = tmpmap;
		// Each keystroke that changes the server text saves the settings.
		if(modify)
		{
			SaveSettings();
		}
		if(mMapServer != Settings.FlightgearMapServer)
		{
			img = Resources.Load("Textures/bt_default", typeof(Texture2D))as Texture2D;
			// The reset to the default server is not saved here; it is saved when the panel is
			// closed.
			if(GUI.Button(new Rect(startx+200+350+5, starty, img.width, img.height), img, mStyle01))
			{
				mMapServer =  Settings.FlightgearMapServer;
			}
		}
        DrawGUISettings_Provider();
        DrawGUISettings_Cache();

		if(Settings.UseMeterInsteadFoot)
		{
			img = Resources.Load("Textures/unit_meters", typeof(Texture2D))as Texture2D;
		}
		else
		{
			img = Resources.Load("Textures/unit_foot", typeof(Texture2D))as Texture2D;
		}
		// Toggles meters and feet and saves the choice at once. With starty at 200 here, the
		// button sits at (435, 680).
		if (GUI.Button(new Rect(startx+170, starty+480, img.width, img.height), img, mStyle01))
		{
			Settings.UseMeterInsteadFoot = !Settings.UseMeterInsteadFoot;
			SaveSettings();
		}


        img = Resources.Load("Textures/bt_settings", typeof(Texture2D))as Texture2D;
        // Same position as the open button in DrawGUI. Closing the panel always saves the
        // settings.
        if (GUI.Button(new Rect(cGUIRatio.GetWidth() - img.width, 0, img.width, img.height), img, mStyle01))
        {
			mDispSettings = false;
			SaveSettings();

        }

    }
    /// <summary>
    /// Four provider buttons are stacked 35 pixels apart from y = 287, and the current one uses its
    /// "_on" texture. pr is the provider entry chosen when the method starts, and the key editor
    /// below reads and writes it.
    /// </summary>
    public static void DrawGUISettings_Provider()
    {
        int startx;
        int starty;
        Texture2D img;

        startx = 253;
        img = Resources.Load("Textures/cartoucheMapsProvider", typeof(Texture2D)) as Texture2D;
        GUI.DrawTexture(new Rect(startx, 260, img.width, img.height), img);

        cProvider pr = cStaticMaps.mProviders[(int)cMapsLogic.mMapsProvider];
        startx = 262;
        starty = 260 + 27;
        if (cMapsLogic.mMapsProvider == eProvider.GoogleMaps)
		{
			img = Resources.Load("Textures/bt_provider_GoogleMaps_on", typeof(Texture2D))as Texture2D;
		}
		else
		{
			img = Resources.Load("Textures/bt_provider_GoogleMaps", typeof(Texture2D))as Texture2D;
		}
		if (GUI.Button(new Rect(startx, starty, img.width, img.height), img, mStyle01))
		{
			cMapsLogic.mMapsProvider =  eProvider.GoogleMaps;
			SaveSettings();
		}
        starty += 35;

        if (cMapsLogic.mMapsProvider == eProvider.GoogleMapsKey)
        {
			img = Resources.Load("Textures/bt_provider_GoogleMapsKey_on", typeof(Texture2D))as Texture2D;
        }
        else
        {
			img = Resources.Load("Textures/bt_provider_GoogleMapsKey", typeof(Texture2D))as Texture2D;
        }
        if (GUI.Button(new Rect(startx, starty, img.width, img.height), img, mStyle01)) // MapsProvider.GoogleMapsKey
        {
			cMapsLogic.mMapsProvider =  eProvider.GoogleMapsKey;
			SaveSettings();
        }

		starty+= 35;
        if (cMapsLogic.mMapsProvider == eProvider.VirtualEarth)
        {
			img = Resources.Load("Textures/bt_provider_VirtualEarth_on", typeof(Texture2D))as Texture2D;
        }
        else
        {
			img = Resources.Load("Textures/bt_provider_VirtualEarth", typeof(Texture2D))as Texture2D;
        }
        if (GUI.Button(new Rect(startx, starty, img.width, img.height), img, mStyle01))
        {
            cMapsLogic.mMapsProvider = eProvider.VirtualEarth;
            // Choosing this provider sets its key back to the value from Settings.
            cProvider p = cStaticMaps.mProviders[(int)eProvider.VirtualEarth];
			p.SetKey(Settings.KeyForVirtualEarth);
			SaveSettings();
        }

		starty+= 35;
        if (cMapsLogic.mMapsProvider == eProvider.Nokia)
        {
			img = Resources.Load("Textures/bt_provider_Nokia_on", typeof(Texture2D))as Texture2D;
        }
        else
        {
			img = Resources.Load("Textures/bt_provider_Nokia", typeof(Texture2D))as Texture2D;
        }
        if (GUI.Button(new Rect(startx, starty, img.width, img.height), img, mStyle01))
        {
            cMapsLogic.mMapsProvider = eProvider.Nokia;
			SaveSettings();
        }

        startx = 442;
        starty = 287;
        mStyleTextExplanation.alignment =  TextAnchor.UpperCenter;
        mStyleTextExplanation.wordWrap = true;

        switch (cMapsLogic.mMapsProvider)
        {
            case eProvider.GoogleMaps:
                GUI.Label(new Rect(startx, starty, 360, 140), "Use free Google Maps API\nLimitation to 2500 requests/day\nNo need key but so limited.", mStyleTextExplanation);
                break;
            case eProvider.GoogleMapsKey:
                GUI.Label(new Rect(startx, starty, 360, 140), "Use Google Maps API - Limitation to 25000 requests/day\nTo obtain a FREE key: In your google account, activ 'Static Maps API' in your API Console.", mStyleTextExplanation);
                mStyleTextExplanation.alignment = TextAnchor.UpperLeft;
                GUI.Label(new Rect(startx, starty + 85 + 2, 50, 30), "Key", mStyleTextExplanation);
                // While the user is not editing, the field is refilled from the provider's key on
                // every draw. The first keystroke that changes it sets the edit flag, tints the
                // field red and shows the validate button. Validating hands the key to the
                // provider, clears the flag and saves.
                if (!mKeyForGoogleIsInEditionByUser)
                    mKeyForGoogle = pr.GetKey();

                if(mKeyForGoogleIsInEditionByUser)
                    GUI.color = new Color(0.5f,0.0f,0.0f,1.0f);
                string newkey = GUI.TextField(new Rect(startx + 30, starty + 85, 335, 25), mKeyForGoogle, mStyleTextField2);
                if (newkey !=mKeyForGoogle)
                    mKeyForGoogleIsInEditionByUser = true;
                mKeyForGoogle = newkey;
                GUI.color = Color.white;
                img = Resources.Load("Textures/bt_provider_ValidKey", typeof(Texture2D))as Texture2D;

                if (mKeyForGoogleIsInEditionByUser && GUI.Button(new Rect(startx + 30, starty + 85 + 27, img.width, img.height), img, mStyle01))
                {
                    pr.SetKey(mKeyForGoogle);
                    mKeyForGoogleIsInEditionByUser = false;
					SaveSettings();
                }
                break;
            case eProvider.VirtualEarth:
                GUI.Label(new Rect(startx, starty, 360, 140), "Use Bing Maps API (Virtual Earth-Microsoft)\nNo need key.", mStyleTextExplanation);
                break;
            case eProvider.Nokia:
                GUI.Label(new Rect(startx, starty, 360, 140), "Use Nokia Maps API\nNo need key.\n", mStyleTextExplanation);
                mStyleTextExplanation.alignment = TextAnchor.UpperLeft;
                break;
        }

    }
    public static void DrawGUISettings_Cache()
    {
        int startx, starty;
        Texture2D img;

        startx = 253;
        starty = 495;
        img = Resources.Load("Textures/cartoucheCacheDisk", typeof(Texture2D)) as Texture2D;
        GUI.DrawTexture(new Rect(startx, 462, img.width, img.height), img);
        mStyleTextExplanation.alignment = TextAnchor.UpperCenter;

        startx = 265;
        // Integer division gives whole megabytes. For example, 5,500,000 bytes shows as 5.
        int s = (int)(cCacheFile.GetTotalUsedSize() / (1024 * 1024));
        GUI.Label(new Rect(startx, starty, 540, 80), "Actualy you use " + s + "Mo\nAutorized in Free version: " + Settings.MaxMegaNumberForCacheFreeVersion + "Mo\nAutorized in Full version: " + Settings.MaxMegaNumberForCache + "Mo\nThere is " + cCacheFile.GetItemCount() + " Textures in cache.", mStyleTextExplanation);
        GUI.Label(new Rect(startx, starty+70, 540, 80), "You can clear cache for application reload maps from Maps Provider.", mStyleTextExplanation);

        startx = 460;

        starty = 582;

        img = Resources.Load("Textures/bt_cache_Clear", typeof(Texture2D)) as Texture2D;
        // Clearing here needs no confirmation, and the same clear runs on its own in Process when
        // the size limit is exceeded.
        if (GUI.Button(new Rect(startx, starty, img.width, img.height), img, mStyle01))
        {
            cCacheFile.ClearCache();
        }
    }
}
