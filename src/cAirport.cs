/*
 * Holds an airport's mOaci code with its latitude and longitude as plain public fields.
 */
using UnityEngine;
using System.Xml.Serialization;

public class cAirport 
{
    public string mOaci;
    public double mLat; 
    public double mLng;
    
    public cAirport(string oaci, double lat, double lng)
    {
        mOaci = oaci;
        mLat = lat;
        mLng = lng;
    }
}
