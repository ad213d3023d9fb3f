using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base Generator class for generating 
/// rails at runtime and configuring them. 
/// Also controls enviroment.
/// </summary>
public class RailGenerator : MonoBehaviour {

    #region LANE vars
    /// <summary>
    /// Lane width
    /// </summary>
	public const float LANE_WIDTH = 0.99f;
	
    /// <summary>
    /// Offset for left lane
    /// </summary>
	public static Vector3 LEFT_LANE_POS_OFFSET = new Vector3(-LANE_WIDTH, 0f, 0f);

    /// <summary>
    /// Offset for right lane
    /// </summary>
	public static Vector3 RIGHT_LANE_POS_OFFSET = new Vector3(LANE_WIDTH, 0f, 0f);

    /// <summary>
    /// Offset for center lane
    /// </summary>
	public static Vector3 MID_LANE_POS_OFFSET = new Vector3(0f, 0f, 0f);
    #endregion

    private RailModel railModel;
    
	public int rowOnScreenCount;

    private Quaternion ROTATION_IDENTITY = Quaternion.identity;

	//=======================================
	/// <summary>
	/// getter for last row on rails
	/// </summary>
	public RowVO lastRow
	{
		get
		{
			// Returns null on an empty list instead of throwing.
			if (currentRows.Count == 0) return null;
			return currentRows[currentRows.Count-1];
		}
	}

	/// <summary>
	/// getter for last mid rail of last row in row list
	/// </summary>
	public RailPiece lastMid
	{
		get
		{
			if(lastRow == null) return null;
			return lastRow.midRail;
		}
	}
	
	/// <summary>
	/// getter for second row of rows list
	/// </summary>
	public RowVO characterStartRow 
	{
		get
		{
			// This needs at least two rows and throws otherwise. Row 0 is the one behind the
			// character.
			return currentRows[1];
		}
	}

	/// <summary>
	/// lastRowExitTransform is used for generation rails continucally.
	/// Getter for exit transform of middle rail of last row in rails list.
	/// </summary>
	public Transform lastRowExitTransform
	{
		get
		{
			if(currentRows.Count == 0) return null;
			// This throws if the last mid rail has no waypoints.
			return currentRows[currentRows.Count-1].midRail.lastWaypoint;
		}
	}
	//=======================================
	
	// =========================
	// ROW CASHING
	// =========================
	private List< RowVO > currentRows;
	/// <summary>
	/// Rows set aside by clearPrepareForTurn until clearAfterTurn.
	/// </summary>
	private List< RowVO > oldRows;
	/// <summary>
	/// Rows removed from currentRows whose environment is still in use, so recycling is put off.
	/// </summary>
	private List< RowVO > rowsWaitingToBeCleared;
	/// <summary>
	/// A scratch list, because rows cannot be removed from rowsWaitingToBeCleared while a foreach
	/// runs over it.
	/// </summary>
	private List< RowVO > rowsWaitingToBeClearedSet;

    #region Generator Methods

    void Awake()
    {
        RIGHT_LANE_POS_OFFSET = new Vector3(LANE_WIDTH, 0f, 0f);

        currentRows = new List<RowVO>();
        oldRows = new List<RowVO>();
        rowsWaitingToBeCleared = new List<RowVO>();
        rowsWaitingToBeClearedSet = new List<RowVO>();

        railModel = GetComponent<RailModel>();
    }
    
    /// <summary>
    /// making targetPiece connected to the row
    /// </summary>
	public void buildRowConnectedToPiece (RailPiece targetPiece,
	                                      TemplateModel.ID left,
	                                      TemplateModel.ID middle,
	                                      TemplateModel.ID right)
	{
		Transform exitTransform = null;
		// With no target piece the row is built at the origin and nothing links to it.
		if (targetPiece != null) {
			exitTransform = targetPiece.lastWaypoint;
		}

		Vector3 initPos;
		Quaternion initRot;
		
		if (exitTransform == null) {
			initPos = Vector3.zero;
			initRot = Quaternion.identity;
		}
		
		else {
			initPos = exitTransform.position;
			initRot = exitTransform.rotation;
		}
		
		RowVO newRow = buildRow (initPos, initRot, left, middle, right);
		
		if (targetPiece != null) {
			// The link is set only after the row exists, so connectsToRow always points at a fully
			// built row.
			targetPiece.connectsToRow = newRow;
		}
	}

    /// <summary>
    /// Gets required rails from RailModel and stack it.
    /// Then returns row object in order to add more data.
    /// </summary>
	public RowVO buildRow(Vector3 startPosition, 
	                      Quaternion startRotation,
	                      TemplateModel.ID left,
	                      TemplateModel.ID middle,
	                      TemplateModel.ID right)
	{
		Vector3 nextPosition = startPosition;
		Quaternion nextRotation = startRotation;
		
		// This covers calls that arrive before this Awake has run.
		if (!railModel) railModel = GetComponent<RailModel>();
		GameObject container = railModel.requestRowContainer();
		container.transform.position = nextPosition;
		container.transform.rotation = nextRotation;

		RowVO newRow = railModel.requestRow();
		newRow.container = container;
		
		newRow.leftRail 	= buildRailLane (left, newRow, LEFT_LANE_POS_OFFSET, RailPiece.PieceLane.Left);
		newRow.rightRail 	= buildRailLane (right, newRow, RIGHT_LANE_POS_OFFSET, RailPiece.PieceLane.Right);
		newRow.midRail 		= buildRailLane (middle, newRow, MID_LANE_POS_OFFSET, RailPiece.PieceLane.Mid);

		// The row is appended, so lastRow and lastRowExitTransform always give the newest row.
		currentRows.Add (newRow);
		
		return newRow;
	}

    /// <summary>
    /// Gets the rail piece (also obstacle) from rail model and configures 
    /// given templete ID for obstacle type and rail shape.
    /// </summary>
    /// <param name="templateID">Templete ID</param>
    /// <param name="row">Row info for obstace data object</param>
    /// <param name="railLocalPosition">Local position of rail piece</param>
    /// <param name="lane">Lane of the rail piece</param>
    /// <returns></returns>
	private RailPiece buildRailLane (TemplateModel.ID templateID, RowVO row, Vector3 railLocalPosition, RailPiece.PieceLane lane)
	{
		RailPiece.PieceType pieceType = RailPiece.PieceType.RailEmpty;
		bool willFireEvent = false;
		
		// The rail bits are matched first-hit-wins. The event variant maps to the same piece type
		// as RailStraightMid and only sets fireEvent. If nothing matches, the piece stays
		// RailEmpty.
		if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailStraightMidEvent)
		{
			pieceType = RailPiece.PieceType.RailStraightMiddle;
			willFireEvent = true;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailRightBegin)
		{
			pieceType = RailPiece.PieceType.RailRightBegin;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailMidBegin)
		{
			pieceType = RailPiece.PieceType.RailMidBegin;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailLeftBegin)
		{
			pieceType = RailPiece.PieceType.RailLeftBegin;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailTurnRight)
		{
			pieceType = RailPiece.PieceType.RailTurnRight;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailTurnLeft)
		{
			pieceType = RailPiece.PieceType.RailTurnLeft;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailStraightRight)
		{
			pieceType = RailPiece.PieceType.RailStraightRight;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailStraightLeft)
		{
			pieceType = RailPiece.PieceType.RailStraightLeft;
		}
		else if ( (templateID & TemplateModel.ID.MaskRail) == TemplateModel.ID.RailStraightMid)
		{
			pieceType = RailPiece.PieceType.RailStraightMiddle;
		}

		GameObject railGO = railModel.requestRailPiece (pieceType);

		// The piece is parented to the row container so it moves with its row. Lanes sit at x =
		// -0.99, 0 and +0.99.
		railGO.transform.parent = row.container.transform;
		railGO.transform.localPosition = railLocalPosition;
        // The local pose is set explicitly so the piece lines up with the container, whatever
        // transform it arrived with.
        railGO.transform.localRotation = ROTATION_IDENTITY;

		RailPiece railPiece = railGO.GetComponent<RailPiece>();
		railPiece.type = pieceType;
		railPiece.parentRow = row;
		railPiece.fireEvent = willFireEvent;
		
		// o stays null when the obstacle bits match none. Then railPiece.obstacle is not assigned
		// here.
		Obstacle o = null;

		if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleTree)
		{
			o = railModel.RequestObstacle (Obstacle.Type.Tree, lane);
		}
		else if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleChicken)
		{
			o = railModel.RequestObstacle (Obstacle.Type.Chicken, lane);

		    // This fires once per chicken built, not when the player reaches it.
		    GAHelper.ChickenRun();
        }
		else if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleTunnel)
		{
			o = railModel.RequestObstacle (Obstacle.Type.Tunnel, lane);
		}
		else if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleEmpty)
		{
			o = railModel.RequestObstacle (Obstacle.Type.Empty, lane);
		}
		else if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleTunnelBegin)
		{
			o = railModel.RequestObstacle (Obstacle.Type.TunnelBegin, lane);
		}
		else if ( (templateID & TemplateModel.ID.MaskObstacle) == TemplateModel.ID.ObstacleTunnelEnd)
		{
			o = railModel.RequestObstacle (Obstacle.Type.TunnelEnd, lane);
		}


		if (o != null)
		{
			railPiece.obstacle = o;
			// The obstacle goes under the row container, not the rail piece, at the same local
			// spot as its rail.
			o.transform.parent = row.container.transform;
            o.transform.localRotation = ROTATION_IDENTITY;
            o.transform.localPosition = railLocalPosition;
		}
		
		return railPiece;
	}

    /// <summary>
    /// Clears given row
    /// </summary>
	public void clearRow (RowVO row)
	{
		currentRows.Remove (row);
		rowsWaitingToBeCleared.Add (row);

		if (row.enviromentContainer != null) {
			// This counts how many rows have passed since this row's environment began.
			row.enviromentContainer.passedRowBeforeNumRows ++;
		}		
		checkRowsOnLimboForAvaliabilityToClear();
	}
	
	void checkRowsOnLimboForAvaliabilityToClear ()
	{
		// A row with an environment waits until its counter exceeds rowLength, and each check adds
		// one. Example: rowLength 3 and counter 0 at clearRow give 2 after its own call, 3 and 4
		// after the next two calls, and recycling on the third later call.
		foreach (RowVO row in rowsWaitingToBeCleared) {
			
			if (row.enviromentContainer) {
				if (row.enviromentContainer.passedRowBeforeNumRows > row.enviromentContainer.rowLength) {
					rowsWaitingToBeClearedSet.Add (row);
				}
				else {
					row.enviromentContainer.passedRowBeforeNumRows ++;
				}
				
			} else {
				rowsWaitingToBeClearedSet.Add (row);
			}
		}
		
		// This second pass exists because removing rows inside the first foreach would throw.
		foreach (RowVO row in rowsWaitingToBeClearedSet) {
			rowsWaitingToBeCleared.Remove(row);
			railModel.recycleRow(row);
		}
		
		rowsWaitingToBeClearedSet.Clear();
	}

    /// <summary>
    /// Clears first row in rails
    /// </summary>
	public void clearFirstRow ()
	{
		// Throws on an empty list.
		clearRow(currentRows[0]);
	}

    /// <summary>
    /// Clears every row besides character start row.
    /// </summary>
	public void clearPrepareForTurn ()
	{
		// The start row is read before clearing. Afterwards it is the only row, at index 0, so
		// characterStartRow needs another row before it is used again.
		RowVO charRow = characterStartRow;
		oldRows.AddRange (currentRows);
		currentRows.Clear();
		
		oldRows.Remove (charRow);
		currentRows.Add (charRow);
	}

    /// <summary>
    /// Clears old rows after creating a new one
    /// </summary>
    public void clearAfterTurn ()
	{
		// clearRow does not touch oldRows, so iterating it here is allowed. The Remove on
		// currentRows inside is a no-op.
		foreach (RowVO row in oldRows) {
			clearRow (row);
		}
		oldRows.Clear();
	}

    /// <summary>
    /// Deletes last rows for tutorial. Others are generated
    /// </summary>
    public void deleteLastRowsForTutorial()
    {
        // This recycles the newest 6 rows immediately, skipping the waiting list. It needs at
        // least 6 rows, or a null row reaches recycleRow.
        for (int i = 0; i < 6; i++)
        {
            RowVO lastR = lastRow;
            railModel.recycleRow(lastR);

            currentRows.Remove(lastR);
        }
    }
    #endregion
}
