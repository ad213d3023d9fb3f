using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rail Piece array used for assembling string templates
/// </summary>
public class RailPiece : MonoBehaviour {

    /// <summary>
    /// Lane position values
    /// </summary>
	public enum PieceLane
	{
		/// <summary>
		/// Left, Mid and Right use the same numbers as RailStraightLeft, RailStraightMiddle and
		/// RailStraightRight.
		/// </summary>
		Left = 1,
		Mid = 2,
		Right = 3
	}

    /// <summary>
    /// Rail types. All template assembly
    /// is realized using these types.
    /// </summary>
	public enum PieceType
	{ 
		RailStraightMiddle = 		2,
		RailStraightLeft =		    1,
		RailStraightRight = 		3,
		RailTurnLeft = 				4,
		RailTurnRight = 			5,
		RailEmpty = 				6,		
		RailLeftBegin = 			7,
		RailMidBegin = 				8,
		RailRightBegin = 			9
	}

    /// <summary>
    /// Stores obstacle's data
    /// </summary>
	public Obstacle obstacle;

    /// <summary>
    /// Waypoints along the rail piece.
    /// </summary>
	public List<Transform> waypoints;
	
    /// <summary>
    /// Information about this piece's type and state.
    /// </summary>
	public PieceType type;
	
    /// <summary>
    /// Used to determine connections between objects.
    /// </summary>
    public RowVO connectsToRow;
	
    /// <summary>
    /// Row that contains this piece.
    /// </summary>
    public RowVO parentRow;
	
    /// <summary>
    /// Used for fireing middle lane events.
    /// </summary>
    public bool fireEvent;
	
    /// <summary>
    /// Collectibles on this rail piece
    /// </summary>
    public List<Collectible> collectibles;

	// Collectable Vars
	private List< Collectible > clearSet;
	
    private float _totalDistance;

#region getter

	/// <summary>
	/// Used for getting last waypoint's transform for object connection.
	/// </summary>
	[HideInInspector]
    public Transform lastWaypoint
	{
		get
		{
			// Throws if waypoints is empty. RailGenerator uses this as the point where the next
			// row attaches.
			return waypoints[waypoints.Count-1];
		}
	}

    /// <summary>
    /// Supports percentage based position calculation.
    /// </summary>
	public float totalDistance
	{
		get
		{
			return _totalDistance;
		}
	}

#endregion		
#region unity methods
    /// <summary>
    /// This method generates total distance along the rail piece.
    /// Using waypoints, it calculates the distance before game starts.
    /// </summary>
    void Awake()
	{
		collectibles = new List< Collectible >();
		clearSet = new List< Collectible >();
		
		_totalDistance = 0;
	
		// This is computed once, so waypoints moved later are not reflected. The sum starts from
		// the piece's own local position.
		Vector3 previousPosition = transform.localPosition;
		foreach (Transform waypoint in this.waypoints) 
		{
			Vector3 localPosition = waypoint.localPosition;
			_totalDistance += Vector3.Distance (previousPosition, localPosition);
			
			previousPosition = localPosition;
		}
	}
#endregion

#region LOGIC
    /// <summary>
    /// Returns local position according to given percentage.
    /// </summary>
	public Vector3 getPositionWithPercent (float percent)
	{
		Vector3 dynamicPos = Vector3.zero;
		
		float alongDistance = 0;
		// percent is a fraction of the path. Example: a total of 10 with percent 0.25 targets 2.5
		// units along.
		float desiredDistance = _totalDistance * percent;
		
		// The walk starts from the local origin and goes through each waypoint in order.
		Vector3 previousPosition = Vector3.zero;
		
		foreach (Transform waypoint in this.waypoints) 
		{
			Vector3 localPosition = waypoint.localPosition;
			float distanceBetween = Vector3.Distance (previousPosition, localPosition);
			
			// If the target lies beyond the last waypoint, no segment matches and Vector3.zero is
			// returned.
			if(alongDistance + distanceBetween >= desiredDistance)
			{
				float thisDistance = (desiredDistance - alongDistance) / distanceBetween;
				
				dynamicPos = previousPosition + ( (localPosition - previousPosition) * thisDistance);
				
				break;
			}
			
			alongDistance += distanceBetween;
			previousPosition = localPosition;
		}
		
		return dynamicPos;
	}

	/// <summary>
	///	Checks distance between given position and all collectibles on this rail
	///	and clears collectible if it is close enough.
    /// Clear necessity is calculated using collectible hit radius.
	/// </summary>
	public void checkHitWithCollectible (Vector3 position)
	{
		// Matches are gathered first and handled after the scan, so the collectibles list is not
		// changed while it is being iterated.
		clearSet.Clear();
		foreach (Collectible c in this.collectibles) 
		{
			// World positions are compared, so position must be in world space.
			float distance = Vector3.Distance (position, c.gameObject.transform.position);
			
			if(distance < c.hitRadius)
			{
				clearSet.Add (c);
			}
		}
		
		foreach (Collectible c in clearSet) 
		{
			// A collectible is cleared only when CharacterBox accepts it. Rejected ones stay on
			// the list and are tested again on the next call.
			if (CharacterBox.shared.collect (c))
            {
                c.clear();
            }
        }
	}
#endregion
}
