/*
 * Moves the camera in its parent's space on two channels. Once startFollow has run, LateUpdate
 * pulls local x 30% of the way toward the character view's local x every frame, so a one-unit gap
 * shrinks to 0.7, then 0.49. The other public calls set y and z only: moveTo hands Go.to a target
 * of the base pose plus offsets, keeping the x of the moment of the call, and placeAt snaps there
 * at once after Go.killAllTweensWithTarget on the transform.
 */
using UnityEngine;

/// <summary>
/// The main camera, a child of the character.
/// Follows the lane of the character view and moves with jumps, dodges, tunnels and box changes.
/// </summary>
public class CameraFollow : MonoBehaviour
{
	public Character character;

	// camera pose over the middle lane while running
	private Vector3 followPosition = new Vector3(0.0f, 2.48f, -2.50663f);

	private const float jumpHeight = 0.4f;
	private const float dodgeDepth = 0.5f;
	private const float tunnelDepth = 0.7f;

	private bool isFollowing = false;

	public void startFollow()
	{
		isFollowing = true;
	}

	void LateUpdate()
	{
		if (!isFollowing) return;

		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Lerp(pos.x, character.characterView.transform.localPosition.x, 0.3f);
		transform.localPosition = pos;
	}

	private void moveTo(float duration, float yOffset, float zOffset, float delay = 0f)
	{
		Go.to(transform, duration, new GoTweenConfig()
			.localPosition(new Vector3(transform.localPosition.x, followPosition.y + yOffset, followPosition.z + zOffset))
			.setDelay(delay)
			.setEaseType(GoEaseType.SineInOut));
	}

	private void placeAt(float yOffset, float zOffset)
	{
		Go.killAllTweensWithTarget(transform);
		transform.localPosition = new Vector3(transform.localPosition.x, followPosition.y + yOffset, followPosition.z + zOffset);
	}

	public void cameraFollowJump(float duration)
	{
		// The second move is delayed by half the duration, so with duration 0.6 the camera rises
		// 0.4 over 0.3 s and returns over the next 0.3 s.
		moveTo(duration / 2f, jumpHeight, 0f);
		moveTo(duration / 2f, 0f, 0f, duration / 2f);
	}

	public void cameraFollowDodge() { moveTo(0.2f, -dodgeDepth, 0f); }
	public void cameraFollowDodgeRecover() { moveTo(0.25f, 0f, 0f); }
	public void cameraFollowDodgeRecoverForce() { placeAt(0f, 0f); }

	public void cameraTunnel() { moveTo(0.3f, -tunnelDepth, 0f); }
	public void cameraTunnelFast() { placeAt(-tunnelDepth, 0f); }
	public void cameraTunnelRecover() { moveTo(0.3f, 0f, 0f); }

	public void closeUpWhileBoxChange()
	{
		// A close-up of 0.6 down and 1.0 forward over 0.3 s, then a return to the base pose after
		// a 1.2 s delay.
		moveTo(0.3f, -0.6f, 1.0f);
		moveTo(0.4f, 0f, 0f, 1.2f);
	}

	public void DieDodge() { moveTo(0.3f, 0.3f, -1.0f); }

	public void resetCamPosition()
	{
		Vector3 pos = transform.localPosition;
		pos.x = 0.0f;
		transform.localPosition = pos;
	}
}
