/*
 * Remembers a followed plane by pilot name and looks it up again in cPlaneList on every GetPlane
 * or Exist call, so the result follows the current list.
 */
using UnityEngine;

public class cFollowedPlane
{
    private cPlane mPlane;
    public string mPilot;

    public cFollowedPlane(string pilot)
    {
        mPilot = pilot;
        mPlane = cPlaneList.GetPlaneByPilot(mPilot);
    }

    public cPlane GetPlane()
    {
        mPlane = cPlaneList.GetPlaneByPilot(mPilot);
        return mPlane;
    }

    public bool Exist()
    {
        mPlane = cPlaneList.GetPlaneByPilot(mPilot);    
        return mPlane != null;
    }
}
