/*
 * Draws lines with immediate-mode GL after the camera renders. Each line object stores points
 * relative to its own position; fwDrawLine keeps every created object in a static list, and its
 * OnPostRender draws them all in one GL.LINES batch with a blended vertex-colour material built on
 * first use.
 */
using UnityEngine;
using System.Collections;

public class fwGameLineObject
{
	public ArrayList mPoint;
	public Color mCol;
	public Vector3 mPosition;
	public bool mShow;
	
	public fwGameLineObject(Color col)
	{
		mPoint = new ArrayList();
		mCol = col;
		mPosition = Vector3.zero;
		mShow = true;
	}
	
	public void Show(bool st)
	{
		mShow = st;
	}
	
	public void SetPosition(Vector3 pos)
	{
		mPosition = pos;
	}
	
	public void AddPoint(Vector3 pt)
	{
		mPoint.Add(pt);
	}
	
	public void DrawLine()
	{
		if(!mShow)
		{
			return;
		}
		// A segment needs at least two points.
		if(mPoint.Count < 2)
		{
			return;
		}
		
		GL.Color(mCol);	
		for(int g = 1; g < mPoint.Count; g++)
		{
			// Points are local and offset by mPosition; Debug.DrawLine also draws the same segment
			// in the scene view.
			Vector3 p0 = (Vector3)mPoint[g-1] + mPosition;
			Vector3 p1 = (Vector3)mPoint[g] + mPosition;
			GL.Vertex3(p0.x, p0.y, p0.z);
			GL.Vertex3(p1.x, p1.y,  p1.z);
		    Debug.DrawLine(p0, p1, mCol);
		}
	}
	
	public void Destroy()
	{
		fwDrawLine.Destroy(this);
	}
}

public class fwDrawLine : MonoBehaviour
{
	public static ArrayList mLineList = new ArrayList();
	
	#region mandatory
	public static string GetName()
	{
		return "DrawLine";
	}
	
	public static string GetVersion()
	{
		return "v1.0";
	}
	
	public static string GetDate()
	{
		return "04-03-2012";
	}
	#endregion
	
	#region Destroy
	public static void Destroy(fwGameLineObject obj)
	{
		mLineList.Remove(obj);
	}

	public static void DestroyAll()
	{
		mLineList.Clear();
	}
	#endregion
	
	#region create
	public static fwGameLineObject NewLine(Vector3 v0, Vector3 v1, Color col)
	{
		fwGameLineObject obj = new fwGameLineObject(col);
		obj.SetPosition(v0);
		// The line is stored relative to v0, so its first point is zero and the second is the
		// offset to v1.
		obj.AddPoint(v0 - v0);
		obj.AddPoint(v1 - v0);
		mLineList.Add(obj);
		return obj;
	}
	
	public static fwGameLineObject NewCircle(Vector3 center, float rayon, int segments, Color col)
	{
		fwGameLineObject obj = new fwGameLineObject(col);
		obj.SetPosition(center);
		
		//calc
		float pas = 2.0f * Mathf.PI / segments;
		float angle = 0.0f;
		
		Vector3 pos = Vector3.zero;
		Vector3 posOld = Vector3.zero;

		// posOld starts at angle -pas, so the first segment runs from -pas to 0. Example: 4
		// segments gives pas pi/2 and segments from -pi/2 to 0, 0 to pi/2, pi/2 to pi and pi to
		// 3pi/2, which closes the circle in the XY plane.
		float x = Mathf.Cos(-pas)*rayon;
		float y = Mathf.Sin(-pas)*rayon;
		posOld = new Vector3(x, y, 0);
		for(int i = 0; i < segments; i++)
		{
			x = Mathf.Cos(angle)*rayon;
			y = Mathf.Sin(angle)*rayon;
			pos = new Vector3(x, y, 0);
			
			obj.AddPoint(posOld);
			obj.AddPoint(pos);
			
			posOld = pos;
			angle += pas;
		}
		mLineList.Add(obj);
		return obj;
	}
	#endregion
	
	public static Material lineMaterial;
	
	public static void CreateLineMaterial() 
	{
		// Built once and reused; the hide flags keep the material and shader out of the hierarchy
		// and out of saved data.
		if (!lineMaterial) 
		{
			lineMaterial = new Material( "Shader \"Lines/Colored Blended\" {" +
		    "SubShader { Pass { " +
		    "    Blend SrcAlpha OneMinusSrcAlpha " +
		    "    ZWrite Off Cull Off Fog { Mode Off } " +
		    "    BindChannels {" +
		    "      Bind \"vertex\", vertex Bind \"color\", color }" +
		    "} } }" );
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}
	
	/// <summary>
	/// Unity calls OnPostRender only on scripts attached to a camera.
	/// </summary>
	void OnPostRender ()
	{
		DrawLine();
	}
	
	public static void DrawLine()
	{
		CreateLineMaterial();
		lineMaterial.SetPass(0);
		// In GL.LINES every two vertices form one segment, which is why each object emits its
		// points in pairs.
		GL.Begin(GL.LINES);
		
		foreach(fwGameLineObject obj in mLineList)
		{
			obj.DrawLine();
		}
		GL.End ();
	}
}
