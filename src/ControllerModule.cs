/*
 * Colors the vertices of a module mesh to mark points. Start sets every vertex color to white, and
 * the other methods paint listed indices, a single index or the vertices near a position, or reset
 * them all to white. Each method fetches the mesh again, using the MeshFilter's mesh when present
 * and otherwise the SkinnedMeshRenderer's shared mesh. It then reads, edits and writes back the
 * whole color array.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControllerModule : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Mesh mesh;
		if (GetComponent<MeshFilter>() != null)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		
		Vector3[] m_SOURCE_VERTS = mesh.vertices;
		Vector3[] m_SOURCE_NORMS = mesh.normals;
		Color[] m_SOURCE_COLOR = mesh.colors;
		// Replaces the array read above with one sized to the vertex count, so a mesh without
		// colors still gets one color per vertex.
		m_SOURCE_COLOR = new Color[m_SOURCE_VERTS.Length];
		for (int i = 0; i < m_SOURCE_VERTS.Length; i++)
		{
			m_SOURCE_COLOR[i] = new Color(1, 1, 1, 1);
		}
		mesh.colors = m_SOURCE_COLOR;
	}
	
	// Update is called once per frame
	void Update () 
	{	
	}
	
	public void SetPositionColor(Color32 color, List<int> mvIndexPosition) 
	{
		Mesh mesh;
		if (GetComponent<MeshFilter>() != null)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		Color[] colors = mesh.colors;
		Vector3[] m_SOURCE_VERTS = mesh.vertices;
		foreach (int index in mvIndexPosition) 
		{
			// Indices past the end of the color array are skipped rather than throwing.
			if (colors.Length > index) 
			{	
				colors[index] = color;
			}
		}
		mesh.colors = colors;
	}

	public void Clear()
	{
		Mesh mesh;
		if (GetComponent<MeshFilter>() != null)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		Color[] colors = mesh.colors;
		for (int i = 0; i < mesh.colors.Length; i++)
		{
			colors[i] = new Color(1, 1, 1, 1);
		}
		mesh.colors = colors;
	}

	public void SetDamageToPoint(Color32 color, int index)
	{
		Mesh mesh;
		if (GetComponent<MeshFilter>() != null)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		Color[] colors = mesh.colors;
		if (colors.Length > index)
		{
			colors[index] = color;
		}
		
		
		mesh.colors = colors;
	}
	
	/// <summary>
	/// Toggles each vertex inside a 0.1-unit box centered on position between the given color and
	/// white, and returns the indices it touched. Repeating the call with the same color at the
	/// same spot turns those vertices back to white.
	/// </summary>
	public List<int> SetDamage(Color32 color, Vector3 position) 
	{
		Bounds vTag = new Bounds(position, new Vector3(0.1f, 0.1f, 0.1f));
		
		Mesh mesh;
		if (GetComponent<MeshFilter>() != null)
		{
			mesh = GetComponent<MeshFilter>().mesh;
		}
		else
		{
			mesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		}
		Color[] colors = mesh.colors;
		

		Vector3[] m_SOURCE_VERTS = mesh.vertices;
		Debug.Log("Mesh Vertices := " + m_SOURCE_VERTS.Length);
		Debug.Log("Colors := " + colors.Length);
		List<int> mvReturn = new List<int>();
		for (int i = 0; i < m_SOURCE_VERTS.Length; i++) 
		{
			// Each mesh-local vertex is shifted by transform.position alone before the box test.
			if (vTag.Contains(m_SOURCE_VERTS[i] + transform.position))
			{
				if (colors[i] == color)
				{
					colors[i] = new Color(1, 1, 1, 1);
				}
				else
				{
					colors[i] = color;
				}
				mvReturn.Add(i);
			}
		}
		mesh.colors = colors;
		return mvReturn;
		
	}
}
