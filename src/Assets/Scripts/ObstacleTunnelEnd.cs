using UnityEngine;

/// <summary>
/// Tunnel End Controller class
/// </summary>
public class ObstacleTunnelEnd : Obstacle
{
    /// <summary>
    /// Controller for animating character
    /// through CollideWithObstacle method.
    /// 
    /// Calls tunnel recover metho for camera.
    /// </summary>
    public override void CollideWithObstacle()
    {
        // This needs CameraFollow on the main camera and undoes the tunnel camera move.
        Camera.main.GetComponent<CameraFollow>().cameraTunnelRecover();
    }
}
