/*
 * Pools scenery objects built from a list of prefab variants, choosing a variant at random for
 * each new instance. Objects move between an available list and an on-stage list.
 * getAvaliableObject takes the first available object, or instantiates a random variant when none
 * remain, and recycle moves an object back. The constructor prewarms inactive copies under the
 * given container, and the caller activates and parents whatever it gets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReusableEnviromentModel : ReusableModelBase {

	private List<GameObject> avaliableArray; //avaliable
	private List<GameObject> notAvaliableArray; //on screen

	//INIT
	public ReusableEnviromentModel(List<GameObject> templateList, int preGenerateCount, GameObject deactivatedObjectsContainer)
	{
		avaliableArray = new List<GameObject> (); 
		notAvaliableArray = new List<GameObject> (); 
		for (int i = 0; i<preGenerateCount; i++) {
			int template;
			// The float form of Random.Range includes both ends, so the bound Count - 0.0001 keeps
			// the floor below Count. With three variants the value lies in [0, 2.9999] and floors
			// to 0, 1 or 2.
			template = (int)Mathf.Floor(Random.Range(0f, templateList.Count-0.0001f));
			GameObject reusableObject = templateList[template];
			GameObject newObject = MonoBehaviour.Instantiate(reusableObject) as GameObject;
			newObject.SetActive(false);
			avaliableArray.Add(newObject);
			newObject.transform.parent = deactivatedObjectsContainer.transform;
		}
	}
	
	////////////////////
	// STAGED ELEMENTS
	
	public List<GameObject> instancesOnStage
	{
		get {return notAvaliableArray;}
	}
	
	//GET/RECYCLE

	public void recycle(GameObject obj) 
	{
		// There is no check on where obj came from: it is removed from the on-stage list if
		// present and appended to the available list.
		notAvaliableArray.Remove(obj);
		avaliableArray.Add(obj);
	}
	
	public GameObject getAvaliableObject( List<GameObject> templateList) 
	{
		GameObject obj;
		if (avaliableArray.Count>0) {
			obj = avaliableArray[0];
			avaliableArray.Remove(obj);
		}else
		{
			int template;
			template = (int)Mathf.Floor(Random.Range(0f, templateList.Count-0.0001f));
			GameObject reusableObject = templateList[template];
			// Instances created here are not deactivated or parented; getEnviroment sets both.
			obj = MonoBehaviour.Instantiate(reusableObject) as GameObject;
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
			// High-water mark of totalCount, updated only when this property is read. For example,
			// reading at 10 and later at 12 returns 12, and a later total of 10 still returns 12.
			if (_maxMemberCount < totalCount)
				_maxMemberCount = totalCount;
			
			return _maxMemberCount;
		}
	}
	
}
