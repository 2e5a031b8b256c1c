/*
 * Builds keyless static-map URLs. The constructor loads the saved XML settings or writes defaults
 * with no key. BuildURL fills the stored template's coordinates, zoom and square size, and routes
 * the request through a proxy page in the web player.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Xml.Serialization;

public class cProvider_Nokia : cProvider
{


    //Provider
    //=====================================================
    private const eProvider PROVIDER = eProvider.Nokia;

    //Key
    //=====================================================
    //  Not needed
    //=====================================================
    private const string KEY = "";

    //TemplateUrl
    //=====================================================
    private const string TemplateUrl = "http://m.nokia.me/?c=#LAT,#LNG&nord&sb=mk&t=1&w=#WIDTH&h=#HEIGHT&nodot&nocp&z=#ZOOM";

    ///////////////////////////////////////////////////
    //
    // cProvider_Nokia
    //
    ///////////////////////////////////////////////////

    public cProvider_Nokia()
        : base(PROVIDER, false)
    {

        //Init
        if (Init() == false)
        {
            // This runs only when no settings file exists yet, and after that the saved template
            // wins over the constant.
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
        // Width and height both take size, so with size 300 the template yields w=300&h=300. There
        // is no key step, so a saved template containing #KEY keeps that text.
        vURL = vURL.Replace("#HEIGHT", string.Empty + size);

        //Web player
        if (Application.isWebPlayer)
        {
            // Escaping stops the map URL's & separators from splitting the proxy's own query.
            return "http://proxy.example/A/test.php?url=" + WWW.EscapeURL(vURL);
        }

        //Return the url
        return vURL;

    }

}
