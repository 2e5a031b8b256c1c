/*
 * Caches textures in a static table keyed by string, so they can be looked up from anywhere until
 * ClearAll empties it.
 */
using UnityEngine;
using System.Collections;

public class fwTextureCacheMemory {

	static Hashtable mHashtable = new Hashtable(); 

	public static string GetName() { return "TextureCacheMemory";}
	public static string GetVersion() { return "v1.0"; }
	public static string GetDate() { return "04-03-2012"; }

	public static void Init(){		
	}
	
	public static void ClearAll(){
		mHashtable.Clear();
	}	

	public static void AddTexture( string str, Texture2D tex ){
		// The texture is renamed to the key even when the key is already taken, while the table
		// keeps the first texture stored under that key.
		tex.name = str;
		if( !mHashtable.ContainsKey( str ) ){
			mHashtable.Add( str, tex );
		}
	}

	public static bool Contains( string str ){
		return mHashtable.ContainsKey( str );
	}
	
	public static Texture2D GetTexture( string str ){
		if( mHashtable.ContainsKey( str ) ){
			return (mHashtable[str] as Texture2D);
		}
		return null;
	}

	public static void DrawGUI( int y ){
		GUI.Box( new Rect( 0,y,600,20 ), string.Empty );
		GUI.Label( new Rect(10,y,600,60), "TextureCacheMemory : " + mHashtable.Count+" elements" );
	}

	public static void Dump(){
		
		int i = 0;
		foreach (DictionaryEntry de in mHashtable) {
            Texture2D tex = de.Value as Texture2D;
            // Each entry logs both its texture name and its key, which differ only when a stored
            // texture was renamed after being added.
            Debug.Log(i + "  " + tex.name + "\n" + i + "  " + de.Key);
			i++;
  		}

	}
	
}
