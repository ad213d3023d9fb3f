/*
 * Merges all child meshes into this object's own MeshFilter and deactivates those children, so one
 * mesh is drawn. When debug is set, Start first detaches each child Enviroment's shadows so they
 * are left out, then combines.
 */
using UnityEngine;

[RequireComponent (typeof (MeshFilter))]
[RequireComponent (typeof (MeshRenderer))]

public class MeshMerger : MonoBehaviour
{

	public bool debug = false;
	
#region Unity Methods

	void Start()
	{
		if(debug)
		{
			Enviroment[] enviroments = gameObject.GetComponentsInChildren<Enviroment>();
			foreach(Enviroment env in enviroments)
			{
			    env.removeShadows(null);
			}
			combine();
		}
	}
#endregion     

#region Combine Methods
	public void combine()
	{
		
		MeshFilter mf = gameObject.GetComponent<MeshFilter>();
		
		Vector3 currPos = transform.position;
    	Quaternion currRot = transform.rotation;
		
		// Zeroing the root makes each localToWorldMatrix relative to this object; the pose is
		// restored below.
		transform.position = Vector3.zero;
		transform.rotation = Quaternion.identity;
		
		// GetComponentsInChildren skips inactive objects, so every descendant is activated first.
		recursiveActivate(transform);
		
		MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
		// The result includes this object's own MeshFilter, so one slot fewer is needed. For
		// example, 5 filters give 4 instances, and j steps back when the own filter is skipped.
		CombineInstance[] ci = new CombineInstance[meshFilters.Length-1];
		
		for(int i = 0, j = 0; i < meshFilters.Length; i++, j++)
		{
			if(meshFilters[i] == mf)
			{
				j--;
				continue;
			}
			
			ci[j].mesh = meshFilters[i].mesh;
			ci[j].transform = meshFilters[i].transform.localToWorldMatrix;
			meshFilters[i].gameObject.SetActive(false);
		}
		
		mf.mesh.Clear();
		mf.mesh.CombineMeshes(ci);
		
		transform.position = currPos;
		transform.rotation = currRot;
		
	}
	
	void recursiveActivate(Transform t)
	{
		foreach(Transform ch in t)
		{
			if(ch.transform.childCount > 0)
			{
				recursiveActivate(ch);
			}
			ch.gameObject.SetActive(true);
		}
	}
	
#endregion     
}
