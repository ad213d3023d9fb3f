using UnityEngine;

/// <summary>
/// Provides functions for post-texturing during gameplay.
/// 
/// Material Move has 2 different moving parts.
/// First one supports for fake forward motion by post-texturing (material slide)
/// and the second one supports for rotating the ground and the rail on top of it.
/// 
/// For rail pieces, only texture moving property is used.
/// For ground, to move it on its local-z while its rotated through local-x
/// rotation parameter is used.
/// 
/// </summary>
[RequireComponent (typeof(Character))]
public class RailMaterialMove : MonoBehaviour {

    /// <summary>
    /// Material for railside
    /// </summary>
	public Material ortaMaterial;

    /// <summary>
    /// Material for ground
    /// </summary>
    public Material groundMaterial;

    /// <summary>
    /// Speed multiplier for rail pieces
    /// </summary>
	public float railMultiplier;

    /// <summary>
    /// Speed multiplier for ground
    /// </summary>
    public float groundMultiplier;

	/// <summary>
	/// In UV space, "forward" for these textures is +v.
	/// </summary>
	Vector3 forwardVector = Vector3.up;
	
    /// <summary>
    /// Resets the texture offset of the railside.
    /// </summary>
    void Start()
    {
	    // Only the rail offset is reset here. The ground keeps whatever offset its material
	    // already had.
	    ortaMaterial.mainTextureOffset = Vector2.zero;
    }

    /// <summary>
    /// Moves both materials(different position values for materials)
    /// </summary>
    public void moveMaterials(float groundLocalEuler, float characterSpeed)
    {
	        // There is no Time.deltaTime here, so each call moves the texture by a fixed step. The
	        // caller's speed sets the frame-rate dependence.
	        slideRail (ortaMaterial, characterSpeed);
	        slideGround (groundMaterial, characterSpeed, groundLocalEuler);
    }
	
    /// <summary>
    /// Slides railside texture on its forward vector(x = 0 y = 1 z =0).
    /// Uses texture offset property in order to move texture correctly.
    /// Uses periodic repeat in order to slide tiled textures.
    /// </summary>
    /// <param name="railMat">Railside material</param>
    /// <param name="speed">Speed that used for moving texture</param>
	private void slideRail (Material railMat, float speed)
	{
		//post texturing simulation
		Vector2 offset = railMat.mainTextureOffset;
		
		offset.y += speed * railMultiplier;
		// The tiled texture repeats every 1 unit, so wrapping keeps the offset small without a
		// visible jump. Example: 0.95 + 0.1 gives 1.05, which wraps to 0.05.
		offset.y %= 1;
		
		railMat.mainTextureOffset = offset;
	}

    /// <summary>
    /// Slides ground texture on its local forward vector
    /// Uses quaternion euler and multiplies with forward vector of ground.
    /// Uses texture offset property in order to move texture correctly.
    /// Uses periodic repeat in order to slide tiled textures.
    /// </summary>
    /// <param name="groundMat">Ground material</param>
    /// <param name="speed">Speed that used for moving texture</param>
    /// <param name="groundLocalEuler">Ground rotation</param>
    public void slideGround (Material groundMat, float speed, float groundLocalEuler)
	{
		Vector2 offset = groundMat.mainTextureOffset;
		
		// This rotates +v by the ground angle around z. At 0 it gives (0,1). At 90 it gives
		// (-1,0), so all scrolling moves to u.
		Vector3 tempScaledLocalForwardVector = Quaternion.Euler (0f, 0f, groundLocalEuler) * forwardVector;
		// The ground is subtracted while the rail is added, so the two scroll in opposite senses.
		// The C# % keeps the sign, so the ground offset stays in (-1, 0].
		offset.x -= speed * groundMultiplier * tempScaledLocalForwardVector.x;
		offset.y -= speed * groundMultiplier * tempScaledLocalForwardVector.y;
		
		offset.x %= 1;
		offset.y %= 1;
		
		groundMat.mainTextureOffset = offset;
	}
}
