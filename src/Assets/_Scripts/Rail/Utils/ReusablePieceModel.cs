/*
 * Pools copies of a single prefab. The constructor prewarms inactive instances under the given
 * container. getAvaliableObject hands out the first available instance, or instantiates the
 * template when none remain, and recycle moves an object back to the available list. Objects
 * handed out are tracked in an on-stage list that instancesOnStage exposes directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReusablePieceModel : ReusableModelBase {
	
	private GameObject template;
	private List<GameObject> avaliableArray; //avaliable
	private List<GameObject> notAvaliableArray; //on screen

	//INIT
	public ReusablePieceModel(GameObject _template, int preGenerateCount, GameObject deactivatedObjectsContainer)
	{
		template = _template;
		avaliableArray = new List<GameObject>();
		notAvaliableArray = new List<GameObject>();
		for (int i = 0; i<preGenerateCount; i++) {
			GameObject newObject = MonoBehaviour.Instantiate(template) as GameObject;
			newObject.SetActive(false);
			avaliableArray.Add(newObject);
			newObject.transform.parent = deactivatedObjectsContainer.transform;
		}
	}
	
	////////////////////
	// STAGED ELEMENTS
	
	public List<GameObject> instancesOnStage
	{
		// The live list itself is returned, so callers of RailModel.getCollectiblesOnScreen see
		// the objects in use as they change.
		get {return notAvaliableArray;}
	}
	
	//GET/RECYCLE
	
	public void recycle(GameObject obj) 
	{
		notAvaliableArray.Remove(obj);
		avaliableArray.Add(obj);
	}
	
	public GameObject getAvaliableObject() 
	{
		GameObject obj;
		if (avaliableArray.Count>0) {
			obj = avaliableArray[0];
			avaliableArray.Remove(obj);
		}else
		{
			// New instances keep whatever active state the template has and get no parent; callers
			// activate and place them.
			obj = MonoBehaviour.Instantiate(template) as GameObject;
		}
		notAvaliableArray.Add(obj);
		return obj;
	}

	/////////////////////
	// COUNTERS /////////
	/////////////////////
	
	private int _maxMemberCount = 0;
	
	public override int avaliableCount
	{
		get { 
			if(this.avaliableArray == null)
				return 0;
			
			return avaliableArray.Count;
		}
	}
	
	public override int notAvaliableCount
	{
		get
		{
			if(this.notAvaliableArray == null)
				return 0;
			return notAvaliableArray.Count;
		}
	}
	
	public override int totalCount
	{
		get
		{ 
			return notAvaliableCount + avaliableCount;
		}
	}
	
	public override int maxMemberCount
	{
		get
		{
			// Records the largest totalCount seen, updated only when this property is read.
			if (_maxMemberCount < totalCount)
				_maxMemberCount = totalCount;

			return _maxMemberCount;
		}
	}
	
}
