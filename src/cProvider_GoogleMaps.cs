/*
 * Builds satellite static-map request URLs for one provider, with or without a key. The
 * constructor first picks the settings identity, then loads the saved XML settings or writes
 * defaults. BuildURL fills the stored template's placeholders and, in the web player, wraps the
 * result for a proxy page.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

public class cProvider_GoogleMaps : cProvider
{

    //Provider
    //=====================================================
    private const eProvider PROVIDER = eProvider.GoogleMaps;

    //Key
    //=====================================================
    //  http://developers.google.com/maps/
    //=====================================================
    private const string KEY = "";

    //TemplateUrl
    //=====================================================
    private const string TemplateUrl = "http://maps.googleapis.com/maps/api/staticmap?center=#LAT,#LNG&zoom=#ZOOM&size=#WIDTHx#HEIGHT&sensor=false&maptype=satellite";
    /// <summary>
    /// This is the same request as TemplateUrl plus a key parameter, and it is chosen only when the
    /// constructor gets useKey.
    /// </summary>
    private const string TemplateUrlKey = "http://maps.googleapis.com/maps/api/staticmap?center=#LAT,#LNG&zoom=#ZOOM&size=#WIDTHx#HEIGHT&sensor=false&maptype=satellite&key=#KEY";

    ///////////////////////////////////////////////////
    //
    // cProvider_GoogleMaps
    //
    ///////////////////////////////////////////////////

    public cProvider_GoogleMaps(bool useKey)
        : base(PROVIDER, useKey)
    {

        //Key
        if (useKey)
        {
            // This runs before Init because the settings file name comes from the provider value,
            // so keyed and keyless use keep separate files.
            SetProvider(eProvider.GoogleMapsKey);
        }

        //Saved settings win over the defaults; they are only written when no file exists
        if (Init())
        {
            return;
        }

        //Default settings
        if (useKey)
        {
            BuildDefaultSettings(string.Empty, TemplateUrlKey);
        }
        else
        {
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
        // Width and height both take size, so #WIDTHx#HEIGHT becomes 512x512 for size 512. For
        // example, lat 48.5, lng 2.25, zoom 15 and size 512 give
        // center=48.5,2.25&zoom=15&size=512x512.
        vURL = vURL.Replace("#WIDTH", string.Empty + size);
        vURL = vURL.Replace("#HEIGHT", string.Empty + size);

        //Key
        if (mUseKey)
        {
            // A null key concatenates as an empty string, which leaves key= with no value.
            vURL = vURL.Replace("#KEY", string.Empty + mSettings.Key);
        }

        //Web player
        if (Application.isWebPlayer)
        {
            // Escaping keeps the map URL's own ? and & inside the proxy's url parameter instead of
            // splitting it.
            return "http://proxy.example/A/test.php?url=" + WWW.EscapeURL(vURL);
        }

        //Return the url
        return vURL;

    }

}
