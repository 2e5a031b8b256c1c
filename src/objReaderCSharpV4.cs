/*
   downloads a .obj file from the web and makes a mesh out of it.
   can handle quads and shared edges - but no mtl support.
*/

using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;


public class objReaderCSharpV4 : MonoBehaviour
{

   #region sets at editor
   /// <summary>
   /// URL to an .obj file. Can also be a local file:/// url.
   /// </summary>
      public string _textFieldString = "http://models.example/data/obj/cessna.obj";
   /// <summary>
   /// URL to a texture. only PNG or JPG assumed.
   /// </summary>
   public string _textureLink = string.Empty ;
   /// <summary>
   /// name of the mesh.
   /// </summary>
   public string _meshName = "unknown";
   #endregion
   
   #region privates

   #region default variables
   private Mesh _myMesh;
   /// <summary>
   /// One material is shared by every load; its texture is replaced when a texture link is
   /// downloaded.
   /// </summary>
   private Material _myMaterial = new Material(Shader.Find("Diffuse")); 
   
	private Vector3[] _vertexArray;
	private Vector3[] _normalArray;
	private Vector2[] _uvArray;
	
	private int[] _triangleArray;

	
	
	#region ArrayLists
	/// <summary>
	/// Raw v, vn and vt values in file order; face indices refer to them counting from 1.
	/// </summary>
	private ArrayList _vertexArrayList		= new ArrayList();
	private ArrayList _normalArrayList		= new ArrayList();
	private ArrayList _uvArrayList 			= new ArrayList();
	
	/// <summary>
	/// One Vector3 per triangle corner, holding vertex, UV and normal indices in x, y and z, with 0
	/// where the face gives none.
	/// </summary>
	private ArrayList _facesVertNormUV		= new ArrayList();
	#endregion
	#endregion
	#endregion

   #region debug logic or unusable..
   
   
   
   	/// <summary>
	/// only used for debugging purposes for now.
	/// </summary>
	public IEnumerator Init(string gameObjectName)
	{
		yield return StartCoroutine(SomeFunction(gameObjectName));
	}

	public void OnGUI()
	{
		_textFieldString = GUI.TextField (new Rect(10,10,300,20),_textFieldString); 
      _textureLink = GUI.TextField (new Rect(10,40,300,20),_textureLink); 

      if(GUI.Button(new Rect(10,70,100,20),"click"))
      {
         // Loads into the scene object named "GameObject".
         StartCoroutine(Init("GameObject"));

      }

	}

   #endregion

   #region methods
   
	void initArrayLists ()
   {
      // Called before each load so values from an earlier file do not add to the next one.
      _uvArrayList            = new ArrayList();
      _normalArrayList		 = new ArrayList();
      _vertexArrayList		 = new ArrayList();
	  _facesVertNormUV		 = new ArrayList();
   }

   public IEnumerator SomeFunction (string gameObjectName)
	{
      GameObject obj_gameobject = GameObject.Find(gameObjectName);
      initArrayLists();
      if (_myMesh!=null)
      {
         // The previous mesh is destroyed before a new one replaces it.
         Destroy(_myMesh);
      }
      _myMesh = new Mesh();
      _myMesh.name = _meshName;

		WWW www3d = new WWW (_textFieldString);
		yield return www3d;
			
		string textString = www3d.data;
		// ReadLine splits on single spaces, so doubled spaces would leave empty tokens and shift
		// the numbers. Two passes turn a run of four spaces into two, then into one.
		textString = textString.Replace("  "," ");
       textString = textString.Replace("  "," ");
      	LoadFile ( textString );

        // Vertices are set before triangles, since Unity rejects triangle indices beyond the
        // current vertex count.
        _myMesh.vertices = _vertexArray;
        _myMesh.triangles = _triangleArray;
        if (_uvArrayList.Count > 0)
        {
            _myMesh.uv = _uvArray;
        }
        if (_normalArrayList.Count > 0)
        {
            _myMesh.normals = _normalArray;
        }
        else
        {
            // Without vn lines, normals are computed from the triangles.
            _myMesh.RecalculateNormals();
        }

      _myMesh.RecalculateBounds();
      if(!(MeshFilter)obj_gameobject.GetComponent("MeshFilter")) {
         obj_gameobject.AddComponent("MeshFilter");
      }
      MeshFilter meshFilter = (MeshFilter)obj_gameobject.GetComponent("MeshFilter");
      meshFilter.mesh = _myMesh;
      if(!(MeshRenderer)obj_gameobject.GetComponent("MeshRenderer") ) {
         obj_gameobject.AddComponent("MeshRenderer");
         obj_gameobject.renderer.material = _myMaterial;
      }
      // The texture is fetched only when the file has texture coordinates and a link is set.
      if(_uvArrayList.Count > 0 && _textureLink != string.Empty) {
      WWW wwwtx = new WWW(_textureLink);
         yield return wwwtx;
         _myMaterial.mainTexture = wwwtx.texture;
      }
      
      MeshRenderer meshRenderer = (MeshRenderer)obj_gameobject.GetComponent("MeshRenderer");
      if(_uvArrayList.Count > 0 && _textureLink != string.Empty) {
         meshRenderer.material = _myMaterial;
         _myMaterial.shader = Shader.Find ("Diffuse");
      }

      yield return new WaitForFixedUpdate();
	}

    /// <summary>
    /// Loads the .obj file.
    /// </summary>
    /// <param name='s'>
    /// S. The .obj text.
    /// </param>
    public void LoadFile (string s)
    {
       // Splits on '\n' only; ReadLine trims any trailing '\r' from each line.
       string[] lineSplit = s.Split(new[]  { "\n"[0] });
        foreach (string line in lineSplit)
        {
            ReadLine(line);
        }
		
		
		ArrayList finalPlaces = new ArrayList();
		
		// Merges corners that share the same vertex, UV and normal indices into one output vertex.
		// This is O(n²) in the number of triangle corners.
		for(int i=0; i < _facesVertNormUV.Count; i++)
		{
			if(_facesVertNormUV[i] != null)
			{
				PlacesByIndex index = new PlacesByIndex(i);
				index._places.Add(i);
				for(int j=0; j < _facesVertNormUV.Count; j++)
				{
					if(_facesVertNormUV[j] != null && i != j)
					{
						Vector3 value1 = (Vector3)_facesVertNormUV[i];
						Vector3 value2 = (Vector3)_facesVertNormUV[j];
						
						if(value1.x == value2.x && value1.y == value2.y && value1.z == value2.z)
						{
							index._places.Add(j);
							_facesVertNormUV[j] = null;
						}
					}
				}
				
				finalPlaces.Add(index);
			}
		}
		
		
		_vertexArray	     = new Vector3[finalPlaces.Count];
		_uvArray		     = new Vector2[finalPlaces.Count];
		_normalArray	  = new Vector3[finalPlaces.Count];
		// _triangleArray keeps one slot per original corner, nulled ones included, and each slot
		// receives the number of its merged vertex.
		_triangleArray  = new int[_facesVertNormUV.Count];
		
		// For example, "f 1 2 3 4" yields corners (1,0,0), (2,0,0), (3,0,0), (1,0,0), (3,0,0) and
		// (4,0,0). The groups {0,3}, {1}, {2,4} and {5} then give four vertices and triangles
		// 0,1,2,0,2,3.
		int counter = 0;
		foreach(PlacesByIndex placesByIndex in finalPlaces)
		{
			foreach(int place in placesByIndex._places)
			{
				_triangleArray[place] = counter;
			}
			
			Vector3 corner = (Vector3)_facesVertNormUV[placesByIndex._index];
			// OBJ indices count from 1, hence the -1.
			_vertexArray[counter] = (Vector3)_vertexArrayList[(int)corner.x - 1];
			
			if(_uvArrayList.Count > 0)
			{
				Vector3 uv = (Vector3)_uvArrayList[(int)corner.y - 1];
				_uvArray[counter] = new Vector2(uv.x, uv.y);
			}
			
			if(_normalArrayList.Count > 0)
			{
				_normalArray[counter] = (Vector3)_normalArrayList[(int)corner.z - 1];
			}
			
			
			counter++;
		}
    }
    /// <summary>
    /// Reads the line.
    /// </summary>
    /// <param name='s'>
    /// S. The current line.
    /// </param>
    public void ReadLine (string s)
    {
        char[] splitIdentifier = new[] { ' ', '\n', '\t', '\r' };
        // Trimming removes a trailing '\r', so files with CRLF line endings still match the
        // keywords below.
        s = s.TrimEnd(splitIdentifier);
      
        string[] splitArray = s.Split( new[] { " "[0] });

        foreach (string split in splitArray)
        {
            split.Trim();
        }
		
		// Lines with any other first token, such as comments or groups, are ignored.
		if(splitArray[0] == "v")
		{
			_vertexArrayList.Add(new Vector3(Convert.ToSingle(splitArray[1], CultureInfo.InvariantCulture), Convert.ToSingle(splitArray[2], CultureInfo.InvariantCulture), Convert.ToSingle(splitArray[3], CultureInfo.InvariantCulture)));
		}
		if(splitArray[0] == "vn")
		{
			_normalArrayList.Add(new Vector3(Convert.ToSingle(splitArray[1], CultureInfo.InvariantCulture), Convert.ToSingle(splitArray[2], CultureInfo.InvariantCulture), Convert.ToSingle(splitArray[3], CultureInfo.InvariantCulture)));
		}
		if(splitArray[0] == "vt")
		{
			// Only the first two texture coordinates are read; z stays 0.
			_uvArrayList.Add(new Vector3(Convert.ToSingle(splitArray[1], CultureInfo.InvariantCulture), Convert.ToSingle(splitArray[2], CultureInfo.InvariantCulture)));
		}
		if(splitArray[0] == "f")
		{
			ArrayList faceArray = new ArrayList();
			ArrayList tempArray = new ArrayList();
			
			for(int i = 1; i < splitArray.Length; i++)
			{
				Vector3 tempVector = new Vector3(0,0);
				
				// A token is v, v/vt, v//vn or v/vt/vn; empty parts leave that component at 0.
				string[] temp = splitArray[i].Split(new[]{"/"[0]});
				
				tempVector.x = Convert.ToInt32(temp[0], CultureInfo.InvariantCulture);
				if(temp.Length > 1)
				{
					if(temp[1] != string.Empty)
					{
						tempVector.y = Convert.ToInt32(temp[1], CultureInfo.InvariantCulture);
					}
				}
				if(temp.Length > 2)
				{
					if(temp[2] != string.Empty)
					{
						tempVector.z = Convert.ToInt32(temp[2], CultureInfo.InvariantCulture);
					}
				}
				
				faceArray.Add(tempVector);
			}
			
			// Fan triangulation turns a face with n corners into n-2 triangles (0,i,i+1), so a
			// quad gives two.
			for(int i = 1; i < faceArray.Count-1; i++)
			{
				tempArray.Add((Vector3)faceArray[0]);
				tempArray.Add((Vector3)faceArray[i]);
				tempArray.Add((Vector3)faceArray[i+1]);
			}
			
			foreach(Vector3 i in tempArray)
			{
				_facesVertNormUV.Add(i);
			}
		}
    }

    /// <summary>
    /// internal class for saving all faces for indexing.
    /// </summary>
	internal class PlacesByIndex
	{
		/// <summary>
		/// The first corner slot of a group; its triple is the one copied into the output arrays.
		/// </summary>
		public int _index;
		/// <summary>
		/// Every corner slot, itself included, that shares that vertex, UV and normal triple.
		/// </summary>
		public ArrayList _places = new ArrayList();
		
		public PlacesByIndex(int index)
		{
			_index = index;
		}
	}
   #endregion
}
