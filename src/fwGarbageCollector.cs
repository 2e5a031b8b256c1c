/*
 * Forces a full garbage collection every time more than the interval has passed, counting with
 * Time.deltaTime in Update, and shows the managed heap size in OnGUI.
 */
using UnityEngine;

public class fwGarbageCollector : MonoBehaviour 
{
	static public float mElapsedTime;
	static public float mIntervalTime = 1.0f;
	
	#region mandatory
	public static string GetName()
	{
		return "GarbageCollector";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "25-03-2012";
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
	public static void Init()
	{
			
	}
	#endregion
	
	#region process
	public static void Process()
	{
		mElapsedTime += Time.deltaTime;
		if(mElapsedTime > mIntervalTime)
		{
			// Blocks until a full collection finishes.
			System.GC.Collect();
			mElapsedTime = 0.0f;
		}
	}
	#endregion
	
	#region draw
	public static void DrawGUI()
	{		
		Color old = GUI.color;
		GUI.color = Color.green;
		// Passing true makes GetTotalMemory collect before it returns, so every OnGUI call also
		// forces a collection.
		GUI.Label(new Rect(200, 25, 400, 20), "System.GC.GetTotalMemory = " + System.GC.GetTotalMemory(true));
		GUI.color = old;
	}
	#endregion
}
