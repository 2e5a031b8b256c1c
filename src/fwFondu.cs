/*
 * Draws a full-screen black overlay whose alpha is eased over time. A Start call sets the
 * durations and the starting colour, then waits out the pre-duration with constant alpha before
 * the fade itself. Process only advances the timer, while DrawGUI computes the alpha, draws it and
 * moves from the pre-phase to the fade and from the fade to Nothing, so both must be called each
 * frame.
 */
using UnityEngine;

public class fwFondu
{
	static float mPreDuration = 1.0f;
	static float mDuration = 1.0f;
	static float mElapsedTime;
	public enum eType
	{
		Nothing		= 0,
		FadeIn     	= 1,
		FadeOut   	= 2,
		BlackFade	= 3,
		PreFadeIn	= 4,
		PreFadeOut	= 5,
		PreBlackFade= 6,
	}
	
	static eType mType = eType.Nothing;
	static Color mColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
	
	#region mandatory
	public static string GetName()
	{
		return "Fondu";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "04-03-2012";
	}
	#endregion
	
	#region action
	public static void StartFadeIn(float preDuration, float duration)
	{
		mPreDuration = preDuration;
		mDuration = duration;
		
		mElapsedTime = 0;
		// Fade-in starts opaque, so the screen is black during the wait.
		mColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		// A pre-duration of zero or less skips the wait.
		if(mPreDuration > 0)
		{
			mType = eType.PreFadeIn;
		}
		else
		{
			mType = eType.FadeIn;
		}
	}

	public static void StartFadeOut(float preDuration, float duration)
	{
		mPreDuration = preDuration;
		mDuration = duration;
		
		mElapsedTime = 0;
		mColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);
		
		if(mPreDuration > 0)
		{
			mType = eType.PreFadeOut;
		}
		else
		{
			mType = eType.FadeOut;
		}
	}

	public static void StartBlackFade(float preDuration, float duration)
	{
		mPreDuration = preDuration;
		mDuration = duration;
				
		mElapsedTime = 0;
		mColor = new Color(0.0f, 0.0f, 0.0f, 0.0f);

		if(mPreDuration > 0)
		{
			mType = eType.PreBlackFade;
		}
		else
		{
			mType = eType.BlackFade;
		}
	}
	
	public static void Stop()
	{
		mType = eType.Nothing;
	}
	#endregion
	
	#region process
	public static void Process()
	{
		if(mType == eType.Nothing)
		{
			return;
		}
		mElapsedTime += Time.deltaTime;
	}
	#endregion
	
	#region draw
	/// <summary>
	/// val maps elapsed time to the range 0 to pi/2 over mDuration, so sin eases the alpha.
	/// BlackFade switches at val pi/4, the midpoint: black at half the duration, clear at the end.
	/// </summary>
	public static void DrawGUI()
	{
		float val = mElapsedTime / mDuration * (Mathf.PI * 0.5f);

		switch(mType)
		{
		// After a fade ends the last colour keeps being drawn: near clear after FadeIn, near black
		// after FadeOut, until another Start call.
		case eType.Nothing:
			GUI.color = mColor;
			break;
			
		case eType.FadeOut:
			mColor = new Color(0,0,0,Mathf.Sin(val));
			break;
			
		case eType.FadeIn:
			// Example: duration 2, elapsed 1 gives val pi/4 and alpha 1 - 0.707 = 0.29.
			mColor = new Color(0,0,0,1.0f - Mathf.Sin(val));
			GUI.color = mColor;
			break;
			
		case eType.BlackFade:
			if(val < Mathf.PI * 0.25f)
			{
				mColor = new Color(0, 0, 0, Mathf.Sin(val * 2));
			}
			else
			{
				mColor = new Color(0, 0, 0, 1.0f - Mathf.Sin((val - Mathf.PI * 0.25f) * 2));
			}
			GUI.color = mColor;
			break;
			
		case eType.PreFadeOut:
			break;
		
		case eType.PreFadeIn:
			break;
		
		case eType.PreBlackFade:
			break;
		}
		
		GUI.color = mColor;						
		// Fills a fixed 1024 by 768 area from the top-left corner, whatever the screen size.
		GUI.DrawTexture(new Rect(0, 0, 1024, 768), fwFramework.white);

		switch(mType)
		{
		case eType.FadeIn:
		case eType.FadeOut:
		case eType.BlackFade:
			// These checks run after drawing, so the final frame is still drawn with the fade's
			// colour.
			if(mElapsedTime >= mDuration)
			{
				Stop();
			}
		break;
			
		case eType.PreFadeOut:
			if(mElapsedTime >= mPreDuration)
			{
				mType = eType.FadeOut;
				// The timer restarts so the fade begins at val 0.
				mElapsedTime = 0;
			}
			break;

		case eType.PreFadeIn:
			if(mElapsedTime >= mPreDuration)
			{
				mType = eType.FadeIn;
				mElapsedTime = 0;
			}
			break;
			
		case eType.PreBlackFade:
			if(mElapsedTime >= mPreDuration)
			{
				mType = eType.BlackFade;
				mElapsedTime = 0;
			}
		break;
		}
		
		// Shows the state and timer every frame.
		GUI.Label(new Rect(0, 50, 300, 20), mType + " " + mElapsedTime);
	}
	#endregion
}
