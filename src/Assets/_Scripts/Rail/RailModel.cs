/*
 * Central pool manager for rail pieces, row containers, row records, collectibles and obstacles.
 * Awake creates a ReusablePieceModel per rail and collectible prefab, a ReusableRowModel for RowVO
 * records and a Pool per obstacle type, then publishes the instance through shared. Request
 * methods take an object from the pool matching the requested type and activate it together with
 * all its children. Recycle methods pick the pool from the object's own type field, reparent the
 * object under deactivatedPieces and deactivate it. recycleRow tears a whole row down in order:
 * its scenery through EnviromentModel.shared, then its container, then each rail piece with its
 * collectibles and obstacle, and finally the RowVO itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class RailModel : MonoBehaviour {
	///////////////////
	/// REUSABLES /////
	///////////////////
	public static RailModel shared;
	
	/// <summary>
	/// Prefabs assigned in the Inspector; each is the template for one pool built in Awake.
	/// </summary>
	public GameObject templateRailStraightMiddle;
	public GameObject templateRailStraightLeft;
	public GameObject templateRailStraightRight;
	public GameObject templateRailTurnLeft;
	public GameObject templateRailTurnRight;
	public GameObject templateRailEmpty;
	public GameObject templateRailMidBegin;
	public GameObject templateRailLeftBegin;
	public GameObject templateRailRightBegin;
	public GameObject templateRowContainer;
	public GameObject templateCollectibleStrawberry;
	public GameObject templateCollectibleBanana;
	public GameObject templateCollectibleChocolate;
	public GameObject templateCollectibleStrawberryBonus;
	public GameObject templateCollectibleBananaBonus;
	public GameObject templateCollectibleChocolateBonus;
	public GameObject templateClock;
	public GameObject templateHeart;
	public GameObject templateMagnet;
	public GameObject templateTurtle;
	public GameObject templateElectric;
	public GameObject templateObstacleTree;
	public GameObject templateObstacleTunnel;
	public GameObject templateObstacleChicken;
	public GameObject templateObstacleEmpty;
	public GameObject templateObstacleTunnelBegin;
	public GameObject templateObstacleTunnelEnd;
	/// <summary>
	/// Pooled rail pieces, containers and collectibles are parked here while unused, and the
	/// recycle methods move them back here.
	/// </summary>
	public GameObject deactivatedPieces;
	/// <summary>
	/// Parent for row containers handed out by requestRowContainer.
	/// </summary>
	public GameObject activatedPieces;
	/// <summary>
	/// Parent given to every obstacle pool, and where RecycleObstacle moves returned obstacles.
	/// </summary>
	public GameObject obstacles;

	[HideInInspector]
	public ReusablePieceModel straightMidModel;
	[HideInInspector]
	public ReusablePieceModel straightLeftModel;
	[HideInInspector]
	public ReusablePieceModel straightRightModel;
	[HideInInspector]
	public ReusablePieceModel turnLeftModel;
	[HideInInspector]
	public ReusablePieceModel turnRightModel;
	[HideInInspector]
	public ReusablePieceModel emptyModel;
	[HideInInspector]
	public ReusablePieceModel straightMidBeginModel;
	[HideInInspector]
	public ReusablePieceModel straightLeftBeginModel;
	[HideInInspector]
	public ReusablePieceModel straightRightBeginModel;
	[HideInInspector]
	public ReusablePieceModel rowContainerModel;
	[HideInInspector]
	public ReusableRowModel rowModel;
	[HideInInspector]
	public ReusablePieceModel strawberryModel;
	[HideInInspector]
	public ReusablePieceModel bananaModel;
	[HideInInspector]
	public ReusablePieceModel chocolateModel;
	[HideInInspector]
	public ReusablePieceModel strawberryBonusModel;
	[HideInInspector]
	public ReusablePieceModel bananaBonusModel;
	[HideInInspector]
	public ReusablePieceModel chocolateBonusModel;
	[HideInInspector]
	public ReusablePieceModel clockModel;
	[HideInInspector]
	public ReusablePieceModel collectibleElectricModel;
	[HideInInspector]
	public ReusablePieceModel collectibleHeartModel;
	[HideInInspector]
	public ReusablePieceModel collectibleMagnetModel;
	[HideInInspector]
	public ReusablePieceModel collectibleTurtleModel;
	///////////////////
	// UNIQUE ROW

	private int rowID = 0;
	/// <summary>
	/// Each read advances the counter and wraps it with modulo 999999, so values run 1, 2, …
	/// 999998, then 0, then 1 again. For example, from 999998 the next read gives 999999 % 999999 =
	/// 0. Reading has a side effect, so every access consumes an ID.
	/// </summary>
	public int nextRowID
	{
		get
		{
			rowID++;
			rowID %= 999999;
			return rowID;
		}
	}
	
	/// <summary>
	/// One pool per obstacle type; RequestObstacle and RecycleObstacle pick among them with the
	/// same switch on Obstacle.Type.
	/// </summary>
	private Pool poolObstacleTree;
	private Pool poolObstacleTunnel;
	private Pool poolObstacleChicken;
	private Pool poolObstacleEmpty;
	private Pool poolObstacleTunnelBegin;
	private Pool poolObstacleTunnelEnd;
	
	void Awake ()
	{
		shared = this;

		// Counts are how many objects each pool instantiates up front, and a pool creates more
		// when empty. Straight rails get 15 and empty rails 20; turns get 3; begin pieces, bonus
		// collectibles and power-ups get one each.
		straightMidModel = new ReusablePieceModel(templateRailStraightMiddle, 15, deactivatedPieces);	
		straightLeftModel = new ReusablePieceModel(templateRailStraightLeft, 15, deactivatedPieces);	
		straightRightModel = new ReusablePieceModel(templateRailStraightRight, 15, deactivatedPieces);
		turnLeftModel = new ReusablePieceModel(templateRailTurnLeft, 3, deactivatedPieces);	
		turnRightModel = new ReusablePieceModel(templateRailTurnRight, 3, deactivatedPieces);	
		emptyModel = new ReusablePieceModel(templateRailEmpty, 20, deactivatedPieces);

		straightMidBeginModel = new ReusablePieceModel(templateRailMidBegin, 1, deactivatedPieces);	
		straightLeftBeginModel = new ReusablePieceModel(templateRailLeftBegin, 1, deactivatedPieces);	
		straightRightBeginModel = new ReusablePieceModel(templateRailRightBegin, 1, deactivatedPieces);
		
        rowContainerModel = new ReusablePieceModel(templateRowContainer, 20, deactivatedPieces);
		
		strawberryModel = new ReusablePieceModel(templateCollectibleStrawberry, 20, deactivatedPieces);	
		bananaModel = new ReusablePieceModel(templateCollectibleBanana, 20, deactivatedPieces);	
		chocolateModel = new ReusablePieceModel(templateCollectibleChocolate, 20, deactivatedPieces);	

		strawberryBonusModel = new ReusablePieceModel(templateCollectibleStrawberryBonus, 1, deactivatedPieces); 
		bananaBonusModel = new ReusablePieceModel(templateCollectibleBananaBonus, 1, deactivatedPieces);
		chocolateBonusModel = new ReusablePieceModel(templateCollectibleChocolateBonus, 1, deactivatedPieces);

		clockModel = new ReusablePieceModel(templateClock, 1, deactivatedPieces);
		collectibleHeartModel = new ReusablePieceModel(templateHeart, 1, deactivatedPieces);
		collectibleMagnetModel = new ReusablePieceModel(templateMagnet, 1, deactivatedPieces);
		collectibleTurtleModel = new ReusablePieceModel(templateTurtle, 1, deactivatedPieces);
		collectibleElectricModel = new ReusablePieceModel(templateElectric, 1, deactivatedPieces);

        // Row records are pooled too, with 40 requested up front.
        rowModel = new ReusableRowModel(40);
        
		// Each obstacle pool is built with the obstacles transform and asked to pre-instantiate
		// one object.
		poolObstacleTree = new Pool(templateObstacleTree, obstacles.transform);
		poolObstacleTree.PreInstantiate(1);		
		poolObstacleTunnel = new Pool(templateObstacleTunnel, obstacles.transform);
		poolObstacleTunnel.PreInstantiate(1);
		poolObstacleEmpty = new Pool(templateObstacleEmpty, obstacles.transform);
		poolObstacleEmpty.PreInstantiate(1);		
		poolObstacleChicken = new Pool(templateObstacleChicken, obstacles.transform);
		poolObstacleChicken.PreInstantiate(1);		
		poolObstacleTunnelBegin = new Pool(templateObstacleTunnelBegin, obstacles.transform);
		poolObstacleTunnelBegin.PreInstantiate(1);		
		poolObstacleTunnelEnd = new Pool(templateObstacleTunnelEnd, obstacles.transform);
		poolObstacleTunnelEnd.PreInstantiate(1);		
	}

	public Obstacle RequestObstacle(Obstacle.Type type, RailPiece.PieceLane lane) 
	{
		GameObject po = null;
		switch(type) {
		case Obstacle.Type.Tree:
			po = poolObstacleTree.Request();
			// Trees in the right lane are mirrored on X with a scale of -1. Every other lane
			// resets the scale to 1, because a pooled tree may still carry the mirrored scale from
			// an earlier use.
			if (lane == RailPiece.PieceLane.Right)
			{
				po.transform.localScale = new Vector3(-1, 1, 1);
			}
			else
			{
				po.transform.localScale = new Vector3(1, 1, 1);
			}
			break;
		case Obstacle.Type.Chicken:
			po = poolObstacleChicken.Request();
			break;
		case Obstacle.Type.Tunnel:
			po = poolObstacleTunnel.Request();
			break;
		case Obstacle.Type.Empty:
			po = poolObstacleEmpty.Request();
			break;
		case Obstacle.Type.TunnelBegin:
			po = poolObstacleTunnelBegin.Request();
			break;
		case Obstacle.Type.TunnelEnd:
			po = poolObstacleTunnelEnd.Request();
			break;
		}
		
		// po stays null when the type matched no case or the pool returned nothing; callers then
		// receive null.
		if (po == null) 
		{
			return null;
		}
		
		Obstacle obstacle = po.GetComponent<Obstacle>();
        // Respawned runs on every obstacle handed out, whether reused or new.
        obstacle.Respawned();
		return obstacle;
	}
	/////////////////////
	// Recycle Objects //
	/////////////////////
	public void RecycleObstacle(Obstacle obstacle)
	{
		// Recycled runs first; then the obstacle is moved back under obstacles and reset to the
		// world origin with no rotation, so the next request starts from a neutral pose.
		obstacle.Recycled();
		obstacle.transform.parent = obstacles.transform;
		obstacle.transform.position = Vector3.zero;
		obstacle.transform.rotation = Quaternion.identity;
		switch(obstacle.type) 
		{
		case Obstacle.Type.Tree:
			poolObstacleTree.Recycle(obstacle.gameObject);
			break;
		case Obstacle.Type.Chicken:
			poolObstacleChicken.Recycle(obstacle.gameObject);
			break;
		case Obstacle.Type.Tunnel:
			poolObstacleTunnel.Recycle(obstacle.gameObject);
			break;
		case Obstacle.Type.Empty:
			poolObstacleEmpty.Recycle(obstacle.gameObject);
			break;
		case Obstacle.Type.TunnelBegin:
			poolObstacleTunnelBegin.Recycle(obstacle.gameObject);
			break;
		case Obstacle.Type.TunnelEnd:
			poolObstacleTunnelEnd.Recycle(obstacle.gameObject);
			break;
		}
	}

	
	////////////////////////
	/// Request           //
	////////////////////////

	public GameObject requestRailPiece(RailPiece.PieceType type)
	{
		GameObject obj = null;

		switch(type) 
		{
		case RailPiece.PieceType.RailEmpty:
			obj = emptyModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailStraightLeft:
			obj = straightLeftModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailStraightMiddle:
			obj = straightMidModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailStraightRight:
			obj = straightRightModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailTurnLeft:
			obj = turnLeftModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailTurnRight:
			obj = turnRightModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailLeftBegin:
			obj = straightLeftBeginModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailMidBegin:
			obj = straightMidBeginModel.getAvaliableObject();		
			break;
		case RailPiece.PieceType.RailRightBegin:
			obj = straightRightBeginModel.getAvaliableObject();	
			break;
		}

		// A reused piece may still reference an obstacle from an earlier use; it is recycled and
		// cleared so the piece starts empty.
		RailPiece railPiece = obj.GetComponent<RailPiece>();
		if (railPiece.obstacle != null) {
			RecycleObstacle(railPiece.obstacle);
			railPiece.obstacle = null;
		}

		// Activation is recursive, so children that were switched off one by one when the piece
		// was recycled come back on too.
		SetActiveRecursively(obj, true);
		return obj;
	}
	///////////////////////////
	/// ABOUT ROW
	///////////////////////////

	public GameObject requestRowContainer(){
        GameObject obj = rowContainerModel.getAvaliableObject();
		obj.transform.parent = activatedPieces.transform;
		SetActiveRecursively(obj, true);
		return obj;
	}

	public RowVO requestRow(){
        RowVO row = rowModel.getAvaliableObject();
        // A fresh ID is stamped on every request, so a reused RowVO does not keep the ID of its
        // previous use.
        row.rowID = nextRowID;
		return row;
	}

	////////////////////
	// REQUEST COLLECTIBLES

	public GameObject requestCollectible ( Collectible.Type type ) 
	{
		GameObject obj = null;
		
		switch(type) 
		{
		case Collectible.Type.Strawberry:
			obj = strawberryModel.getAvaliableObject();	
			break;
		case Collectible.Type.Banana:
			obj = bananaModel.getAvaliableObject();	
			break;
		case Collectible.Type.Chocolate:
			obj = chocolateModel.getAvaliableObject();	
			break;

		case Collectible.Type.StrawberryBonus:
			obj = strawberryBonusModel.getAvaliableObject();	
			break;
		case Collectible.Type.BananaBonus:
			obj = bananaBonusModel.getAvaliableObject();	
			break;
		case Collectible.Type.ChocolateBonus:
			obj = chocolateBonusModel.getAvaliableObject();	
			break;

		case Collectible.Type.Clock:
			obj = clockModel.getAvaliableObject();	
			break;

		case Collectible.Type.Heart:
			obj = collectibleHeartModel.getAvaliableObject();	
			break;

		case Collectible.Type.Turtle:
			obj = collectibleTurtleModel.getAvaliableObject();	
			break;
		case Collectible.Type.Electric:
			obj = collectibleElectricModel.getAvaliableObject();	
			break;
		case Collectible.Type.Magnet:
			obj = collectibleMagnetModel.getAvaliableObject();	
			break;
		}
		
		// Unlike row containers, collectibles are not reparented here; the caller places them.
		SetActiveRecursively(obj, true);
		return obj;
	}
	///////////////////////
	/// RECYCLE ROW ///////
	///////////////////////
	public void recycleRow(RowVO row){
		// Scenery goes first, through EnviromentModel.shared, which must already have run its
		// Awake; that call also clears row.enviromentContainer.
		EnviromentModel.shared.recycle(row);

		// Everything is reparented and deactivated before it is returned to the pools, so pooled
		// objects sit inactive under deactivatedPieces.
		row.container.transform.parent = deactivatedPieces.transform;
		row.leftRail.gameObject.transform.parent = deactivatedPieces.transform;
		row.midRail.gameObject.transform.parent = deactivatedPieces.transform;
		row.rightRail.gameObject.transform.parent = deactivatedPieces.transform;
		
	    SetActiveRecursively(row.container, false);
		SetActiveRecursively(row.leftRail.gameObject, false);
		SetActiveRecursively(row.midRail.gameObject, false);
		SetActiveRecursively(row.rightRail.gameObject, false);
		
		rowContainerModel.recycle(row.container);
		// Each rail piece also releases its collectibles and obstacle through recycleRailPiece.
		recycleRailPiece(row.leftRail);
		recycleRailPiece(row.midRail);
		recycleRailPiece(row.rightRail);
		
		// The RowVO record goes back last, after all the objects it refers to.
		rowModel.recycle(row);
	}
	
	private void recycleRailPiece(RailPiece piece)
	{
		// Collectibles and the obstacle are released before the piece, so they return to their own
		// pools instead of staying attached to a pooled piece.
		recycleCollectibleList(piece.collectibles);
		if (piece.obstacle != null) {
			RecycleObstacle(piece.obstacle);
			piece.obstacle = null;
		}

		// The pool is chosen from piece.type, which must match the pool the piece was requested
		// from.
		switch(piece.type) 
		{
		case RailPiece.PieceType.RailEmpty:
			emptyModel.recycle(piece.gameObject);		
			break;
		case RailPiece.PieceType.RailStraightLeft:
			straightLeftModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailStraightMiddle:
			straightMidModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailStraightRight:
			straightRightModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailTurnLeft:
			turnLeftModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailTurnRight:
			turnRightModel.recycle(piece.gameObject);
			break;

		case RailPiece.PieceType.RailLeftBegin:
			straightLeftBeginModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailMidBegin:
			straightMidBeginModel.recycle(piece.gameObject);
			break;
		
		case RailPiece.PieceType.RailRightBegin:
			straightRightBeginModel.recycle(piece.gameObject);
			break;
		}
	}

	////////////////////////
	/// RECYCLE COLLECTIBLES

	private void recycleCollectibleList(List<Collectible> collectibleList)
	{
		foreach(Collectible col in collectibleList)
		{
			recycleCollectible(col);
		}
		// Clearing the list leaves the rail piece with no references to collectibles that are now
		// pooled; the foreach itself does not change the list.
		collectibleList.Clear();
	}
	
	public void recycleCollectible ( Collectible collectible ) 
	{
		switch (collectible.type) 
		{
		case Collectible.Type.Strawberry:
			strawberryModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Banana:
			bananaModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Chocolate:
			chocolateModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.StrawberryBonus:
			strawberryBonusModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.BananaBonus:
			bananaBonusModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.ChocolateBonus:
			chocolateBonusModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Clock:
			clockModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Heart:
			collectibleHeartModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Turtle:
			collectibleTurtleModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Electric:
			collectibleElectricModel.recycle(collectible.gameObject);
			break;
		
		case Collectible.Type.Magnet:
			collectibleMagnetModel.recycle(collectible.gameObject);
			break;
		}
		
		// These steps run for every type, so a collectible whose type matches no case is still
		// reparented and deactivated, just not returned to a pool.
		collectible.transform.parent = deactivatedPieces.transform;		
		SetActiveRecursively(collectible.gameObject, false);
	}

	/////////////////////////////
	// COLLECTIBLES ON SCREEN ///
	/////////////////////////////

	public List<GameObject> getCollectiblesOnScreen( Collectible.Type type)
	{
		// Returns the pool's own live list rather than a copy. It changes as collectibles are
		// requested and recycled, and changing it changes the pool. Types with no branch give
		// null.
		List<GameObject> list = null;
	    if (type == Collectible.Type.Banana) {
			list = bananaModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Chocolate) {
			list = chocolateModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Strawberry) {
			list = strawberryModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.BananaBonus) {
			list = bananaBonusModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.ChocolateBonus) {
			list = chocolateBonusModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.StrawberryBonus) {
			list = strawberryBonusModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Clock) {
			list = clockModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Magnet) {
			list = collectibleMagnetModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Heart) {
			list = collectibleHeartModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Turtle) {
			list = collectibleTurtleModel.instancesOnStage;
	    }
	    else if (type == Collectible.Type.Electric) {
			list = collectibleElectricModel.instancesOnStage;
	    }

		return list;
	}
	
	/////////////////////
	/// GAME OBJECT ACTIVATION
	private void SetActiveRecursively(GameObject rootObject, bool active)
	{
	    // Sets the root first, then each child depth-first. Unity already hides the children of an
	    // inactive parent, but this also sets every child's own active flag, so a later activation
	    // restores the whole hierarchy.
	    rootObject.SetActive(active);
	
		foreach (Transform childTransform in rootObject.transform)
		{
			SetActiveRecursively(childTransform.gameObject, active);
		}
	}
	
}
