/*
 * Static handlers that turn notifications into actions. New server data rebuilds the plane list,
 * and a clicked plane is logged and then selected. Load failures and the follow limit open timed
 * message boxes, and switching god mode on unlocks the full version.
 */
using UnityEngine;
using System.Xml.Serialization;

public class cEvents 
{
    public cEvents()
    {

    }

    public static void OnNewFlightgearData(cXmlDesc xmlDesc)
    {
        cPlaneList.BuildPlaneList(xmlDesc);
    }

    public static void OnPlaneCliqued(cPlane pl)
    {
        Debug.Log("Picked Plane: " + pl.GetPilot());
        cMainLogic.SelectPlane(pl);
    }

    public static void OnLoadMapError()
    {
        cMessageBox.Open("Maps Web download error\nMay be a maps provider limit per day exceeded, or bad key, bad network.....", Settings.TimeMsgError);
    }
   
    public static void OnLoadMapXmlError()
    {
        cMessageBox.Open("Flightgear Maps Server does not respond\n" + cMainLogic.mMapServer, Settings.TimeMsgError);
    }

    /// <summary>
    /// Only the true case acts; turning god mode off leaves the provider key and
    /// mFreeLimitedVersion unchanged.
    /// </summary>
    public static void OnGodModeChange(bool newGodMode)
    {
        if (newGodMode)
        {
            cStaticMaps.mProviders[1].SetKey(Settings.KeyForGoogleMaps);

            cMainLogic.mFreeLimitedVersion = false;
        }
    }

    public static void OnTooMutchPlaneToFollow()
    {
        cMessageBox.Open("Number of plane to follow is limited:\nFree version: " + Settings.MaxPlaneToFollowFreeVersion+"\nFull version: "+Settings.MaxPlaneToFollow, Settings.TimeMsgVersion);
    }
}
