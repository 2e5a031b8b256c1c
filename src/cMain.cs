using UnityEngine;

public class cMain : MonoBehaviour {
	#region Unity interne
	// Use this for initialization
	void Start () {
		// init cMessageBox
		cMessageBox.Init();
		
		// init cConfig
		cConfig.Init();

		// init framework
		fwFramework.Init();

		// init fwWebLoader
		fwWebLoader.Init();

		// init webloader en objets externes
		GameObject.Find("Main").AddComponent<cWebLoader>();

		// init cache
		cCacheFile.Init();

		// init cWebLoader
		cWebLoader.Init();

		cFlightgearData.Init();

		cMainLogic.Init();
	}
	
	// Update is called once per frame
	void Update () {
		// update fwWebLoader
		fwWebLoader.Process();

		// update cWebLoader
		cWebLoader.Process();

		cFlightgearData.Process();

		cMainLogic.Process();
		
		cMessageBox.Process();
	}
	
	void OnGUI(){
		// Draw order sets layering: later calls paint over earlier ones, so message boxes and the
		// loader bar sit on top.
		cGUIRatio.DrawBandesNoires();
		
		cMainLogic.DrawGUI();
		
		cMessageBox.DrawGUI();
		
		// draw cWebLoader
		cWebLoader.DrawGUI((cGUIRatio.GetWidth()-500)/2, cGUIRatio.GetHeight()-20);
	}
	#endregion
}
