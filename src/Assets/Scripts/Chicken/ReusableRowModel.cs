/*
 * Pools RowVO objects in two lists, one free and one in use. The constructor pre-fills the free
 * list, getAvaliableObject moves a row into use, creating a new one when none is free, and recycle
 * moves it back.
 */
using System.Collections.Generic;

public class ReusableRowModel : ReusableModelBase
{
	public List<RowVO> avaliableArray;
	public List<RowVO> notAvaliableArray;
	
	private int _maxMemberCount;
	
	public ReusableRowModel( int preGenerateCount )
	{
		avaliableArray = new List<RowVO>();
		notAvaliableArray = new List<RowVO>();
		
		for( int i = 0; i < preGenerateCount; i++ )
		{
			avaliableArray.Add( new RowVO() );
		}
	}
	
	public void recycle( RowVO row )
	{
		notAvaliableArray.Remove( row );
		avaliableArray.Add( row );
		
		// Clearing the scene references keeps a pooled row from holding on to old objects.
		row.container = null;
		row.leftRail = null;
		row.midRail = null;
		row.rightRail = null;
	}
	
	public RowVO getAvaliableObject()
	{
		RowVO row = null;
		if( avaliableArray.Count > 0 )
		{
			row = avaliableArray[0];
			avaliableArray.RemoveAt(0);
		}else
		{
			row = new RowVO();
		}
		
		notAvaliableArray.Add( row );
		return row;
	}
	
	public List<RowVO> instancesOnStage
	{
		get { return notAvaliableArray; }
	}
	
	public override int avaliableCount
	{
		get
		{
			if( avaliableArray == null ) return 0;
			return avaliableArray.Count;
		}
	}
	
	public override int notAvaliableCount
	{
		get
		{
			if( notAvaliableArray == null ) return 0;
			return notAvaliableArray.Count;
		}
	}
	
	public override int totalCount
	{
		get { return notAvaliableCount + avaliableCount; }
	}
	
	/// <summary>
	/// A high-water mark that updates only when read: with 5 pre-built rows and 7 taken it gives 7,
	/// and it stays 7 after all are recycled.
	/// </summary>
	public override int maxMemberCount
	{
		get
		{
			if( _maxMemberCount < totalCount ) _maxMemberCount = totalCount;
			return _maxMemberCount;
		}
	}
}
