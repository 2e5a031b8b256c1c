/*
 * Builds keyless satellite static-map URLs from a template kept in a per-provider XML settings
 * file. The constructor loads that file or writes defaults on the first run. BuildURL substitutes
 * the placeholders into whatever template the file holds.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

public class cProvider_ViaMichelin : cProvider
{

    //Provider
    //=====================================================
    private const eProvider PROVIDER = eProvider.ViaMichelin;

    //Key
    //=====================================================
    //  https://developer.viamichelin.com/en-us/get/api
    //=====================================================
    private const string KEY = "";

    //TemplateUrl
    //=====================================================
    private const string TemplateUrl = "http://maps.googleapis.com/maps/api/staticmap?center=#LAT,#LNG&zoom=#ZOOM&size=#WIDTHx#HEIGHT&sensor=false&maptype=satellite";

    ///////////////////////////////////////////////////
    //
    // cProvider_ViaMichelin
    //
    ///////////////////////////////////////////////////

    public cProvider_ViaMichelin()
        : base(PROVIDER, false)
    {

        //Init
        if (Init() == false)
        {
            // This is reached only when Init found no file, and writing the file here means later
            // runs load the saved template instead.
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
            // Init sets the flag on both of its paths, so once the constructor has run this call
            // is skipped.
            Init();
        }

        //Create URL
        string vURL = mSettings.TemplateUrl;

        //Add info
        vURL = vURL.Replace("#LAT", lat.ToString(CultureInfo.InvariantCulture));
        // The decimal separator is a dot whatever the culture.
        vURL = vURL.Replace("#LNG", lng.ToString(CultureInfo.InvariantCulture));
        vURL = vURL.Replace("#ZOOM", string.Empty + zoom);
        vURL = vURL.Replace("#WIDTH", string.Empty + size);
        // For example, lat 45.75, lng 4.85, zoom 12 and size 640 give
        // center=45.75,4.85&zoom=12&size=640x640.
        vURL = vURL.Replace("#HEIGHT", string.Empty + size);

        //Web player
        if (Application.isWebPlayer)
        {
            // In the web player the request goes through a proxy page, with the full map URL
            // escaped into its url parameter.
            return "http://proxy.example/A/test.php?url=" + WWW.EscapeURL(vURL);
        }

        //Return the url
        return vURL;

    }


}
