/*
 * Measures frames per second: Process counts frames and accumulated time, and once more than the
 * interval has passed it stores frames divided by time and starts a new count. The component calls
 * the static Init, Process and DrawGUI from Start, Update and OnGUI, and the label colour reflects
 * the rate.
 */
using UnityEngine;

public class fwFps : MonoBehaviour 
{
	static public int   mNbFrames;
	static public float mElapsedTime;
	static public float mFps;
	static public float mIntervalTime = 1.0f;
	
	#region mandatory
	public static string GetName()
	{
		return "Fps";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "24-03-2012";
	}
	#endregion 
	
	#region unity
	public void Start()
	{
		Init();
	}
	
	public void Update()
	{
		Process();		
	}
	
	public void OnGUI()
	{
		DrawGUI();
	}
	#endregion
	
	#region init
	/// <summary>
	/// Resets the frame count, the timer and the displayed value.
	/// </summary>
	public static void Init()
	{
		mNbFrames = 0;
		mElapsedTime = 0.0f;
		mFps = 0.0f;
	}
	#endregion
	
	#region process
	public static void Process()
	{
		mNbFrames++;
		mElapsedTime += Time.deltaTime;
		
		if(mElapsedTime > mIntervalTime)
		{
			// Example: 61 frames over 1.01 s gives about 60.4.
			mFps = mNbFrames / mElapsedTime;
			mNbFrames = 0;
			mElapsedTime = 0.0f;
		}
	}
	#endregion
	
	#region get/set
	public static int GetFPS()
	{
		// Truncates, so 59.9 reads as 59.
		return (int)mFps;
	} 
	#endregion
	
	#region draw
	public static void DrawGUI(int x, int y, int w, int h)
	{
		Color old = GUI.color;
		Color col = Color.white;
		
		// Under 10 is red, under 29 yellow, anything else green.
		if(mFps < 10.0f)
		{
			col = Color.red;
		}
		else if(mFps < 29.0f)
		{
			col = Color.yellow;
		}
		else
		{
			col = Color.green;
		}
		
		GUI.color = col;
		GUI.Label(new Rect(x, y, w, h), "FPS = " + mFps);
		
		// Restores the previous colour so later GUI drawing is unaffected.
		GUI.color = old;
	}
	
	public static void DrawGUI()
	{
		DrawGUI(20, 200, 100, 20);
	}
	#endregion
}
