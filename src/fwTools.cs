/*
 * Holds standalone helpers: a random hexadecimal identifier, joining the leading parts of two
 * arrays for several element types, and a spherical to Cartesian conversion.
 */
using UnityEngine;

public class fwTools {
	
	public static string GetName() { return "Tools";}
	public static string GetVersion() { return "v1.0"; }
	public static string GetDate() { return "04-03-2012"; }

	// return a unique identifier base on hexadecimal and random
    public static string GetUniqueIdentifier()
    {
        string ret = string.Empty;
        byte[] b = new byte[16];
        for (int i = 0; i < 16; i++)
        {
            // The integer Random.Range excludes its upper bound, so each byte is 0 to 254. PadLeft
            // turns a value such as 10, printed as A, into 0A, giving 32 characters in all.
            b[i] = (byte)Random.Range(0, 255);
            ret += b[i].ToString("X").PadLeft(2, '0');
        }
        Debug.Log("Generate UID : " + ret);
        return ret;
    }
	
	
	// fusion a1 et a2
	public static int[] AppendArray( int[] a1, int[] a2, int l1, int l2 ){
		
		if( a1 == null || a2 == null ){
			Debug.Log("arraynull");
            return null;	
		}
		
		Debug.Log("a1="+l1+" a2="+l2 );
		int[] ret = new int[ l1 + l2 ];
		
		for( int i=0; i<l1; i++ ){
			ret[i] = a1[i];
		}
		for( int i=0; i<l2; i++ ){
			ret[i + l1] = a2[i] ;
		}
		return ret;
	}
    public static Vector4[] AppendArray(Vector4[] a1, Vector4[] a2, int l1, int l2)
    {
        if (a1 == null || a2 == null)
        {
            Debug.Log("arraynull");
            return null;
        }
		Debug.Log("a1="+l1+" a2="+l2 );
        Vector4[] ret = new Vector4[l1 + l2];

        for (int i = 0; i < l1; i++)
        {
            ret[i] = a1[i];
        }
        for (int i = 0; i < l2; i++)
        {
            ret[i + l1] = a2[i];
        }
        return ret;
    }
    public static Vector3[] AppendArray(Vector3[] a1, Vector3[] a2, int l1, int l2)
    {
        if (a1 == null || a2 == null)
        {
            Debug.Log("arraynull");
            return null;
        }
		Debug.Log("a1="+l1+" a2="+l2 );
        Vector3[] ret = new Vector3[l1 + l2];

        for (int i = 0; i < l1; i++)
        {
            ret[i] = a1[i];
        }
        for (int i = 0; i < l2; i++)
        {
            ret[i + l1] = a2[i];
        }
        return ret;
    }
    public static Vector2[] AppendArray(Vector2[] a1, Vector2[] a2, int l1, int l2)
    {
        if (a1 == null || a2 == null)
        {
            Debug.Log("arraynull");
            return null;
        }
		Debug.Log("a1="+l1+" a2="+l2 );
        Vector2[] ret = new Vector2[l1 + l2];

        for (int i = 0; i < l1; i++)
        {
            ret[i] = a1[i];
        }
        for (int i = 0; i < l2; i++)
        {
            ret[i + l1] = a2[i];
        }
        return ret;
    }
	
    // Convert spherical to cartesian (angles in radian)
    // input : r = rayon, q = azimut, f = elevation
    // output : Vector3
    public static Vector3 SphericalToCartesian(float r, float q, float f)
    {
        // q is measured from the +Y axis, and f turns in the XZ plane from +X toward +Z: r 1, q
        // pi/2, f 0 gives (1,0,0), and q 0 gives (0,r,0) whatever f is.
        return new Vector3(r * Mathf.Sin(q) * Mathf.Cos(f), r * Mathf.Cos(q), r * Mathf.Sin(q) * Mathf.Sin(f));
    }


}
