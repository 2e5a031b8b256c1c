/*
 * Saves a screenshot to the first numbered file name not yet on disk each time F9 is pressed.
 */
using UnityEngine;
using System.IO;

public class TakeScreenshot : MonoBehaviour
{
		private int screenshotCount;
		
		void Update()
		{
				if (Input.GetKeyDown("f9"))
				{
						string screenFile;
						
						// screenshotCount persists between presses, so each search resumes after
						// the last number used.
						do
						{
							screenshotCount++;
							
							screenFile = "screenshot" + screenshotCount + ".png";
						} while (File.Exists(screenFile));
						
						Debug.LogWarning("Screenshot saved: " + screenFile);
						Application.CaptureScreenshot(screenFile);
				}
		}
}
