/*
 * Builds keyed satellite static-map URLs. The constructor loads this provider's saved XML settings
 * or, when no file exists, writes defaults holding the KEY constant and the template. BuildURL
 * then fills the stored template, so after the first run the saved file, not the constants,
 * decides the URL.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

public class cProvider_MapRequest : cProvider
{

    //Provider
    //=====================================================
    private const eProvider PROVIDER = eProvider.MapRequest;

    //Key
    //=====================================================
    //  https://developer.mapquest.com/plan_purchase/steps/business_edition/business_edition_free/register
    //=====================================================
    private const string KEY = "YOUR_MAPQUEST_KEY";

    //TemplateUrl
    //=====================================================
    private const string TemplateUrl = "http://www.mapquestapi.com/staticmap/v3/getmap" +
                                       "?key=#KEY" +
                                       "&size=#WIDTH,#HEIGHT" +
                                       "&zoom=#ZOOM" +
                                       "&center=#LAT,#LNG" +
                                       "&type=sat" +
                                       "&scalebar=false";



    ///////////////////////////////////////////////////
    //
    // cProvider_MapRequest
    //
    ///////////////////////////////////////////////////

    public cProvider_MapRequest()
        : base(PROVIDER, true)
    {

        //Init
        if (Init() == false)
        {
            // This runs only on the first run, and the saved file holds the key given here until a
            // later SetKey call overwrites it and saves again.
            BuildDefaultSettings(KEY, TemplateUrl);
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
            // Init sets the flag on both of its paths, so once the constructor has run this call
            // is skipped.
            Init();
        }

        //Create URL
        string vURL = mSettings.TemplateUrl;

        //Add info
        vURL = vURL.Replace("#LAT", lat.ToString(CultureInfo.InvariantCulture));
        // Numbers are written with a dot whatever the culture, as 41.5.
        vURL = vURL.Replace("#LNG", lng.ToString(CultureInfo.InvariantCulture));
        vURL = vURL.Replace("#ZOOM", string.Empty + zoom);
        vURL = vURL.Replace("#WIDTH", string.Empty + size);
        // With size 256 the template's size=#WIDTH,#HEIGHT becomes size=256,256, and zoom goes in
        // as a plain integer.
        vURL = vURL.Replace("#HEIGHT", string.Empty + size);

        //Key
        if (mUseKey)
        {
            // This template puts the key first, and a null key becomes an empty string through the
            // concatenation.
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
