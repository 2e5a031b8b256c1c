/*
 * Maps a server document, read with XmlSerializer, onto objects: an fg_server root with a
 * pilot_cnt attribute and one cPlaneDesc per marker element. cPlaneList finds markers by callsign
 * through the two lookup methods, and DrawGUI prints a raw listing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;

[XmlRoot(ElementName = "fg_server")]
public class cXmlDesc
{
		[XmlAttribute(AttributeName = "pilot_cnt")]
		public string 	mPilotCount;
		
		[XmlElement(ElementName = "marker")]
		public	List<cPlaneDesc>	mPlanesDesc;


				public void Destroy()
				{
				}
		
				/// <summary>
				/// Linear search by exact callsign.
				/// </summary>
				public	bool	ContainPilot(string pilot)
				{
						foreach(cPlaneDesc planeDesc in mPlanesDesc)
						{
								if(planeDesc.callsign == pilot)
								{
										return true;
								}
						}
						
						return false;
				}

				/// <summary>
				/// Returns the first marker with that callsign, or null when none matches.
				/// </summary>
				public	cPlaneDesc	GetPlaneDescByPilot(string pilot)
				{
						foreach(cPlaneDesc planeDesc in mPlanesDesc)
						{
								if(planeDesc.callsign == pilot)
								{
										return planeDesc;
								}
						}
						
						return null;
				}
				
				public void DrawGUI()
				{
						int	x = 0;
						int	y = 50;
						
						GUI.Label(new Rect(x, y, 200, 20), "pilot_cnt=" + mPilotCount);
						y += 20;	

						GUI.Label(new Rect(x, y, 200, 20), "marker Count=" + mPlanesDesc.Count);
						y += 20;
						
						foreach(cPlaneDesc planeDesc in mPlanesDesc)
						{
								GUI.Label(new Rect(x, y, 200, 20), planeDesc.callsign + "  " + planeDesc.model);
								y += 15;
						}
				}
				
		}
	

public class cPlaneDesc
{
		
		[XmlAttribute(AttributeName = "callsign")]
		public string	callsign = string.Empty;

		[XmlAttribute(AttributeName = "server_ip")]
		public string	server_ip = string.Empty;

		[XmlAttribute(AttributeName = "model")]
		public string	model = string.Empty;
		
		/// <summary>
		/// Numeric values stay strings. The "0" defaults keep cPlane's invariant-culture parsing
		/// working when an attribute is absent.
		/// </summary>
		[XmlAttribute(AttributeName = "lat")]
		public string	lat = "0";
		
		[XmlAttribute(AttributeName = "lng")]
		public string	lng = "0";

		[XmlAttribute(AttributeName = "alt")]
		public string	alt = "0";
		
		[XmlAttribute(AttributeName = "heading")]
		public string	heading = "0";
		
		[XmlAttribute(AttributeName = "pitch")]
		public string	pitch = "0";
		
		[XmlAttribute(AttributeName = "roll")]
		public string	roll = "0";

		/// <summary>
		/// Having no Xml attribute, this public field is mapped by XmlSerializer to a child element
		/// named marker.
		/// </summary>
		public string	marker = string.Empty;


				public void Destroy()
				{
				}
		
				
}
