/*
 * Pools the scenery placed beside rows. There are ten pools, keyed by side (left or right) and by
 * row length 1 to 4 or turn, plus one pool for the container objects that hold a row's scenery.
 * Awake builds every pool and publishes the instance through the static shared field, so other
 * scripts must not call in before it has run. getEnviroment, getTurn and requestContainer take an
 * object from the matching pool, activate it and parent it under activatedPieces. recycle walks a
 * row's scenery container, hands each child back to the pool chosen from its Enviroment component,
 * then pools the container itself.
 */
using UnityEngine;
using System.Collections.Generic;
public class EnviromentModel : MonoBehaviour {
	/// <summary>
	/// Set in Awake; RailModel.recycleRow reaches this instance through it.
	/// </summary>
	public static EnviromentModel shared;

	/// <summary>
	/// Parent for pieces in use; every request method moves its object here.
	/// </summary>
	public GameObject activatedPieces;
	/// <summary>
	/// Parent for pooled, inactive pieces: the pools created in Awake put their prewarmed objects
	/// here, and recycle moves returned objects back here.
	/// </summary>
	public GameObject deactivatedPieces;

	/// <summary>
	/// Prefab variants for each side and row length; a pool picks one of its list at random
	/// whenever it has to create an object.
	/// </summary>
	public List<GameObject> leftTemplate1RowList;
	public List<GameObject> rightTemplate1RowList;
	public List<GameObject> leftTemplate2RowList;
	public List<GameObject> rightTemplate2RowList;
	public List<GameObject> leftTemplate3RowList;
	public List<GameObject> rightTemplate3RowList;
	public List<GameObject> leftTemplate4RowList;
	public List<GameObject> rightTemplate4RowList;
	public List<GameObject> leftTurnTemplateList;
	public List<GameObject> rightTurnTemplateList;

	/// <summary>
	/// Prefab for the object that groups a row's scenery; recycle empties it and returns it to
	/// containerModel.
	/// </summary>
	public GameObject enviromentContainerTemplate;

	public ReusableEnviromentModel left1Model;
	public ReusableEnviromentModel right1Model;

	public ReusableEnviromentModel left2Model;
	public ReusableEnviromentModel right2Model;

	public ReusableEnviromentModel left3Model;
	public ReusableEnviromentModel right3Model;

	public ReusableEnviromentModel left4Model;
	public ReusableEnviromentModel right4Model;

	public ReusableEnviromentModel leftTurnModel;
	public ReusableEnviromentModel rightTurnModel;

	public ReusablePieceModel containerModel;

	void Awake ()
	{
		shared = this;

		// The count is how many objects each pool creates up front, and pools still create more
		// when empty, so these numbers only shape start-up cost: 10 for one-row pieces, falling to
		// 2 for four-row pieces and 1 for turns.
		left1Model = new ReusableEnviromentModel(leftTemplate1RowList, 10, deactivatedPieces);	
		right1Model = new ReusableEnviromentModel(rightTemplate1RowList, 10, deactivatedPieces);	

		left2Model = new ReusableEnviromentModel(leftTemplate2RowList, 5, deactivatedPieces);		
		right2Model = new ReusableEnviromentModel(rightTemplate2RowList, 5, deactivatedPieces);		

		left3Model = new ReusableEnviromentModel(leftTemplate3RowList, 3, deactivatedPieces);		
		right3Model = new ReusableEnviromentModel(rightTemplate3RowList, 3, deactivatedPieces);		

		left4Model = new ReusableEnviromentModel(leftTemplate4RowList, 2, deactivatedPieces);		
		right4Model = new ReusableEnviromentModel(rightTemplate4RowList, 2, deactivatedPieces);		
	
		leftTurnModel = new ReusableEnviromentModel(leftTurnTemplateList, 1, deactivatedPieces);	
		rightTurnModel = new ReusableEnviromentModel(rightTurnTemplateList, 1, deactivatedPieces);	

		containerModel = new ReusablePieceModel (enviromentContainerTemplate, 1, deactivatedPieces);
	}
	///////////////////
	/// RECYCLE ROW ///
	///////////////////
	public void recycle(RowVO row)
	{
		if (row.enviromentContainer != null)
		{
			// Reparenting each child at the end of the loop body removes it from the container, so
			// childCount falls by one per pass; without that step GetChild(0) would return the
			// same child forever.
			while ( row.enviromentContainer.transform.childCount > 0 )
			{
				Transform childTransform = row.enviromentContainer.transform.GetChild(0);
				Enviroment childEnviroment = childTransform.gameObject.GetComponent<Enviroment>() as Enviroment;

				// The pool is chosen from the component's side, isTurn and rowLength, checked in
				// that order, so a turn goes to a turn pool whatever its rowLength. These values
				// must match the template list the object was created from, or it lands in another
				// pool. A rowLength outside 1 to 4 matches no pool, and the child is only
				// reparented and deactivated.
				if ( childEnviroment.side == Side.Left)
				{
					if (childEnviroment.isTurn) {
						leftTurnModel.recycle(childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 1) {
						left1Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 2) {
						left2Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 3) {
						left3Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 4) {
						left4Model.recycle (childEnviroment.gameObject);
					}
				}
				else if ( childEnviroment.side == Side.Right)
				{
					if (childEnviroment.isTurn) {
						rightTurnModel.recycle(childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 1) {
						right1Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 2) {
						right2Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 3) {
						right3Model.recycle (childEnviroment.gameObject);
					}
					else if (childEnviroment.rowLength == 4) {
						right4Model.recycle (childEnviroment.gameObject);
					}
				}
				childEnviroment.transform.parent = deactivatedPieces.transform;
				childEnviroment.gameObject.SetActive(false);
			}

			row.enviromentContainer.transform.parent = deactivatedPieces.transform;
			row.enviromentContainer.gameObject.SetActive(false);
			containerModel.recycle(row.enviromentContainer.gameObject);
			// Clearing the reference makes a second recycle of the same row do nothing, because
			// the null check at the top skips it.
			row.enviromentContainer = null;
		}
	}
	/////////////////////////
	/// REQUEST ENVIROMENT //
	/////////////////////////
	public Enviroment getEnviroment ( int rowCount, Side side )
	{
		// The pool is chosen by side and rowCount, and the matching template list is passed along
		// so the pool can instantiate a random variant when it has no spare object.
		GameObject enviroment = null;

		if (side == Side.Left)
		{
			if (rowCount == 1) 
			{
				enviroment = left1Model.getAvaliableObject(leftTemplate1RowList);
			}
			else if (rowCount == 2) 
			{
				enviroment = left2Model.getAvaliableObject(leftTemplate2RowList);
			}
			else if (rowCount == 3) 
			{
				enviroment = left3Model.getAvaliableObject(leftTemplate3RowList);
			}
			else if (rowCount == 4) 
			{
				enviroment = left4Model.getAvaliableObject(leftTemplate4RowList);
			}
		} 
		else if ( side == Side.Right )
		{
			if (rowCount == 1) 
			{
				enviroment = right1Model.getAvaliableObject(rightTemplate1RowList);
			}
			else if (rowCount == 2) 
			{
				enviroment = right2Model.getAvaliableObject(rightTemplate2RowList);
			}
			else if (rowCount == 3) 
			{
				enviroment = right3Model.getAvaliableObject(rightTemplate3RowList);
			}
			else if (rowCount == 4) 
			{
				enviroment = right4Model.getAvaliableObject(rightTemplate4RowList);
			}
		}

		// Reused and newly instantiated objects alike are activated and moved under
		// activatedPieces here.
		if (enviroment != null) {
			enviroment.SetActive (true);
			enviroment.transform.parent = activatedPieces.transform;
		}
		Enviroment enviromentScript = enviroment.GetComponent<Enviroment> (); 
		return enviromentScript;
	}
	/////////////////////////
	/// REQUEST ENVIROMENT //
	/////////////////////////
	public Enviroment getTurn ( Side side )
	{
		GameObject turn = null;

		if (side == Side.Left) 
		{
			// Turn pieces have their own pools, separate from the row-length pools, and recycle
			// sends them back there through isTurn.
			turn = leftTurnModel.getAvaliableObject(leftTurnTemplateList);		
		}
		else if ( side == Side.Right)
		{
			turn = rightTurnModel.getAvaliableObject(rightTurnTemplateList);		
		}

		if (turn != null) {
			turn.SetActive (true);
			turn.transform.parent = activatedPieces.transform;
		}
		return turn.GetComponent<Enviroment>() as Enviroment; ;
	}

	////////////////////////
	/// GET CONTAINER    ///
	////////////////////////
	public GameObject requestContainer(){
		// The container pool starts with one object and instantiates enviromentContainerTemplate
		// again whenever it is empty.
		GameObject obj = containerModel.getAvaliableObject ();
		obj.transform.parent = activatedPieces.transform;
		obj.SetActive (true);
		return obj;
	}

	//////////////////////////
	//	ENUM SIDE			//
	//////////////////////////
	public enum Side
	{
		Left = 0,
		Right = 1,
	}

}
