/*
 * Provides mesh helpers for objects carrying a MeshFilter: one logs the sizes of a mesh's arrays,
 * and the other merges a second object's mesh into the first object's mesh.
 */
using UnityEngine;

public class fwToolsMesh {
		
	public static string GetName() { return "ToolsMesh";}
	public static string GetVersion() { return "v1.0"; }
	public static string GetDate() { return "04-03-2012"; }
	
	
	// log mesh information
	public static void LogMeshInfo( GameObject go ){
		
        MeshFilter mf = go.GetComponent("MeshFilter") as MeshFilter;
		
		Debug.Log("================");
		Debug.Log("Mesh info :");
        Debug.Log("name : " + go.name);
		Debug.Log("vertexCount : " + mf.mesh.vertexCount);
		// The triangles array holds three vertex indices per triangle, so this value is three
		// times the number of triangles.
		Debug.Log("triangle count : " + mf.mesh.triangles.Length);
		Debug.Log("vertices count : " + mf.mesh.vertices.Length);
		Debug.Log("uv count : " + mf.mesh.uv.Length);
		Debug.Log("normals count : " + mf.mesh.normals.Length);
		Debug.Log("uv1 count : " + mf.mesh.uv1.Length);
		Debug.Log("uv2 count : " + mf.mesh.uv2.Length);
		Debug.Log("colors count : " + mf.mesh.colors.Length);
		Debug.Log("tangents count : " + mf.mesh.tangents.Length);
		Debug.Log("================");		
	}
	
	// append mesh go2 to go1
	public static void AppendMesh( GameObject go1, GameObject go2 ){
		MeshFilter mf1 = go1.GetComponent("MeshFilter") as MeshFilter;
		MeshFilter mf2 = go2.GetComponent("MeshFilter") as MeshFilter;				
		Mesh mesh = new Mesh();
		CombineInstance[] combine = new CombineInstance[2];		
		combine[0].mesh = mf1.mesh;
		// go2's part is placed in go1's local space, since the result goes back on go1.
		combine[0].transform = Matrix4x4.identity;		
		combine[1].mesh = mf2.mesh;
		// go2's vertices go to world space and then into go1's local space: with both unrotated at
		// unit scale, go1 at x 5 and go2 at x 7, they shift by 2 on x.
		combine[1].transform = go1.transform.worldToLocalMatrix * go2.transform.localToWorldMatrix;		
		mesh.CombineMeshes(combine, true);
		mf1.sharedMesh = mesh;	
	}	
	
}
