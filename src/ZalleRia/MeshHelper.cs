/*
 * Static mesh helpers: a cubic Bezier point, the combined renderer bounds of a hierarchy, and a
 * single mesh merged from all mesh filters and skinned renderers under an object.
 */
using UnityEngine;
namespace ZalleRia {  
public class MeshHelper
{
	/// <summary>
	/// Bernstein form of a cubic Bezier; t = 0 gives p0, t = 1 gives p3, and t = 0.5 weights the
	/// points 0.125, 0.375, 0.375, 0.125.
	/// </summary>
	public static Vector3 BezierPoint(float t, Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3)
	{
		float oneMinusT = 1f - t;
		float t2 = t * t;
		float oneMinusT2 = oneMinusT * oneMinusT;
		float oneMinusT3 = oneMinusT2 * oneMinusT;
		float t3 = t2 * t;
		
		Vector3 result = oneMinusT3 * p0;
		result += 3f * oneMinusT2 * t * p1;
		result += 3f * oneMinusT * t2 * p2;
		result += t3 * p3;
		
		return result;
	}

	public static Bounds MeshBounds(GameObject parent)
	{
		Renderer[] renderers = parent.GetComponentsInChildren<Renderer>();
		// Needs at least one Renderer under parent, otherwise indexing the empty array throws.
		Bounds b = renderers[0].bounds;
		for (int i = 1; i < renderers.Length; i ++) 
		{
			b.Encapsulate (renderers[i].bounds);
		}

		return b;
	}

	public static Mesh CreateCollisionMesh(GameObject parent, MeshFilter mf, float scale = 1.0f)
	{
		MeshFilter[] meshFilters = parent.GetComponentsInChildren<MeshFilter>();
		SkinnedMeshRenderer[] meshFiltersSkin = parent.GetComponentsInChildren<SkinnedMeshRenderer>();

		CombineInstance[] combine  = new CombineInstance[meshFilters.Length + meshFiltersSkin.Length];
		for (int i = 0; i < meshFilters.Length; i ++) 
		{
			combine [i].mesh = meshFilters [i].sharedMesh;
			// Bakes each part into world space, so the result lines up only if mf's object has an
			// identity world transform.
			combine [i].transform = meshFilters[i].transform.localToWorldMatrix;
		}

		for (int i = 0; i < meshFiltersSkin.Length; i ++) 
		{
			int j = meshFilters.Length + i;
			combine [j].mesh = meshFiltersSkin [i].sharedMesh;
			combine [j].transform = meshFiltersSkin[i].transform.localToWorldMatrix;
		}

		mf.mesh = new Mesh ();
		mf.mesh.CombineMeshes(combine);

		if (scale != 1.0f) 
		{
			Bounds b = mf.mesh.bounds;
			Vector3[] meshVertices = mf.mesh.vertices;
			for (int i = 0; i < meshVertices.Length; i ++)
			{
				// Vertices are scaled about the mesh origin, so scale 2 doubles every part's
				// distance from it as well as its size.
				meshVertices[i] *= scale;
			}
			mf.mesh.vertices = meshVertices;
			b.size *= scale;

			mf.mesh.RecalculateBounds ();
		}

		return mf.mesh;
	}
}
}
