/*
 * Holds every live cPlane in one static list and applies per-frame processing, picking, selection
 * and icon resets across all of them. BuildPlaneList syncs the list with each parsed cXmlDesc,
 * matching planes to markers by callsign. Init must run before any other call.
 */
using System.Collections;
using UnityEngine;


public class cPlaneList
{
		static	ArrayList	mPlanes;


		public	cPlaneList()
		{
				
		}
		
				public    static void	Init()
				{
						mPlanes = new ArrayList();
				}
		
				public	static	void	ProcessAllPlanes()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.Process();
						}
				}
		
				/// <summary>
				/// Snaps each plane's current coordinates to its descriptor, skipping the eased
				/// approach.
				/// </summary>
				public	static	void	PlaceAllPlanesDirectly()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.ComputePosition(true);
						}
				}

				
				public	static	void	BuildPlaneList(cXmlDesc xmlDesc)
				{
						// Walking backwards lets RemoveAt drop items without skipping the next
						// one.
						for(int i = mPlanes.Count - 1; i >= 0 ; i--)
						{
								cPlane	plane = mPlanes[i] as cPlane;
								
								if(xmlDesc.ContainPilot(plane.GetPilot()) == false)
								{
										// References held by cMainLogic are cleared before
										// Destroy, so none point at a destroyed plane.
										if(plane == cMainLogic.GetMasterPlane())
										{
												cMainLogic.SetMasterPlane((cPlane)null);
										}
										
										if(plane == cMainLogic.GetSelectedPlane())
											cMainLogic.SetSelectedPlane((cPlane)null);
											
										cMainLogic.RemovePlaneToFollow(plane);
										plane.Destroy();
										
										mPlanes.RemoveAt(i);
								}
								else
								{
										// Order matters here: SavePreviousPosition reads the old
										// descriptor, and ComputeSpeed needs the new one.
										plane.SavePreviousPosition();
										plane.mPlaneDesc = xmlDesc.GetPlaneDescByPilot(plane.GetPilot());
										plane.ComputePosition(false);
										plane.ComputeOrientation(false);
										plane.ComputeSpeed();
								}
						}
						

						// A callsign repeated within one document yields a single plane, because
						// the first copy is already listed when the second is checked.
						foreach(cPlaneDesc planeDesc in xmlDesc.mPlanesDesc)
						{
								if(PlaneListContainPilot(planeDesc.callsign) == false)
								{
										cPlane	plane = new cPlane(planeDesc);					
										mPlanes.Add(plane);
										
										if(plane.GetPilot() == cMainLogic.GetMasterPilot())
										{
												cMainLogic.SetMasterPlane(plane);
										}
								}
						}
				}
				
				/// <summary>
				/// ComputePosition(false) leaves the coordinates as they are; actual motion comes
				/// from ProcessAllPlanes.
				/// </summary>
				public	static	void	ComputePositionAllPlane()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.ComputePosition(false);
						}
				}
				
				
				public	static	bool	PlaneListContainPilot(string pilot)
				{
						foreach(cPlane plane in mPlanes)
						{
								if(plane.GetPilot() == pilot)
								{
										return true;
								}
						}
						
						return false;
				}

				public	static	cPlane	GetPlaneByPilot(string pilot)
				{
						foreach(cPlane plane in mPlanes)
						{
								if(plane.GetPilot() == pilot)
								{
										return plane;
								}
						}
						
						return null;
				}
				public	static	void	UnSelectAll()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.Select(false);
						}
				}
		
		
				public	static	void	UnSetLineOnAllPlane()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.ShowLine(false);
						}
				}
				
				/// <summary>
				/// Only planes currently showing ic are reset to No.
				/// </summary>
				public	static	void	UnSetAllIconState(ePlaneIconState ic)
				{
						foreach(cPlane plane in mPlanes)
						{
								if(plane.GetStateIcon() == ic)
								{
										plane.SetStateIcon(ePlaneIconState.No);
								}
						}
				}
		
		
				public	static	void	Picking()
				{
						// Every plane under the pointer raises OnPlaneCliqued, so overlapping
						// icons each fire.
						foreach(cPlane plane in mPlanes)
						{
								if(plane.isPicked(Input.mousePosition))
								{
										cEvents.OnPlaneCliqued(plane);
								}
						}
				}
				
				public		static	void	DrawGUI()
				{
						foreach(cPlane plane in mPlanes)
						{
								plane.DrawGUIViewInfo();
						}
				}
}
