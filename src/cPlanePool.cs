/*
 * Recycles plane GameObjects instead of building a new mesh for each request. CreatePlane takes
 * the first pooled plane, building a one-quad plane through cTools first when the pool is empty.
 * DestroyPlane deactivates a plane, resets it under the shared RootPlanes object and appends it,
 * so the plane returned longest ago is reused first. mLocatedCount rises on each hand-out and
 * falls on each return.
 */
using UnityEngine; 
using System.Collections;

public class cPlanePool 
{
	// Pool management 
	private static ArrayList 	mPool = new ArrayList( 200 );
	
	// Root plane containers
	private static GameObject 	mPlaneRoot		= new GameObject( "RootPlanes" );	
	
	/// Count of located plane
	private static int			mLocatedCount = 0;
	
	
	/// <summary>
	/// Gets the alpha blended plane.
	/// </summary>
	/// <returns>
	/// The alpha blended plane.
	/// </returns>
	/// <param name='mask'>
	/// Mask.
	/// </param>
	static public GameObject getAlphaBlendedPlane( Texture2D mask )
	{
		GameObject	newGo = CreatePlane( false );
		
		// renderer.material gives this plane its own material instance, so swapping the shader and
		// setting _Mask here leaves other planes' materials unchanged.
		newGo.renderer.material.shader = Shader.Find( "AddingLight/TransparentSelfIllumColorAlphaPower" ); 		
		newGo.renderer.material.SetTexture( "_Mask", mask );
	
		return newGo;
	}
	
	/// <summary>
	/// Destroies a plane
	/// </summary>
	/// <param name='go'>
	/// Go.
	/// </param>
	static public void DestroyPlane( GameObject go )
	{
		go.active = false;
		go.transform.parent 				= mPlaneRoot.transform;
		go.transform.localPosition 			= new Vector3( 0.0f , 0.0f , 0.0f );
		go.transform.localScale 			= new Vector3( 1.0f , 1.0f , 1.0f );
		go.transform.eulerAngles 			= new Vector3( 0.0f , 0.0f , 0.0f );
		go.name 							= "not_used";
		mPool.Add( go );
		
		mLocatedCount--;
	}
	
	static private GameObject CreatePlane( bool withCollider )
	{
		if (mPool.Count==0)
		{
			PoolAddObject();
		}
		
			GameObject newGo 				= mPool[ 0 ] as GameObject;
			newGo.active 				= true;
			newGo.transform.localPosition 		= new Vector3( 0.0f , 0.0f , 0.0f );
			newGo.transform.localScale 			= new Vector3( 1.0f , 1.0f , 1.0f );
			newGo.transform.eulerAngles 		= new Vector3( 0.0f , 0.0f , 0.0f );
			// Pooled planes are already under mPlaneRoot, since both PoolAddObject and
			// DestroyPlane parent them there, so this assignment keeps the local values reset
			// above.
			newGo.transform.parent 				= mPlaneRoot.transform;
			
			if (!withCollider && (newGo.collider != null) )
			{
                // Destroy takes effect after the current update loop, so the collider is still
                // present on the plane this call returns until then.
                GameObject.Destroy(newGo.collider);
			}
			
			if (withCollider && (newGo.collider==null) )
			{
				newGo.AddComponent<MeshCollider>();
			}
			
		mPool.RemoveAt( 0 );
		mLocatedCount++;
		return newGo;
	}
	
	static GameObject PoolAddObject()
	{
		GameObject	tempGo 	= cTools.createDynamicPlane( "PoolPlane_" + mPool.Count , Vector3.zero , new Vector2( 1.0f , 1.0f ) , new Rect( 0.0f , 0.0f , 1.0f , 1.0f ) , null , new Vector2( 0.5f , 0.5f ) , eBuildUp.Horizontal , Shader.Find( "Particles/Alpha Blended" ) );
		tempGo.transform.parent = mPlaneRoot.transform;	
		tempGo.active 			= false;
		tempGo.name 			= "not_used";
		
		mPool.Add( tempGo );
		
		return tempGo;
	}
	
	
	static public void DrawGUI( int y )
	{
		GUI.Box( new Rect( 0 , y , 600 , 20 ) , string.Empty );
		GUI.Label( new Rect( 10 , y , 600 , 60 ) , "Pool : " + mPool.Count + " elements       Located=" + mLocatedCount );
	}
	
}
