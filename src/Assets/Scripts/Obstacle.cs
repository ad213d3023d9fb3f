using UnityEngine;

/// <summary>
/// Base class for obstacle types that can be seen on rails.
/// </summary>
public class Obstacle : MonoBehaviour {

    /// <summary>
    /// Abstract list of obstace types.
    /// </summary>
	public enum Type
	{
	    /// <summary>
	    /// RailGenerator.buildRailLane requests obstacles from RailModel by these values.
	    /// </summary>
	    Tree = 0,
        Chicken = 1,
        Tunnel = 2,
        /// <summary>
        /// Empty is still requested as an obstacle object, so an empty lane still carries an
        /// Obstacle.
        /// </summary>
        Empty = 3,
        /// <summary>
        /// The TunnelBegin and TunnelEnd subclasses drive the camera when they are hit.
        /// </summary>
        TunnelBegin = 4,
        TunnelEnd=5
	}
	
    /// <summary>
    /// Obstacle's type
    /// </summary>
	public Type type;

    /// <summary>
    /// Should character try to dodge?
    /// </summary>
	public bool shouldDodge;

    /// <summary>
    /// Inactive state of the obstacle.
    /// </summary>
	public bool inactive = false;
	
    /// <summary>
    /// Dodging range limits on z axis.
    /// </summary>
	public float dodgeOffsetBegin, dodgeOffsetEnd;

    #region general methods

    /// <summary>
    /// This method is called when character hits the 
    /// obstacle through RailPiece script
    /// </summary>
    public virtual void CollideWithObstacle () {}
	
    /// <summary>
    /// This method is called when the obstacle is dodged
    /// </summary>
	public virtual void DodgedFromObstacle ()
	{
		
	}
	
    /// <summary>
    /// Called while recovering from obstacle
    /// </summary>
	public virtual void RecoverFromObstacle ()
	{

	}

    /// <summary>
    /// Called by Rails Model before recycling the object
    /// </summary>
    public virtual void Recycled()
    { }

    /// <summary>
    /// Called by Rails Model after respawning the object
    /// </summary>
    public virtual void Respawned()
    { }

    #endregion
}
