/*
 * Lets the shadow objects be moved out from under this environment piece into a given parent,
 * where null means the scene root, and later reparented back to it.
 */
using UnityEngine;

public class Enviroment : MonoBehaviour
{
	public int rowLength				= 0;
	public bool isTurn					= false;
	public EnviromentModel.Side side;
	
	public GameObject[] shadows;

	
#region Shadow Methods
	//shadow funcs
	public void removeShadows(Transform containerTransform)
	{
		foreach(GameObject go in shadows)
		{
			go.transform.parent = containerTransform;
		}
	}
	
	public void restoreShadows()
	{
		Transform parent = gameObject.transform;
		
		foreach(GameObject go in shadows)
		{
			go.transform.parent = parent;
		}
	}
#endregion 
}
