/*
 * Holds static helpers for procedural meshes and a few display and ID utilities.
 * createDynamicPlane builds a grid plane with vertices, UVs, normals, tangents and triangles. The
 * setUV, initUV and AdaptPlaneToFrustrum methods rewrite the UVs or vertices of a plane built this
 * way, using the vertex order of its four-vertex form. The remaining methods format scores in
 * space-separated groups of three digits, make a random hexadecimal identifier, concatenate arrays
 * and merge one mesh into another. No static state is kept between calls.
 */
using UnityEngine; 
using System.Text;

/// <summary>
/// Class containing some tools for "coder" in 3d procedural meshes.
/// </summary>
public class cTools
{
	
	/// <summary>
	/// Creates a dynamic plane.
	/// </summary>
	/// <returns>
	/// The dynamic plane.
	/// </returns>
	/// <param name='name'>
	/// Name.
	/// </param>
	/// <param name='pos'>
	/// Position.
	/// </param>
	/// <param name='size'>
	/// Size.
	/// </param>
	/// <param name='uvRect'>
	/// UV rect in pixels.
	/// </param>
	/// <param name='tex'>
	/// Tex.
	/// </param>
	/// <param name='posPivotCoordHom'>
	/// Position pivot coord hom.
	/// </param>
	/// <param name='buildUp'>
	/// Build up.
	/// </param>
	static public GameObject createDynamicPlane( string name , Vector3 pos , Vector2 size , Rect uvRect , Texture tex , Vector2 posPivotCoordHom , eBuildUp buildUp )
    {
		// Shader.Find returns null when no shader of that name is loaded, and the full overload
		// then falls back to Transparent/Diffuse.
		Shader shader = Shader.Find( "ICI/TransparentSelfIllum" ); 
		return createDynamicPlane( name , pos , size , uvRect , tex , posPivotCoordHom , buildUp , shader );
	}
	
	static public GameObject createDynamicPlane( string name , Vector3 pos , Vector2 size , Rect uvRect , Texture tex , Vector2 posPivotCoordHom , eBuildUp buildUp , Shader shader )
	{
		// A countSubVertex of 0 builds the single-quad form, with 4 vertices and 2 triangles.
		return createDynamicPlane( name , pos , size , 0 , uvRect , tex , posPivotCoordHom , buildUp , shader );
	}

    /// <summary>
    /// Creates a dynamic plane.
    /// </summary>
    /// <returns>
    /// The dynamic plane.
    /// </returns>
    /// <param name='name'>
    /// Name.
    /// </param>
    /// <param name='pos'>
    /// Position.
    /// </param>
    /// <param name='size'>
    /// Size.
    /// </param>
    /// <param name='uvRect'>
    /// UV rect in pixels.
    /// </param>
    /// <param name='tex'>
    /// Tex.
    /// </param>
    /// <param name='posPivotCoordHom'>
    /// Position pivot coord hom.
    /// </param>
    /// <param name='buildUp'>
    /// Build up.
    /// </param>
	
	
	static public GameObject createDynamicPlane( 
	                        string name , 
	                        Vector3 pos , 
	                        Vector2 size , 
	                        int countSubVertex ,
	                        Rect uvRect , 
	                        Texture tex , 
	                        Vector2 posPivotCoordHom ,
	                        eBuildUp buildUp ,
	                        Shader shader 
	                    )
	{
		GameObject 	newGo = new GameObject( name );
		
		// Add Components
		MeshFilter	meshFilter = newGo.AddComponent( "MeshFilter" ) as MeshFilter;
		MeshRenderer meshRenderer=newGo.AddComponent( "MeshRenderer" ) as MeshRenderer;
		
		// Mesh  settings
		int tileCountX  	= (countSubVertex+1);     //     /|/|
		// With countSubVertex n, each side has n+1 tiles and n+2 vertices: n=1 gives 4 tiles, 9
		// vertices and 8 triangles. The Y counts always equal the X counts, which is why the X
		// values stand in for both axes below.
		int tileCountY  	= (countSubVertex+1);     //   -/-/-/-
		int verticesCountX  = (countSubVertex+2);     //   /|/|/|
		int verticesCountY  = (countSubVertex+2);     // -/-/-/-
		int tileCount  = tileCountX * tileCountX;
		int verticesCount  = verticesCountX * verticesCountX;
		
		int trisCount    = tileCount * 2;		
		Vector3[] vertices  = new Vector3[ verticesCount ];
		Vector2[] uvs       = new Vector2[ verticesCount ];
		Vector4[] tangents  = new Vector4[ verticesCount ];
		Vector3[] normals   = new Vector3[ verticesCount ];
		int[]     triangles = new int[ trisCount * 3 ] ;
		Vector3 normal = Vector3.up;
		Vector4 tangent = new Vector4( 0.0f , 1.0f , 0.0f , 1.0f );
		
		// Mesh Creation
		meshFilter.mesh     = new Mesh();
		meshFilter.mesh.name = name + "Mesh";		    
		meshFilter.mesh.Clear();
		
		// Vertex position
		float halfX = (-posPivotCoordHom.x) * size.x;
		// posPivotCoordHom is the pivot as a fraction of size. Size (2, 1) with pivot (0.5, 0.5)
		// spans x from -1 to 1 and y from -0.5 to 0.5, while pivot (0, 0) puts the pivot at one
		// corner.
		float halfX2 = (1.0f-posPivotCoordHom.x) * size.x;
		float halfY = (-posPivotCoordHom.y) * size.y;
		float halfY2 = (1.0f-posPivotCoordHom.y) * size.y;
		
		// Compute uv's flip in Y because texture are flip in Y.
		if ( tex != null )
		{
			// uvRect counts rows from the top. With a texture height of 256, a y of 0 and a rect
			// height of 64, y becomes 192.
			uvRect.y = tex.height - uvRect.y - uvRect.height;
		}
		
		// Check flip up build up
		switch ( buildUp )
		{
		// Horizontal lays the plane in XZ facing +Y, and Vertical lays it in XY facing +Z.
		case eBuildUp.Horizontal :
			normal    = new Vector3(0f,1f,0f);
			break;
		case eBuildUp.Vertical :
			normal    = new Vector3(0f,0f,1f);
			break;
		}
			
		// Compute infos
		
		// make sure mapping when changing the mesh mapping parameters 
		Vector2 topleft = new Vector2( 1.0f , 1.0f );
		// Without a texture, the counters run from 1 down to 0, so mirroring them maps the plane
		// onto the full 0 to 1 range.
		Vector2 bottomright = new Vector2( 0.0f , 0.0f );
		if ( tex != null )
		{
		    // Converts the pixel rect to the 0 to 1 range: with a texture width of 256, x of 64
		    // and rect width of 128, U runs from 0.25 to 0.75.
		    topleft = new Vector2( uvRect.x / tex.width , uvRect.y / tex.height );
		    bottomright = new Vector2( ( uvRect.x + uvRect.width ) / tex.width , ( uvRect.y + uvRect.height ) / tex.height );
		}
		
		
		
		float deltaVerticesX  = ( halfX2 - halfX ) / tileCountX;
		float deltaVerticesY  = ( halfY2 - halfY ) / tileCountX;
		float deltaUVX  = ( bottomright.x - topleft.x ) / tileCountX;
		float deltaUVY  = ( bottomright.y - topleft.y ) / tileCountX;
		
		// Create vertices
		int index = 0;
		float vertX  	= halfX;
		float uvcounterX = topleft.x;
		// x is the outer loop, so vertices are stored column by column at index x * verticesCountX
		// + y. For the single quad, 0 is (min, min), 1 is (min, max), 2 is (max, min) and 3 is
		// (max, max), the order that getCorner, setUV2Plane, initUVPlane and AdaptPlaneToFrustrum
		// index by.
		for ( int x = 0; x < verticesCountX ; x++ )
		{
			float vertY 	 = halfY;
			float uvcounterY = topleft.y;
			for ( int y = 0; y < verticesCountX ; y++ )
		    {
				// Vertices
				vertices[ index ] 	= buildUp == eBuildUp.Horizontal ? new Vector3(vertX, 0f, vertY ) : new Vector3(vertX, vertY, 0f);
				// Both axes are mirrored within the rectangle; setUVPlane writes its counters without
				// this mirroring.
				uvs[ index ] 	= new Vector3( topleft.x + bottomright.x - uvcounterX  , topleft.y + bottomright.y - uvcounterY );
				normals[ index ] 	= normal;
				tangents[ index ] 	= tangent;
				index++;
				
				// Vert
				vertY	  += deltaVerticesY;
				uvcounterY += deltaUVY;
				
		    }
			vertX 	  += deltaVerticesX;
			uvcounterX += deltaUVX;
		}
		
		// Create faces
		int tris = 0;
		for (int x = 0; x < tileCountX; x++)
		{
			for (int y = 0; y < tileCountY; y++)
			{
				// vs and vsi are neighbours along y in column x, and vsip and vsij are the same
				// two positions in column x + 1.
				int vs = x * verticesCountX + y;
				int vsi = x * verticesCountX + y + 1;
				int vsip = ( x + 1 ) * verticesCountX + y + 1;
				int vsij = ( x+1 ) * verticesCountX + y;
				
				vsip %= verticesCount;
				vsij %= verticesCount;
				
			    // Each tile becomes triangles (vs, vsi, vsip) and (vs, vsip, vsij); for the single
			    // quad these are indices 0, 1, 3 and 0, 3, 2.
			    triangles[tris+0] = vs;
			    triangles[tris+1] = vsi;
			    triangles[tris+2] = vsip;
			    triangles[tris+3] = vs;
			    triangles[tris+4] = vsip;
			    triangles[tris+5] = vsij;
			 
			    tris += 6;

			}
		}
		
		// Vertices are assigned before triangles because Unity rejects triangle indices beyond the
		// current vertex count. uv, uv2, normals and tangents each need one entry per vertex.
		meshFilter.mesh.vertices = vertices;
		meshFilter.mesh.uv = uvs;
		// The second UV channel starts as a copy of the first; setUV2Plane and initUV2Plane can
		// replace it later.
		meshFilter.mesh.uv2 = uvs;
		meshFilter.mesh.normals = normals;
		meshFilter.mesh.triangles = triangles;
		meshFilter.mesh.tangents = tangents;
		
		
		// Positionning
		newGo.transform.position	= pos;
			
		// Render Settings
		newGo.renderer.material.mainTexture		= tex;
		
		if ( shader == null )
		{
			shader = Shader.Find( "Transparent/Diffuse" );
		}
		
		// renderer.material gives this object its own material instance, so the shader and colours
		// set here leave other objects' materials unchanged.
		newGo.renderer.material.shader			= shader; 	
		 
		newGo.renderer.material.SetColor( "_Emission" , Color.gray );
		newGo.renderer.material.SetColor( "_Color" , Color.gray );
		newGo.renderer.material.SetColor( "_SpecColor" , Color.black );
		
		
		return newGo;
	}
	
	
	static public Vector3 getCorner( GameObject plane , int corner )
	{
		MeshFilter meshFilter = plane.GetComponent( "MeshFilter" ) as MeshFilter;
		// corner indexes the column order built in createDynamicPlane: on the single quad, 3 is
		// the (max, max) corner.
		return meshFilter.mesh.vertices[ corner ];
	}
	
	static public void setUVPlane( GameObject plane , Rect uvRect )
	{
		Texture2D	tex = plane.renderer.material.mainTexture as Texture2D;
		setUVPlane( plane , uvRect , tex );
	}
	
	static public void setUVPlane( GameObject plane , Rect uvRect , Texture2D tex )
	{
		MeshFilter meshFilter = plane.GetComponent( "MeshFilter" ) as MeshFilter;

		Vector2[] uvs = new Vector2[4];
		
		// Compute uv's flip in Y because texture are flip in Y.
		uvRect.y = tex.height - uvRect.y - uvRect.height;
		
		Vector2 topleft = new Vector2( uvRect.x / tex.width , uvRect.y / tex.height );
		Vector2 bottomright = new Vector2( ( uvRect.x + uvRect.width ) / tex.width , ( uvRect.y + uvRect.height ) / tex.height );
		// Derives the grid size from the index count: a single quad has 6 indices, 6 / 2 = 3, and
		// the truncated square root 1 gives 2 vertices per side and 4 UVs, which fills the array
		// above.
		int trisCount = meshFilter.mesh.triangles.Length / 2;
	
		int tileCountX = (int)Mathf.Sqrt( trisCount );
		int verticesCountX = tileCountX + 1;
		
		float deltaUVX = ( bottomright.x - topleft.x ) / tileCountX;
		float deltaUVY = ( bottomright.y - topleft.y ) / tileCountX;
		
		// Create uv
		float uvcounterX = topleft.x;
		int index = 0;
		for ( int x = 0; x < verticesCountX ; x++ )
		{
			float uvcounterY = topleft.y;
			for ( int y = 0; y < verticesCountX ; y++ )
		    {
				uvs[index] = new Vector3( uvcounterX , uvcounterY );
				index++;

				uvcounterY += deltaUVY;
		    }
			uvcounterX += deltaUVX;
		}		
		meshFilter.mesh.uv = uvs;
		meshFilter.mesh.uv2 = uvs;
	}
	


    static public void setUV2Plane(GameObject plane, Rect uvRect)
    {
        // Like setUVPlane, this takes the pixel size for the rect from the plane's current main
        // texture.
        Texture2D tex = plane.renderer.material.mainTexture as Texture2D;
        setUV2Plane(plane, uvRect, tex);

    }

	static public void setUV2Plane( GameObject plane , Rect uvRect , Texture2D tex )
	{
		MeshFilter meshFilter = plane.GetComponent( "MeshFilter" ) as MeshFilter;

		Vector2[] uvs = new Vector2[4];
		
		// Compute uv's flip in Y because texture are flip in Y.
		uvRect.y = tex.height - uvRect.y - uvRect.height;
		
		Vector2 topleft = new Vector2( uvRect.x / tex.width , uvRect.y / tex.height );
		Vector2 bottomright = new Vector2( ( uvRect.x + uvRect.width ) / tex.width , ( uvRect.y + uvRect.height ) / tex.height );

		// Needs a 4-vertex plane, since Mesh.uv2 must hold one entry per vertex. The order is
		// the column order of the vertices: topleft, (left, bottom), (right, top), bottomright.
		uvs[0] = new Vector2( topleft.x , topleft.y );
		uvs[1] = new Vector2( topleft.x , bottomright.y );
		uvs[2] = new Vector2( bottomright.x , topleft.y );
		uvs[3] = new Vector2( bottomright.x , bottomright.y );

		meshFilter.mesh.uv2 = uvs;
	}
	
	static public void initUVPlane( GameObject plane )
	{
		MeshFilter meshFilter = plane.GetComponent( "MeshFilter" ) as MeshFilter;
		Vector2[] newUvs = new Vector2[ 4 ];
		
		newUvs[0] = new Vector2( 0.0f , 0.0f );
		newUvs[1] = new Vector2( 0.0f , 1.0f );
		newUvs[2] = new Vector2( 1.0f , 0.0f );
		newUvs[3] = new Vector2( 1.0f , 1.0f );

		// These are the same UVs that createDynamicPlane gives a quad built without a texture, so
		// a plane built that way returns to its full 0 to 1 mapping. Only the first channel is
		// reset.
		meshFilter.mesh.uv = newUvs;
	}

	static public void initUV2Plane( GameObject plane )
	{
		MeshFilter meshFilter = plane.GetComponent( "MeshFilter" ) as MeshFilter;
		Vector2[] newUvs = new Vector2[ 4 ];
		
		newUvs[0] = new Vector2( 0.0f , 0.0f );
		newUvs[1] = new Vector2( 0.0f , 1.0f );
		newUvs[2] = new Vector2( 1.0f , 0.0f );
		newUvs[3] = new Vector2( 1.0f , 1.0f );
		
		meshFilter.mesh.uv2 = newUvs;
	}

	
	static public void AdaptPlaneToFrustrum( GameObject plane , Camera cam , float dist )
	{
		MeshFilter 	meshFilter 	= plane.GetComponent( "MeshFilter" ) as MeshFilter;
		Vector3[] newVertices 	= meshFilter.mesh.vertices;
		
		// Each viewport corner at distance dist is taken to world space and then into camera-local
		// space. Indices 0, 2, 3 and 1 get bottom-left, bottom-right, top-right and top-left,
		// which matches the quad's column order.
		newVertices[ 0 ] = cam.transform.InverseTransformPoint( cam.ViewportToWorldPoint( new Vector3( 0.0f , 0.0f , dist ) ) );
		newVertices[ 2 ] = cam.transform.InverseTransformPoint( cam.ViewportToWorldPoint( new Vector3( 1.0f , 0.0f , dist ) ) );
		newVertices[ 3 ] = cam.transform.InverseTransformPoint( cam.ViewportToWorldPoint( new Vector3( 1.0f , 1.0f , dist ) ) );
		newVertices[ 1 ] = cam.transform.InverseTransformPoint( cam.ViewportToWorldPoint( new Vector3( 0.0f , 1.0f , dist ) ) );
		
		// Depth is dropped because the plane itself is placed at local z = dist below. With unit
		// scale, keeping it would push the vertices a second dist further.
		newVertices[ 0 ].z = 0.0f;
		newVertices[ 1 ].z = 0.0f;
		newVertices[ 2 ].z = 0.0f;
		newVertices[ 3 ].z = 0.0f;
		
		meshFilter.mesh.vertices = newVertices;
		
		// Parenting to the camera with identity rotation aligns the plane's local axes with the
		// camera's, so the quad fills the view at that distance and moves with the camera.
		plane.transform.parent 			= cam.transform;
		plane.transform.localRotation 	= Quaternion.identity;
		plane.transform.localPosition 	= new Vector3( 0.0f , 0.0f , dist );
	}


	
	/// <summary>
	/// Gets the formated score.
	/// </summary>
	/// <returns>
	/// The formated score.
	/// </returns>
	/// <param name='score'>
	/// Score.
	/// </param>
	static public string GetFormatedScore( int score )
		{
			string scoreAff = string.Empty;
		// Splits the score into millions, thousands and units: 1234567 gives 1, 234 and 567 and
		// the result "1 234 567 ", and 1005007 gives "1 005 007 ".
		int part3 = score / 1000000;
		int part2 = (score / 1000) - (part3*1000);
		int part1 = score - (part2*1000) - (part3 * 1000000);
		if ( part3 > 0 )
		{
			scoreAff += part3 + " ";
		}
		// Thousands are shown whenever millions are, and each lower group is then zero-padded to
		// three digits, so 1000005 gives "1 000 005 ".
		if ( ( part2 > 0 ) || ( part3 > 0 ) )
		{
			if ( part3 > 0 )
			{
				if ( part2 < 10 )
				{
					scoreAff += "00";
				}
				else if ( part2 < 100 )
				{
					scoreAff += "0";
				}
			}
			scoreAff += part2 + " ";
			if ( part1 < 10 )
			{
				scoreAff += "00";
			}
			else if ( part1 < 100 )
			{
				scoreAff += "0";
			}
		}
		// Every result ends with a space, even a score of 0, which gives "0 ".
		scoreAff += part1;
		scoreAff += " ";
		return scoreAff;	
	}

	/// <summary>
	/// Gets the formated score.
	/// </summary>
	/// <returns>
	/// The formated score.
	/// </returns>
	/// <param name='score'>
	/// Score.
	/// </param>
	static public string GetFormatedScore( string score )
	{
		string scoreAff = string.Empty;
		int	len = score.Length;

		for ( int i = 0 ; i < len ; i++ )
		{
			// A space goes before each character whose remaining count is a multiple of three.
			// "1234567" becomes "1 234 567", but "123456" gets a leading space, " 123 456". No
			// trailing space is added, unlike the int overload.
			if ( ( ( len - i ) % 3 ) == 0 )
			{
				scoreAff += " ";			
			}
			scoreAff += score.Substring( i , 1 );
		}
		return scoreAff;	
	}
	
	/// <summary>
	/// Gets the unique identifier.
	/// </summary>
	/// <returns>
	/// The unique identifier.
	/// </returns>
	static public string GetUniqueIdentifier()
	{
		string UID 	= string.Empty;
		byte[] data = new byte[ 16 ];
		System.Security.Cryptography.RNGCryptoServiceProvider rng = new System.Security.Cryptography.RNGCryptoServiceProvider();
		rng.GetBytes( data );
		for ( int i = 0 ; i < 16 ; i++ )
		{
			// ToString("X") gives one or two uppercase hex digits, so PadLeft makes each byte
			// exactly two: 10 becomes "0A". The 16 bytes give a 32-character string.
			UID 		+= data[ i ].ToString( "X" ).PadLeft( 2 , '0' );
		}
		Debug.Log( "Generate UID : " + UID );
		return UID;
	}
	
	
	
	// =======================================================
	static public int[] AppendArray( int[] a1 , int[] a2 , int l1 , int l2 )
	{
		if ( ( a1 == null ) || ( a2 == null ) )
		{
			Debug.Log("arraynull");
			return null;
		}
		
		Debug.Log("a1="+l1+" a2="+l2);
		// The lengths come from l1 and l2, not from the arrays. a1 {1, 2, 3}, a2 {9}, l1 2 and l2
		// 1 give {1, 2, 9}, and a length beyond its array's size throws IndexOutOfRangeException.
		int[] newArray = new int[ l1 + l2 ];
		for ( int i = 0 ; i < l1 ; i++ )
		{
			newArray[ i ] = a1[ i ];
		}
		for ( int i = 0 ; i < l2 ; i++ )
		{
			newArray[ i + l1 ] = a2[ i ];
		}
		return newArray;
	}
	
	
	/// <summary>
	/// Same null handling and copying rules as the int overload; the Vector3 and Vector2 overloads
	/// below work the same way.
	/// </summary>
	static public Vector4[] AppendArray( Vector4[] a1 , Vector4[] a2 , int l1 , int l2 )
	{
		if ( ( a1 == null ) || ( a2 == null ) )
		{
			Debug.Log("arraynull");
			return null;
		}
		
		Debug.Log("a1="+l1+" a2="+l2);
		Vector4[] newArray = new Vector4[ l1 + l2 ];
		for ( int i = 0 ; i < l1 ; i++ )
		{
			newArray[ i ] = a1[ i ];
		}
		for ( int i = 0 ; i < l2 ; i++ )
		{
			newArray[ i + l1 ] = a2[ i ];
		}
		return newArray;
	}
	
	static public Vector3[] AppendArray( Vector3[] a1 , Vector3[] a2 , int l1 , int l2 )
	{
		if ( ( a1 == null ) || ( a2 == null ) )
		{
			Debug.Log("arraynull");
			return null;
		}
		
		Debug.Log("a1="+l1+" a2="+l2);
		Vector3[] newArray = new Vector3[ l1 + l2 ];
		for ( int i = 0 ; i < l1 ; i++ )
		{
			newArray[ i ] = a1[ i ];
		}
		for ( int i = 0 ; i < l2 ; i++ )
		{
			newArray[ i + l1 ] = a2[ i ];
		}
		return newArray;
	}	
	
	
	static public Vector2[] AppendArray( Vector2[] a1 , Vector2[] a2 , int l1 , int l2 )
	{
		if ( ( a1 == null ) || ( a2 == null ) )
		{
			Debug.Log("arraynull");
			return null;
		}
		
		Debug.Log("a1="+l1+" a2="+l2);
		Vector2[] newArray = new Vector2[ l1 + l2 ];
		for ( int i = 0 ; i < l1 ; i++ )
		{
			newArray[ i ] = a1[ i ];
		}
		for ( int i = 0 ; i < l2 ; i++ )
		{
			newArray[ i + l1 ] = a2[ i ];
		}
		return newArray;
	}	

	static public void LogMeshInfo( GameObject go )
	{
		MeshFilter 	meshFilter 	= go.GetComponent( "MeshFilter" ) as MeshFilter;
		Debug.Log("================");
		Debug.Log("Mesh info :");
		Debug.Log("name : "+go.name);
		Debug.Log("vertexCount : "+meshFilter.mesh.vertexCount);
		// triangles.Length counts indices, three per triangle, so a single quad logs 6 here.
		Debug.Log("triangle count : "+meshFilter.mesh.triangles.Length);
		Debug.Log("vertices count : "+meshFilter.mesh.vertices.Length);
		Debug.Log("uv count : "+meshFilter.mesh.uv.Length);
		Debug.Log("normals count : "+meshFilter.mesh.normals.Length);
		Debug.Log("uv1 count : "+meshFilter.mesh.uv1.Length);
		Debug.Log("uv2 count : "+meshFilter.mesh.uv2.Length);
		Debug.Log("colors count : "+meshFilter.mesh.colors.Length);
		Debug.Log("tangents count : "+meshFilter.mesh.tangents.Length);
		Debug.Log("================");
	}
	
	/// <summary>
	/// Bakes go2's mesh into go1's local space and replaces go1's shared mesh with the result.
	/// go2 is left unchanged.
	/// </summary>
	static public void AppendMesh( GameObject go1 , GameObject go2 )
	{
		MeshFilter 	meshFilter1 	= go1.GetComponent( "MeshFilter" ) as MeshFilter;
		MeshFilter 	meshFilter2 	= go2.GetComponent( "MeshFilter" ) as MeshFilter;
		
		Mesh mesh 						= new Mesh();
		CombineInstance[] combine 		= new CombineInstance[2];
		
		
		combine[0].mesh 				= meshFilter1.mesh;
		combine[0].transform 			= Matrix4x4.identity;
		
		combine[1].mesh 				= meshFilter2.mesh;
		// Maps go2's local vertices to world space and then into go1's local space. go1's own mesh
		// is already in that space, hence the identity above.
		combine[1].transform 			= go1.transform.worldToLocalMatrix * go2.transform.localToWorldMatrix;
		
		// CombineMeshes merges sub-meshes by default, so the result is one sub-mesh whatever the
		// inputs had.
		mesh.CombineMeshes(combine);
		
		// The result replaces the mesh that go1's filter holds; the meshes read above are not
		// modified.
		meshFilter1.sharedMesh = mesh;
	}
}
