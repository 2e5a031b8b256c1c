/*
 * Keeps a static list of colored polylines and draws them all after a camera renders. They are
 * drawn in one immediate-mode GL.LINES batch, using a blended vertex-colored material that is
 * created on first use. Each line stores its points relative to its own position, so moving a line
 * only means changing that offset. Lines stay in the list until they are destroyed one by one or
 * all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;	//MemoryStream
using System.Xml.Serialization;		//Xml Support

public class cGameLineObject
{
	public ArrayList	mPoint;
	public Color			mCol;
	public Vector3			mPosition;
	public bool				mShow;

	public cGameLineObject(Color col)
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

	/// <summary>
	/// GL.LINES takes vertices in pairs, so each neighbouring pair of points is sent as its own
	/// segment. This must run between the GL.Begin and GL.End in cDrawLine.DrawLine. A hidden line,
	/// or one with fewer than two points, adds nothing.
	/// </summary>
	public void DrawLine()
	{
		if (!mShow)
			return;
		if (mPoint.Count < 2)
			return;

		GL.Color(mCol);

		for (int n=1;n<mPoint.Count;n++)
		{
			Vector3 v0 = (Vector3)mPoint[n-1] + mPosition;
			Vector3 v1 = (Vector3)mPoint[n] + mPosition;
			GL.Vertex3(v0.x,v0.y,v0.z);
			GL.Vertex3(v1.x,v1.y,v1.z);
			Debug.DrawLine(v0,v1,mCol);
		}
	}

	public void Destroy()
	{
		cDrawLine.Destroy(this);
	}
}

public class cDrawLine : MonoBehaviour
{
	public static ArrayList	mLineList = new ArrayList();
	public static Material lineMaterial;

	public static void Destroy(cGameLineObject obj)
	{
		mLineList.Remove(obj);
	}


	public static void DestroyAll()
	{
		mLineList.Clear();
	}

	/// <summary>
	/// The line's position is v0, and its points are zero and v1 - v0.
	/// </summary>
	public static cGameLineObject NewLine(Vector3 v0,Vector3 v1,Color col)
	{
		cGameLineObject item = new cGameLineObject(col);
		item.SetPosition(v0);
		item.AddPoint(v0 - v0);
		item.AddPoint(v1 - v0);
		
		mLineList.Add(item);
		return item;
	}
	
	/// <summary>
	/// Points are added in pairs for each segment. With 4 segments, inc is π/2, the first segment
	/// runs from (0,-rayon) to (rayon,0), and the last segment returns to (0,-rayon), which closes
	/// the circle.
	/// </summary>
	public static cGameLineObject NewCircle(Vector3 center,float rayon,int segments,Color col)
	{
		cGameLineObject item = new cGameLineObject(col);

		item.SetPosition(center);
		float inc = 2 * Mathf.PI / segments;
		float angle = 0;
		Vector3 oldPos = Vector3.zero;
		Vector3 newPos = Vector3.zero;
		// The first segment starts at angle -inc. The circle lies in the local XY plane.
		float x = Mathf.Cos(-inc) * rayon;
		float y = Mathf.Sin(-inc) * rayon;
		oldPos = new Vector3(x,y,0);
		
		for (int n=0;n<segments;n++)
		{
			x = Mathf.Cos(angle) * rayon;
			y = Mathf.Sin(angle) * rayon;
			newPos = new Vector3(x , y , 0);
			
			item.AddPoint(oldPos);
			item.AddPoint(newPos);
			
			oldPos = newPos;
			angle += inc;
		}
		
		mLineList.Add(item);
		return item;
	}


	/// <summary>
	/// The material is built from shader source once and hidden and kept across scene loads by its
	/// flags.
	/// </summary>
	public static void CreateLineMaterial() {
		if (!lineMaterial) {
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
	/// Unity calls this on a script attached to a camera after that camera has rendered.
	/// </summary>
	void OnPostRender() {
		DrawLine();
	}
	
	public static void DrawLine() {
		CreateLineMaterial();
		// set the current material
		lineMaterial.SetPass( 0 );
		
		GL.Begin(GL.LINES);
		foreach(cGameLineObject item in mLineList)
		{
			item.DrawLine();
		}
		GL.End();
	}

}
