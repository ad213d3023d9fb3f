/*
 * Hands out copies of one template and takes them back. Request reuses the spare at the front of
 * the list, or instantiates a new inactive copy under the parent when none is left, then activates
 * it. Recycle deactivates, reparents and appends, so spares come out in the order they went back.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Copies of one template, kept inactive under a parent until requested.
/// </summary>
public class Pool
{
	private GameObject template;
	private Transform parent;
	private List<GameObject> avaliableArray = new List<GameObject>();

	public Pool(GameObject template, Transform parent)
	{
		this.template = template;
		this.parent = parent;
	}

	private GameObject create()
	{
		GameObject obj = MonoBehaviour.Instantiate(template) as GameObject;
		obj.SetActive(false);
		obj.transform.parent = parent;
		return obj;
	}

	public void PreInstantiate(int count)
	{
		for (int i = 0; i < count; i++)
		{
			avaliableArray.Add(create());
		}
	}

	public GameObject Request()
	{
		GameObject obj;
		if (avaliableArray.Count > 0)
		{
			obj = avaliableArray[0];
			avaliableArray.RemoveAt(0);
		}
		else
		{
			obj = create();
		}
		obj.SetActive(true);
		return obj;
	}

	public void Recycle(GameObject obj)
	{
		obj.SetActive(false);
		obj.transform.parent = parent;
		avaliableArray.Add(obj);
	}
}
