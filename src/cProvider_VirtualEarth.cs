/*
 * Builds keyed aerial map URLs in which the coordinates and zoom sit in the path rather than the
 * query. The constructor loads this provider's saved XML settings or writes defaults. BuildURL
 * fills the stored template and adds the key, because the base is built with useKey true.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

public class cProvider_VirtualEarth : cProvider
{

    //Provider
    //=====================================================
    private const eProvider PROVIDER = eProvider.VirtualEarth;

    //Key
    //=====================================================
    // https://www.bingmapsportal.com/
    //=====================================================

    private const string KEY = "";

    //TemplateUrl
    //=====================================================
    private const string TemplateUrl = "http://dev.virtualearth.net/REST/v1/Imagery/Map/Aerial/#LAT,#LNG/#ZOOM?mapSize=#WIDTH,#HEIGHT&key=#KEY";

    ///////////////////////////////////////////////////
    //
    // cProvider_VirtualEarth
    //
    ///////////////////////////////////////////////////

    public cProvider_VirtualEarth()
        : base(PROVIDER, true)
    {

        //Init
        if (Init() == false)
        {
            // Defaults are written only when no settings file exists, and the key must later come
            // from SetKey, which saves it to the same file.
            BuildDefaultSettings(string.Empty, TemplateUrl);
        }

    }

    ///////////////////////////////////////////////////
    //
    // Build URL
    //
    ///////////////////////////////////////////////////

    public override string BuildURL(double lat, double lng, int zoom, int size)
    {

        //Validate initialzation
        if (mHaveBeenInitialized == false)
        {
            Init();
        }

        //Create URL
        string vURL = mSettings.TemplateUrl;

        //Add info
        vURL = vURL.Replace("#LAT", lat.ToString(CultureInfo.InvariantCulture));
        vURL = vURL.Replace("#LNG", lng.ToString(CultureInfo.InvariantCulture));
        vURL = vURL.Replace("#ZOOM", string.Empty + zoom);
        vURL = vURL.Replace("#WIDTH", string.Empty + size);
        // With lat 47.6, lng -122.3, zoom 10 and size 400, the path becomes 47.6,-122.3/10 and the
        // query becomes mapSize=400,400.
        vURL = vURL.Replace("#HEIGHT", string.Empty + size);

        //Key
        if (mUseKey)
        {
            // Concatenating with string.Empty turns a null key into an empty value.
            vURL = vURL.Replace("#KEY", string.Empty + mSettings.Key);
        }

        //Web player
        if (Application.isWebPlayer)
        {
            return "http://proxy.example/A/test.php?url=" + WWW.EscapeURL(vURL);
        }

        //Return the url
        return vURL;

    }

}
