/*
 * Tests whether a GUI-space rectangle is pressed, by the left mouse button in the editor or web
 * player and by any touch elsewhere, and reports the press position relative to the rectangle.
 */
using UnityEngine;

public class fwGenericInput  
{
	#region mandatory
	public static string GetName()
	{
		return "GenericInput";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "05-03-2012";
	}
	#endregion
	
	#region boutons
	
	public static bool ButtonTouched(Rect rect)
	{
		Vector2 outLocalPos = Vector2.zero;
		// The local position is computed but discarded.
		return ButtonTouched(rect, out outLocalPos);
	}
	
	public static bool ButtonTouched(Rect rect, out Vector2 outLocalPos)
	{
		outLocalPos = Vector2.zero;
		// With a mouse only index 0 is tried; on touch devices every touch is tried and the first
		// hit wins.
		if(Application.isEditor || Application.isWebPlayer)
		{
			if(ButtonTouched(0, rect, out outLocalPos))
			{
				return true;
			}
		}
		else
		{
			for(int g = 0; g < Input.touchCount; g++)
			{
				if(ButtonTouched(g, rect, out outLocalPos))
				{
					return true;
				}
			}
		}
		return false;
	}
	
	public static bool ButtonTouched(int bt, Rect rect, out Vector2 outLocalPos)
	{
		outLocalPos = Vector2.zero;
		// GUI rectangles have a top-left origin while mouse and touch positions have a bottom-left
		// origin; example: screen height 768, y 100, height 50 gives y 618.
		Rect rectRenduInvert = new Rect(rect.x, Screen.height - rect.y - rect.height, rect.width, rect.height);
		if(Application.isEditor || Application.isWebPlayer)
		{
			if((Input.GetMouseButton(0))&&(rectRenduInvert.Contains(Input.mousePosition)))
			{
				Vector2 vec = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				Vector2 pos = new Vector2(rectRenduInvert.x, rectRenduInvert.y);
				// The local position is measured from the rectangle's bottom-left corner, with y
				// pointing up.
				outLocalPos = vec - pos;
				return true;
			}		
		}
		else
		{
			// Touches in any phase count, including ones that have just ended.
			if((rectRenduInvert.Contains(Input.touches[bt].position)))
			{
				Vector2 pos = new Vector2(rectRenduInvert.x, rectRenduInvert.y);
				outLocalPos = Input.touches[bt].position - pos;
				return true;
			}
			
		}
		return false;
	}
	#endregion
}
