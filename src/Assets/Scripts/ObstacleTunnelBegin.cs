using UnityEngine;

/// <summary>
/// Tunnel Begining Controller class
/// </summary>
public class ObstacleTunnelBegin : Obstacle
{
    /// <summary>
    /// Controller for animating character
    /// through CollideWithObstacle method.
    /// 
    /// Calls tunneling method on main camera's CameraFollow script.
    /// </summary>
    public override void CollideWithObstacle ()
    {
		// The camera is found on every call. The main camera must carry CameraFollow, or this
		// throws.
		Camera.main.GetComponent<CameraFollow>().cameraTunnel ();
    }

    /// <summary>
    /// Hard push to camera. Used on tutorial.
    /// 
    /// Calls camera push fast method.
    /// </summary>
    public void CollideWithObstacleFast()
    {
        // This is the tutorial version. It has the same requirement of CameraFollow on the main
        // camera.
        Camera.main.GetComponent<CameraFollow>().cameraTunnelFast();
    }
	
}
