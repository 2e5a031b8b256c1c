/*
 * Keeps a pool of inactive plane objects under one root object so planes can be reused instead of
 * rebuilt. CreatePlane takes the first pooled plane and builds a new one only when the pool is
 * empty. DestroyPlane resets a plane and puts it back at the end of the pool. Both adjust a count
 * of planes handed out, which DrawGUI shows next to the pool size.
 */
using UnityEngine;
using System.Collections;

public class fwPlanePool {

	static ArrayList mPool = new ArrayList(200);	
	static GameObject mPlaneRoot = new GameObject("Root_Planes");
	static int mLocatedCount = 0;
	
	public static string GetName() { return "PlanePool";}
	public static string GetVersion() { return "v1.01"; }
	public static string GetDate() { return "05-03-2012"; }
	
	// destroy a plane without doing a real destroy
	public static void DestroyPlane( GameObject go ){
		go.active = false;
		go.transform.parent = mPlaneRoot.transform;
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.eulerAngles = new Vector3(0,0,0);	
		// The suffix is the pool size before the add, so a plane returned to a pool of 3 entries
		// is named not_used_3.
		go.name = "not_used_" + mPool.Count;
		mPool.Add( go );
		mLocatedCount--;
		
	}
	
	// create a plane
	public static GameObject CreatePlane( bool withCollider ){
	
		if( mPool.Count == 0 ){
			PoolAddObject();
		}
		
		// recupere l'element a la position 0
		GameObject go = mPool[0] as GameObject;
	
	
		go.active = true;
		go.transform.localPosition = new Vector3(0, 0, 0);
		go.transform.localScale = new Vector3(1,1,1);
		go.transform.eulerAngles = new Vector3(0,0,0);
		// set the parent	
		go.transform.parent = mPlaneRoot.transform;
	
		// The collider is matched to the request on each reuse, since a pooled plane keeps
		// whatever collider it had when it was returned.
		if( !withCollider && go.collider != null ){
			UnityEngine.Object.Destroy( go.collider );			
		}
		if(withCollider && go.collider == null ){
			go.AddComponent<MeshCollider>();	
		}	
	
		// enlever l'element du tableau
		mPool.RemoveAt(0);
		mLocatedCount++;
		return go;

	}
	
	// private function add a object to the pool
	private static GameObject PoolAddObject(){
		GameObject go = cTools.createDynamicPlane("PoolPlane_"+mPool.Count, Vector3.zero, new Vector2(1,1), new Rect(0,0,1,1), null, new Vector2(0.5f,0.5f), eBuildUp.Vertical, Shader.Find("Particles/Alpha Blended") );
		go.transform.parent = mPlaneRoot.transform;
		go.active = false;	// disable search engine
		go.name = "not_used";
		mPool.Add( go );
		return go;
	}
	
	public static void DrawGUI( int y ){
		
		GUI.Box( new Rect( 0,y,600,20 ), string.Empty );
		GUI.Label( new Rect(10,y,600,60), "Pool : " + mPool.Count+" elements       Located=" + mLocatedCount  );
	}
	
}
