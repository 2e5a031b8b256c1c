/*
 * Represents one tracked aircraft as a textured icon in the scene, driven by a cPlaneDesc whose
 * coordinates, heading and altitude arrive as strings. The constructor builds the icon with a mesh
 * collider for picking and three child quads (selection ring, state icon, line), then snaps its
 * position and orientation to the descriptor. On each refresh the owner calls
 * SavePreviousPosition, swaps mPlaneDesc, then calls ComputeOrientation and ComputeSpeed. Each
 * frame, Process eases the drawn position and rotation toward the new values. Destroy removes all
 * four objects, after which isActive returns false.
 */
using UnityEngine;
using System.Globalization;

public class cPlane
{
		public	cPlaneDesc		mPlaneDesc;
		public	ePlaneModel		mTypePlaneModel;
										
		public	GameObject		mPlaneVisual = null;
				
		public MeshCollider		mCollider;							
		public	GameObject		mSelectedPlane = null;
		
		public	GameObject		mStatePlane = null;
		public	GameObject		mLinePlane = null;

		public bool				mIsSelected = false;
		public	ePlaneIconState	mCurrentIconState;

		/// <summary>
		/// Target rotation set by ComputeOrientation; Process blends toward it.
		/// </summary>
		public	Vector3	mDesiredPos;		
		public	Quaternion	mDesiredRot;

		/// <summary>
		/// Displayed coordinates, which trail the descriptor's values while Process smooths the
		/// movement.
		/// </summary>
		public	double			mCurrentLat;
		public	double			mCurrentLng;
		
		public	double			mPreviousLat = 0;
		public	double			mPreviousLng = 0;

		/// <summary>
		/// Time.time of the two latest refreshes. Zero means no refresh yet, which ComputeSpeed
		/// uses to skip the first speed estimate.
		/// </summary>
		public	float			mTimeAtPreviousCoord = 0;
		public	float			mTimeAtComputeCoord = 0;
		
		/// <summary>
		/// Speed in km per hour over the last two refreshes; mDistKM holds the distance between
		/// them.
		/// </summary>
		public	float			mSpeed = 0;

		public	float			mDistKM = 0;
			
		
		
				public	cPlane(cPlaneDesc planeDesc)
				{
						mTypePlaneModel = cMainLogic.GetTypePlaneModelByPlaneName(planeDesc.model);
						mPlaneDesc = planeDesc;
							
						
						Texture2D	tex = cMainLogic.GetIconByPlaneName(mPlaneDesc.model);

						mPlaneVisual = cTools.createDynamicPlane("Plane_" + mPlaneDesc.callsign + "_" + mPlaneDesc.model, Vector3.zero, 
						new Vector2(1, 1) * 0.1f, 
						new Rect(0, 0, tex.width, tex.height), tex, new Vector2(0.5f, 0.5f), eBuildUp.Horizontal, Shader.Find("DormeZo/TransparentSelfIllum"));			
						// The icons use render queue 1000000 while the line uses 999999, so the
						// line is drawn before them.
						mPlaneVisual.renderer.material.renderQueue = 1000000;
						
						// isPicked ray-tests only this collider.
						mCollider = (MeshCollider) mPlaneVisual.AddComponent(typeof(MeshCollider));
						
						//------------------------
						
						tex = Resources.Load("Textures/Circle_pointille", typeof(Texture2D)) as Texture2D;

						mSelectedPlane = cTools.createDynamicPlane("Plane_Selected", Vector3.zero,
						new Vector2(1, 1) * 0.12f, 
						new Rect(0, 0, tex.width, tex.height), tex, new Vector2(0.5f, 0.5f), eBuildUp.Horizontal, Shader.Find("DormeZo/TransparentSelfIllumColor"));	
						mSelectedPlane.renderer.material.renderQueue = 1000000;
						mSelectedPlane.renderer.material.SetColor("_Color", Color.white);
						
						// Parenting makes the children follow the position, rotation and scale
						// that Process sets on the icon.
						mSelectedPlane.transform.parent = mPlaneVisual.transform;
						mSelectedPlane.transform.localPosition = Vector3.zero;
						Select(false);
						
						//------------------------
						tex = Resources.Load("Textures/Circle", typeof(Texture2D)) as Texture2D;

						mStatePlane = cTools.createDynamicPlane("Plane_State", Vector3.zero, 
						new Vector2(1, 1) * 0.1f, 
						new Rect(0, 0, tex.width, tex.height), tex, new Vector2(0.5f, 0.5f), eBuildUp.Horizontal, Shader.Find("DormeZo/TransparentSelfIllumColor"));	
						mStatePlane.renderer.material.renderQueue = 1000000;
						mStatePlane.renderer.material.SetColor("_Color", Color.white);
						
						mStatePlane.transform.parent = mPlaneVisual.transform;
						mStatePlane.transform.localPosition = Vector3.zero;
						SetStateIcon(ePlaneIconState.No);
						
						//------------------------
						tex = Resources.Load("Textures/line", typeof(Texture2D)) as Texture2D;
						
						// A long thin strip, 5 by 0.01 before scaling, hidden until
						// ShowLine(true).
						mLinePlane = cTools.createDynamicPlane("Plane_Line", Vector3.zero,
						new Vector2(5, 0.01f), 
						new Rect(0, 0, tex.width, tex.height), tex, new Vector2(1.0f, 0.5f), eBuildUp.Horizontal, Shader.Find("DormeZo/TransparentSelfIllumColor"));
						mLinePlane.renderer.material.renderQueue = 999999;
						mLinePlane.renderer.material.SetColor("_Color", Color.white);
						
						mLinePlane.transform.parent = mPlaneVisual.transform;
						mLinePlane.transform.localPosition = Vector3.zero;
						ShowLine(false);
				
						//---
						ComputePosition(true);
						ComputeOrientation(true);
				}
			
				public void Destroy()
				{
						GameObject.DestroyImmediate(mPlaneVisual);
						GameObject.DestroyImmediate(mSelectedPlane);
						GameObject.DestroyImmediate(mStatePlane);
						GameObject.DestroyImmediate(mLinePlane);
						
						mPlaneVisual = null;
						mSelectedPlane = null;
						mStatePlane = null;
						mLinePlane = null;
				}

				public	bool	isActive()
				{
						return (mPlaneVisual != null);
				}
				
				/// <summary>
				/// Called every frame. It moves the displayed coordinates toward the descriptor's
				/// values, then places, turns and scales the icon.
				/// </summary>
				public void Process()
				{
						float	lat1 = (float) mCurrentLat;
						float	lng1 = (float) mCurrentLng;

						float	lat2 = float.Parse(mPlaneDesc.lat, CultureInfo.InvariantCulture);
						float	lng2 = float.Parse(mPlaneDesc.lng, CultureInfo.InvariantCulture);
						
						float	dist = calcDist(lat1, lng1, lat2, lng2);
						
						// Within 1000 (metres, as calcDist scales them), the coordinates move a
						// tenth of the remaining gap per frame; for example, 45.0 toward 45.1
						// gives 45.01. Larger gaps are applied at once.
						if(dist < 1000)
						{
								mCurrentLat = Mathf.Lerp(lat1, lat2, 0.1f);
								mCurrentLng = Mathf.Lerp(lng1, lng2, 0.1f);
						}
						else
						{
								mCurrentLat = lat2;
								mCurrentLng = lng2;
						}
						
						Vector3	newPos = cMapsLogic.GetScenePosition(mCurrentLat, mCurrentLng);
						// Height is fixed at 0.01 whatever the altitude.
						newPos.y = 0.01f;
						
						mPlaneVisual.transform.position = newPos;

						// TourDeControle keeps the fixed rotation that ComputeOrientation applied.
						if(mTypePlaneModel != ePlaneModel.TourDeControle)
						{
								mPlaneVisual.transform.rotation = Quaternion.Lerp(mPlaneVisual.transform.rotation, mDesiredRot, 0.1f);
						}
						
						// Scale is proportional to the camera height; for example, a camera at y =
						// 20 gives scale 20 for the icon and its children.
						mPlaneVisual.transform.localScale = Vector3.one * cMainLogic.mAppCam.transform.position.y;

						// Both rings spin 10 degrees per second about the Y axis.
						mStatePlane.transform.Rotate(0, Time.deltaTime * 10, 0);
						mSelectedPlane.transform.Rotate(0, Time.deltaTime * 10, 0);
				}
				
				/// <summary>
				/// Must run before mPlaneDesc is replaced. It records the outgoing coordinates, and
				/// the time of the last ComputeSpeed, as the start of the next speed interval.
				/// </summary>
				public	void	SavePreviousPosition()
				{
						mPreviousLat = double.Parse(mPlaneDesc.lat, CultureInfo.InvariantCulture);
						mPreviousLng = double.Parse(mPlaneDesc.lng, CultureInfo.InvariantCulture);
						
						mTimeAtPreviousCoord = mTimeAtComputeCoord;
				}
				
				/// <summary>
				/// Call after the new descriptor is set. Speed exists only from the second refresh
				/// after creation, since the first refresh still sees mTimeAtPreviousCoord as 0.
				/// Example: 2 km in 60 s gives 2 / 60 * 3600 = 120 km/h.
				/// </summary>
				public	void	ComputeSpeed()
				{
						mTimeAtComputeCoord = Time.time;
						
						if(mTimeAtPreviousCoord != 0)
						{
								float	previousLat = (float) mPreviousLat;
								float	previousLng = (float) mPreviousLng;
								
								float	lat = float.Parse(mPlaneDesc.lat, CultureInfo.InvariantCulture);
								float	lng = float.Parse(mPlaneDesc.lng, CultureInfo.InvariantCulture);
		
								float	dist = calcDist(previousLat, previousLng, lat, lng);
								
								mDistKM = (dist / 1000.0f);
		
							 	float	timeAtCoord = mTimeAtComputeCoord - mTimeAtPreviousCoord;
							 	
							 	mSpeed = (mDistKM / timeAtCoord) * 3600;
						}
				}
		
				/// <summary>
				/// Returns 0 for identical points. Otherwise it returns the flat scene distance
				/// between both positions, ignoring y, times cMapsLogic.MeterPerUnitWorld at lat1;
				/// callers treat the result as metres.
				/// </summary>
				public	float	calcDist(float lat1, float lon1, float lat2, float lon2)
		{
			      if ((lat1 == lat2) && (lon1 == lon2)) 
			      {
			            return 0;
			      }
			      else 
			      {
			      			Vector3	v1 = cMapsLogic.GetScenePosition(lat1, lon1);
			      			Vector3	v2 = cMapsLogic.GetScenePosition(lat2, lon2);
			      			v1.y = 0;
			      			v2.y = 0;
			      			
			      			double 	dist = Vector3.Distance(v1, v2) * cMapsLogic.MeterPerUnitWorld(lat1);
							
			      		return (float) dist;
			      }
		}


		
		/// <summary>
		/// Only the direct form changes anything; with false, the current coordinates are left for
		/// Process to ease.
		/// </summary>
		public	void	ComputePosition(bool direct)
		{
				if(direct)
				{
					mCurrentLat = double.Parse(mPlaneDesc.lat, CultureInfo.InvariantCulture);
					mCurrentLng = double.Parse(mPlaneDesc.lng, CultureInfo.InvariantCulture);
				}	
		}
		
		public	void	ComputeOrientation(bool direct)
		{
				if(mTypePlaneModel == ePlaneModel.TourDeControle)
				{
						// A half turn about Y, given in radians.
						mDesiredRot = Quaternion.EulerRotation(0, Mathf.PI, 0);
						
						mPlaneVisual.transform.rotation = mDesiredRot;
						return;
				}
				
				// The heading in degrees is offset by 90 and converted to radians for EulerAngles,
				// so heading 0 gives a yaw of 90 degrees.
				float	h = float.Parse(mPlaneDesc.heading, CultureInfo.InvariantCulture) + 90;
				
				mDesiredRot = Quaternion.EulerAngles(0, h * Mathf.Deg2Rad, 0);
				
				// When not direct, Process blends the rotation toward mDesiredRot by a tenth per
				// frame.
				if(direct)
						mPlaneVisual.transform.rotation = mDesiredRot;
		}
		
				public	string	GetPilot()
				{
						return mPlaneDesc.callsign;
				}
				
				
				public	ePlaneModel GetTypeModel()
				{
						return	mTypePlaneModel;
				}
				public	string	GetModel()
				{
						return	mPlaneDesc.model;
				}
				public	string	GetLat()
				{
						return mPlaneDesc.lat;
				}
				public	string	GetLng()
				{
						return mPlaneDesc.lng;
				}
				
				
				
				
				
				
		public	void	ShowLine(bool show)
		{
				mLinePlane.active = show;
		}
		
		public	bool	isShowLine()
		{
				return mLinePlane.active;
		}

		/// <summary>
		/// No hides the state child; every other value loads its texture from Resources and shows
		/// it. The value is stored in every case, and UnSetAllIconState compares against it.
		/// </summary>
		public	void	SetStateIcon(ePlaneIconState ic)
		{
				switch(ic)
				{
				case ePlaneIconState.No : mStatePlane.active = false;
					break;
				
				case ePlaneIconState.Cible : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Cible", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;

				case ePlaneIconState.Hexagone : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Hexagone", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;
					
				case ePlaneIconState.Rond : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Circle", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;
			
				case ePlaneIconState.RondPointille : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Circle_pointille", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;
			
			
				case ePlaneIconState.Star : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Star", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;
			
				case ePlaneIconState.Star2 : mStatePlane.renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Star2", typeof(Texture2D)) as Texture2D);
						mStatePlane.active = true;
					break;
			
				}
				
				mCurrentIconState = ic;
		}
				
		/// <summary>
		/// Sets both the flag and the ring's visibility, keeping them in step.
		/// </summary>
		public	void	Select(bool st)
		{
				mIsSelected = st;

				mSelectedPlane.active = st;
		}
		
		public	bool	IsSelected()
		{
				return mIsSelected;
		}
		
		public	ePlaneIconState	GetStateIcon()
		{
				return mCurrentIconState;
		}
		
		public	bool	isPicked(Vector2 touchPos)
		{
				RaycastHit hitInfo;
				
				// Uses cMainLogic.mCam, not the mAppCam used for drawing, and tests only this
				// plane's collider, up to 1000000 units.
				Ray ray = cMainLogic.mCam.ScreenPointToRay(new Vector3(touchPos.x, touchPos.y, 0));
				
				if(mCollider.Raycast(ray, out hitInfo, 1000000.0f))
				{
						return true;
				}
				
				return false;
		}
		
		
		public	void	DrawGUIViewInfo()
		{
				Texture2D	white = Resources.Load("Textures/white") as Texture2D;
			
				// Unity screen y grows upward while GUI y grows downward, hence the subtraction
				// from cGUIRatio.GetHeight().
				Vector3	screenPos = cMainLogic.mAppCam.WorldToScreenPoint(mPlaneVisual.transform.position);
				
			
				float	x, y;
				
				x = screenPos.x + 20;
				y = cGUIRatio.GetHeight() - screenPos.y + 20;
				
				
				GUI.color = new Color(0, 0, 0, 0.65f);				
				GUI.DrawTexture(new Rect(x, y, 200, 50), white);			
				
				GUI.color = Color.white;
				GUI.Label(new Rect(x, y, 200, 20), GetPilot() + "  (" + GetModel() + ")");
				y += 15;

				GUI.color = Color.cyan;
	
				// Altitude is read as feet: 10000 gives 3048 m in metric mode.
				float	alt = float.Parse(mPlaneDesc.alt, CultureInfo.InvariantCulture);
		
				if(Settings.UseMeterInsteadFoot)
				{
						GUI.Label(new Rect(x, y, 200, 20), ((int) (alt * 0.3048f)) + "m");
				}
				else
				{
						GUI.Label(new Rect(x, y, 200, 20), ((int) alt) + "ft");
				}
				
				GUI.color = Color.green;
				
				// mSpeed is in km/h; dividing by 1.609344 gives miles per hour, so 160.9344 shows
				// as 100.
				if(Settings.UseMeterInsteadFoot)
				{
						GUI.Label(new Rect(x + 100, y, 200, 20), ((int) mSpeed) + "Km/H");
				}
				else
				{
						GUI.Label(new Rect(x + 100, y, 200, 20), ((int) (mSpeed / 1.609344f)) + "Miles");
				}
				
				y += 15;

				GUI.color = Color.yellow;

				GUI.Label(new Rect(x, y, 200, 20), ((int) float.Parse(mPlaneDesc.heading, CultureInfo.InvariantCulture)) + "°");
				y += 15;

				// Resets the shared GUI colour for later drawing.
				GUI.color = Color.white;
		}
		
		public	void	DrawGUIMinimalViewInfo()
		{
				Texture2D	white = Resources.Load("Textures/white") as Texture2D;
			
				Vector3	screenPos = cMainLogic.mAppCam.WorldToScreenPoint(mPlaneVisual.transform.position);
				
				float	x, y;
				
				// The 100-pixel box is centred horizontally on the icon, 20 pixels below it.
				x = screenPos.x - 50;
				y = cGUIRatio.GetHeight() - screenPos.y + 20;
				
				GUI.color = new Color(0, 0, 0, 0.65f);				
				GUI.DrawTexture(new Rect(x, y, 100, 15), white);			
				
				GUI.color = Color.white;

				// Callsign and model share one rectangle and are told apart by switching the
				// alignment on the shared style, which stays MiddleRight afterwards.
				cMainLogic.mStyleTextMinimalView.alignment = TextAnchor.MiddleLeft;
				
				GUI.Label(new Rect(x, y, 100, 15), GetPilot(), cMainLogic.mStyleTextMinimalView);

				cMainLogic.mStyleTextMinimalView.alignment = TextAnchor.MiddleRight;

				GUI.Label(new Rect(x, y, 100, 15), "(" + GetModel() + ")", cMainLogic.mStyleTextMinimalView);
				
				GUI.color = Color.white;
		}		
}
