/*
 * Holds one row's ID, its container, three rail pieces and environment container.
 */
using UnityEngine;

[System.Serializable]
public class RowVO
{
	public int rowID;
	public GameObject container;
	public RailPiece leftRail;
	public RailPiece midRail;
	public RailPiece rightRail;
	
	public EnviromentContainer enviromentContainer;
}
