using UnityEngine;

/// <summary>
/// Obstacle controller for tunnel.
/// </summary>
public class ObstacleTunnel : Obstacle
{
}
