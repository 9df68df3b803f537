/*
 * Tints a module's mesh vertices to show damage. Init finds the damage data for the module's base
 * name and resets every vertex color to white. SetDamage then looks up the damaged vertex indices
 * for a level and paints them cyan (0, 255, 255, 255), keeping the list in mvPoint so Clear can
 * whiten those same vertices later. Init must run before SetDamage.
 */
using UnityEngine;
using Net.Galreto.Warbots.Information;
using System.Collections.Generic;

public class ControllerDestroyModel : MonoBehaviour 
{
	
	private Destroys mDestroysXML;
	private int CurentProc;
	private List<int> mvPoint;

	
	public void Init(string nameModule)
	{
		CurentProc = 100;
		string nameFile = nameModule;
		// Cuts the name at the first parenthesis, so "Base(Clone)" looks up "Base"; a name that
		// starts with "(" is kept whole.
		int index = nameModule.IndexOf("(");
		if (index > 0 && index < nameModule.Length)
		{
			nameFile = nameModule.Substring(0, index);
		}
		mDestroysXML = ModelToDestroyXML.GetFile(nameFile);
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
		Color[] c = mesh.colors;
		c = new Color[m_SOURCE_VERTS.Length];
		for (int i = 0; i < m_SOURCE_VERTS.Length; i++)
		{
			c[i] = new Color(1, 1, 1, 1);
		}
		mesh.colors = c;		
	}

	public void Clear()
	{
		Mesh mesh = GetComponent<MeshFilter>() != null ? GetComponent<MeshFilter>().mesh : GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Color[] c = mesh.colors;
		foreach (int point in mvPoint)
		{
			if (c.Length > point)
			{
				c[point] = new Color(1, 1, 1, 1);
			}
		}	
		
		mvPoint.Clear();
		mesh.colors = c;
	}
	
	public void SetDamage(float proc)
	{
		proc = (int)proc;
		if (mDestroysXML == null)
		{
			return;
		}
		
		// A higher level than the stored one means less damage, so the earlier marks are whitened
		// before the new ones are painted.
		if ((int)proc > CurentProc)
		{
			Clear();
		}
		
		if ((int)proc == CurentProc)
		{
			return;
		}
		CurentProc = (int)proc;
		mvPoint = mDestroysXML.GetDamagePoint(proc);
		Color32 color = new Color32(0, 255, 255, 255);
		
		Mesh mesh = GetComponent<MeshFilter>() != null ? GetComponent<MeshFilter>().mesh : GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Color[] c = mesh.colors;
		foreach (int point in mvPoint)
		{
			if (c.Length > point)
			{
				c[point] = color;
			}
		}	
		
		mesh.colors = c;
	}
}
