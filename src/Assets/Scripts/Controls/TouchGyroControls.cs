/*
 * Steers continuously from gyro gravity and makes the character jump on an upward swipe longer
 * than threshold pixels.
 */
using UnityEngine;
using System.Collections;

public class TouchGyroControls : ControlsBase
{
	bool	isTouching;
	
	public float percent;
	public int threshold; // swipes below this are ignored

	protected override void	prepare() {
		base.prepare();
	}

	protected override void	checkForControls() {
		// Gravity x is clamped to ±0.35 and divided by 0.4, so the output spans ±0.875. For
		// example, 0.2 gives 0.5.
		percent = Mathf.Max(Mathf.Min(Input.gyro.gravity.x, 0.35f), -0.35f) / 0.4f;
		character.moveWithPercent(percent);

		// A running touchCycle owns the touch, so a second one is not started.
		if (this.isTouching) {
			return;
		}

		if (Input.touchCount > 0) {
			StartCoroutine ("touchCycle");
		}
	}

	IEnumerator	touchCycle() {
		this.isTouching = true;
		Vector3 touchStartPos = Input.touches[0].position;

		Vector3 touchLastPos = Vector3.zero;

		// Tracks the touch's position up to the last frame it still exists; the coroutine starts
		// only while a touch is present, so this is set at least once.
		while (Input.touchCount > 0) {
			touchLastPos = Input.touches[0].position;
			yield return null;
		}

		float yDist = touchLastPos.y - touchStartPos.y;

		// Screen y grows upward, so a positive distance above threshold is an upward swipe.
		if (yDist > this.threshold && (!disableCharacterControls || isDelayed)) {
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.Jump;
			}
			else {
				character.jump();
			}
		}

		this.isTouching = false;
	}
}
