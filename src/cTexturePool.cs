/*
 * Hands out square textures of cSettings.TEXMAP_WIDTH pixels per side, reusing returned ones.
 * CreateTexture takes the first pooled texture, building one when none is left, and clears it to
 * black. DestroyTex appends a texture for later reuse and lowers the in-use count that
 * CreateTexture raises.
 */
using UnityEngine; 
using System.Collections;

public class cTexturePool 
{
	// Pool management 
	private static ArrayList 	mPool 			= new ArrayList( 200 );
	
	/// Count of located elem
	private static int			mLocatedCount 	= 0;
	private static Color[]		mEmpty			= null; // Buffer for texture clear
	
	
	static public Texture2D getTexture()
	{
		return CreateTexture();
	}
	
	
	/// <summary>
	/// Destroies a texture
	/// </summary>
	static public void DestroyTex( Texture2D tex )
	{
		mPool.Add( tex );
		mLocatedCount--;
	}
	
	static private Texture2D CreateTexture()
	{
		if ( mEmpty == null )
		{
			// Built on first use and then shared by every clear; it holds one pixel for each pixel
			// of a pooled texture.
			mEmpty = new Color[ cSettings.TEXMAP_WIDTH * cSettings.TEXMAP_WIDTH ];
			for ( int i = 0 ; i < ( cSettings.TEXMAP_WIDTH * cSettings.TEXMAP_WIDTH ) ; i++ )
			{
				mEmpty[ i ] = Color.black;
			}
		}
		
		if (mPool.Count==0)
		{
			PoolAddObject();
		}
		
			Texture2D newTex 	= mPool[ 0 ] as Texture2D;
			newTex.SetPixels(mEmpty);
			// Apply uploads the cleared pixels to the GPU; SetPixels alone doesn't change what is
			// drawn.
			newTex.Apply();
		
		mPool.RemoveAt( 0 );
		mLocatedCount++;
		return newTex;
	}
	
	static Texture2D PoolAddObject()
	{
		Texture2D 	tex = new Texture2D( cSettings.TEXMAP_WIDTH , cSettings.TEXMAP_WIDTH , cSettings.TextureFormat , false );
		mPool.Add( tex );
		return tex;
	}
	
	
	static public void DrawGUI( int y )
	{
		GUI.Box( new Rect( 0 , y , 600 , 20 ) , string.Empty );
		GUI.Label( new Rect( 10 , y , 600 , 60 ) , "Pool : " + mPool.Count + " elements       Located=" + mLocatedCount );
	}
	
}
