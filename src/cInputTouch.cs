/*
 * Turns each frame's mouse or touch input into camera panning and altitude changes on cMainLogic,
 * and GestionTouch is the entry point that does this. It samples the mouse position, then runs the
 * touch path on Android and iOS or the mouse path on other platforms. Both paths share static
 * state: drag anchors, the pinch baseline distance, the altitude when zooming began, and the
 * dragging and zooming flags read through isDraging and isZooming. Every altitude change is
 * clamped to Settings.ZoomMin and Settings.ZoomMax.
 */
using UnityEngine;

public class cInputTouch {
	public static bool mMouseDraging = false;
	public static Vector2 mMousePosition ;
	private static bool mButtonJustClic = false;
	public static Vector2 mStartMouseDrag;
	public static Vector2 mLastMouseDrag;
	public static Vector2[] mStartDoubleTouch = new Vector2[2];
	public static float mStartDoubleTouchDist ;
	public static float mStartZoom ;
	public static bool mDoubleTouching = false;
	public static int mLastTouchesLength = 0;
	public static float mTouche1FingerStartTime = 0;

	public static Vector2 GetMousePosition(){
		return  mMousePosition;
	}

	/// <summary>
	/// Adds a caller-chosen depth, so position (120, 80) with z 10 gives (120, 80, 10).
	/// </summary>
	public static Vector3 GetMousePosition(float z){
		return new Vector3 (GetMousePosition().x, GetMousePosition().y, z);
	}

	public static void GestionTouch(){
		mMousePosition = Input.mousePosition;
		
		if (Application.platform == RuntimePlatform.Android ||
		  Application.platform == RuntimePlatform.IPhonePlayer) {
			GestionTouch_iOs ();
		} else {
			GestionTouch_Editor();
		}
	}
	
	public static bool isZooming(){
		return mDoubleTouching;
	}
	
	public static bool isDraging(){
		return mMouseDraging;
	}

	public static void GestionTouch_iOs(){
		// The start time is set only on the frame the touch count rises from zero to one, so this
		// test must run before mLastTouchesLength is overwritten.
		if (Input.touches.Length==1 && mLastTouchesLength<1) {
			mTouche1FingerStartTime = Time.time;		
		}
		mLastTouchesLength = Input.touches.Length;
		
		//if 2 fingers
		if (Input.touches.Length == 2){
			//If before 2 fingers
			if(mDoubleTouching){
				float dist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				// Zoom is measured from the baseline taken when the pinch began: fingers 50 pixels
				// further apart give 15000, which lowers altitude from mStartZoom by that much.
				float distZoom = (dist - mStartDoubleTouchDist)*300;
				
				cMainLogic.mAltitude = mStartZoom + (distZoom *-1);
				cMainLogic.mAltitude = Mathf.Clamp (cMainLogic.mAltitude, Settings.ZoomMin,Settings.ZoomMax);
			}else{
				//begin 2 fingers
				mDoubleTouching = true;
				mStartDoubleTouchDist = Vector2.Distance(Input.touches[0].position, Input.touches[1].position);
				mStartZoom = cMainLogic.mAltitude;
				mStartDoubleTouch[0] = Input.touches[0].position;
				mStartDoubleTouch[1] = Input.touches[1].position;
			}
		}else{
			mDoubleTouching = false;
		}
		
		//Button just clic
		mButtonJustClic = false;
		// The flag is reset every frame, so a release within 20 pixels of the drag start reads as
		// a click for that one frame only.
		if( Input.GetMouseButtonUp(0) && 
		   Vector2.Distance(mMousePosition, mStartMouseDrag )<20f){
			mButtonJustClic = true;
		}
		
		if(Input.touches.Length == 1){
			if(!mMouseDraging){
				// The first one-finger frame only sets the anchors, so the camera does not jump.
				mStartMouseDrag = mMousePosition;
				mLastMouseDrag = mMousePosition;
			}else{
				Vector2 ecart = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y) - new Vector2(mLastMouseDrag.x, Screen.height - mLastMouseDrag.y);
				// Pan speed grows with camera height: at height 1000, a 10-pixel move shifts the
				// camera 20 units.
				float speed = cMainLogic.mCam.transform.position.y/500f;
				cMainLogic.mCam.transform.Translate(new Vector3(-ecart.x*speed, ecart.y*speed, 0.0f));
				
				mLastMouseDrag = mMousePosition;
			}
			mMouseDraging = true;
		}else{
			mMouseDraging = false;
		}
	}
	public static void GestionTouch_Editor(){
		mButtonJustClic = false;
		// A click is a release within 20 pixels of its press, as on phones.
		if( Input.GetMouseButtonUp(0) && Vector2.Distance(mMousePosition, mStartMouseDrag )<20f ){
			mButtonJustClic = true;
		}
		// With left Control held, a scroll of 0.1 adds 10000 to altitude instead of 1000.
		float axis = Input.GetAxis("Mouse ScrollWheel");
		if(Input.GetKey(KeyCode.LeftControl)){
			axis *=10;
		}
		cMainLogic.mAltitude +=  (axis)*10000f;
		cMainLogic.mAltitude = Mathf.Clamp (cMainLogic.mAltitude, Settings.ZoomMin,Settings.ZoomMax);
		
		if(Input.GetKey(KeyCode.LeftShift)){
			if(mDoubleTouching){
				// Shift stands in for a pinch, with a baseline of zero because both points are
				// equal, so moving the mouse down 10 pixels raises altitude by 3000.
				float dist = mStartDoubleTouch[0].y - mMousePosition.y;
				float distZoom = (dist - mStartDoubleTouchDist)*300;
				
				cMainLogic.mAltitude = mStartZoom + (distZoom *1);
				cMainLogic.mAltitude = Mathf.Clamp (cMainLogic.mAltitude, Settings.ZoomMin,Settings.ZoomMax);
			}else{
				//begin 2 fingers
				mDoubleTouching = true;
				mStartDoubleTouchDist = Vector2.Distance(mMousePosition, mMousePosition);
				mStartZoom = cMainLogic.mAltitude;
				mStartDoubleTouch[0] = mMousePosition;
				mStartDoubleTouch[1] = mMousePosition;
			}
		}else{
			mDoubleTouching = false;
			
			//debut mouse draw
			if(Input.GetMouseButtonDown(0)){
				mStartMouseDrag = mMousePosition;
				mLastMouseDrag = mMousePosition;
				mMouseDraging = true;
			}
			//fin mouse draw
			if(Input.GetMouseButtonUp(0)){
				mMouseDraging = false;
			}
			
			//mouse draw
			if(Input.GetMouseButton(0)){
				Vector2 ecart = mMousePosition -mLastMouseDrag;
				mLastMouseDrag = mMousePosition;
				
				float speed = cMainLogic.mCam.transform.position.y/500f;
				cMainLogic.mCam.transform.Translate(new Vector3(-ecart.x*speed,-ecart.y*speed, 0.0f));
			}
		}
	}
}
