/*
 * Holds the program's tunable values as static fields that other code reads, plus one helper that
 * picks the store page for the full version according to the platform the program is running on.
 */
using System;
using UnityEngine;

public class Settings
{
	/// <summary>
	/// Because this is a const, its value is fixed into each place that reads it when that code is
	/// compiled, so changing it needs a rebuild rather than an assignment at run time.
	/// </summary>
	public const bool IS_FREE_LIMITED_VERSION = true;
	/// <summary>
	/// 900 seconds is 15 minutes.
	/// </summary>
	public static float TimeFreeVersion = 900;	//En secondes



	public static string	Version						= "V1.1 (c)DormeZo";
	public static string	EndAddress					= "/fg_server_xml.cgi?mpserver01.flightgear.org:5001";

	public static float		TimeBetweenPool				= 1.0f;		//En secondes

	/// <summary>
	/// This is the limit for the full version, and the free version has its own value on the next
	/// line.
	/// </summary>
	public static int		MaxPlaneToFollow			= 5;
	public static int		MaxPlaneToFollowFreeVersion	= 1;

	public static bool 		UseMeterInsteadFoot				= true;

	public static int		MaxMegaNumberForCache						= 1024;
	public static int		MaxMegaNumberForCacheFreeVersion			= 5;

	public static string	FlightgearMapServer			= "http://mpmap01.flightgear.org";
	public static string	DefaultAirport				= "KSFO";

	public static string	KeyForVirtualEarth			= "YOUR_VIRTUAL_EARTH_KEY";
	public static string	KeyForGoogleMaps			= "YOUR_GOOGLE_MAPS_KEY";

	public static int		StartAltitude				= 30000;

	public static int		ZoomMin						= 10500;		//zoom max from mouse
	public static int		ZoomMax						= 1500000;		//zoom min from mouse

	public static float		TimeMsgError				= 4.0f;
	public static float		TimeMsgVersion				= 5;
	public static float		TimeMsgFirst				= 5;

	public static string	UrlFullVersionIOS		= "http://itunes.apple.com/us/app/flightgear-map-pro/id552253436?l=fr&ls=1&mt=8";
	public static string	UrlFullVersionAndroid	= "https://play.google.com/store/apps/details?id=com.dormezo.FlightgearMapPro&feature=search_result#?t=W251bGwsMSwyLDEsImNvbS5hZGRpbmdsaWdodC5GbGlnaHRnZWFyTWFwUHJvIl0.";



	/// <summary>
	/// Returns the iOS store page on iPhone players and the Android store page on Android. On any
	/// other platform, including the editor, it returns an empty string, so callers must handle
	/// that case.
	/// </summary>
	public static string GetUrlFullVersion()
	{
		switch (Application.platform)
		{
			case RuntimePlatform.IPhonePlayer:
				return UrlFullVersionIOS;
			case RuntimePlatform.Android:
				return UrlFullVersionAndroid;
		}
		return string.Empty;
	}
}
