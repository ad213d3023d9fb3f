/*
 * Base class whose pool counters return zero unless a pool class overrides them.
 */
using UnityEngine;

[System.Serializable]
public class ReusableModelBase
{
	public virtual int avaliableCount
	{get {return 0;}}
	
	public virtual int notAvaliableCount
	{get {return 0;}}
	
	public virtual int totalCount
	{get {return 0;}}

	public virtual int maxMemberCount
	{get {return 0;}}
}
