using UnityEngine;
using System.Collections;

public class TouchControls : ControlsBase
{
	public int		threshold; // swipes below this are ignored
	bool			isTouching;

	//=====================================================================
	// PROTECTED FUNCTIONS
	protected override void	checkForControls() {
		// Only one touchCycle runs per touch; a new one starts only after every finger has lifted.
		if (!isTouching && Input.touchCount > 0) {
			isTouching = true;
			StartCoroutine("touchCycle");
		}
		else if (isTouching && Input.touchCount == 0) {
			isTouching = false;
		}
	}

	IEnumerator touchCycle() {
		Vector3 touchStartPos = Input.touches[0].position;

		// Waits until the first finger has moved threshold pixels from where it started, or has
		// lifted.
		while (Input.touchCount > 0 && (Vector3.Distance(touchStartPos, Input.touches[0].position) < this.threshold)) {
			yield return null;
		}

		// check if quit by finger going off (just clicked without sliding or sliding was too short)
		if (Input.touchCount > 0 && (!disableCharacterControls || isDelayed)) {
			Vector3 touchLastPos = Input.touches[0].position;

			float xDist = touchLastPos.x - touchStartPos.x;
			float yDist = touchLastPos.y - touchStartPos.y;

			// Axis parts below threshold are dropped so that a slight drift does not decide the
			// direction.
			if (Mathf.Abs(xDist) < this.threshold) {
				xDist = 0f;
			}
			if (Mathf.Abs(yDist) < this.threshold) {
				yDist = 0f;
			}

			// Vertical swipes, either to jump or to dodge
			if ( Mathf.Abs(yDist) > Mathf.Abs(xDist) ) {
				if (yDist > 0) {
					if (isDelayed) {
						lastActionTypeWhileDelayed = Type.Jump;
					}
					else {
						character.jump();
					}
				}
				else {
					if (isDelayed) {
						lastActionTypeWhileDelayed = Type.Dodge;
					}
					else {
						character.Dodge();
					}
				}
			}
			
			// Horizontal swipes, to change lane
			else {
				if (xDist < 0f) {
					if (isDelayed) {
						lastActionTypeWhileDelayed = Type.MoveLeft;
					}
					else {
						character.moveLeft();
					}
				}
				else if (xDist > 0f) {
					if (isDelayed) {
						lastActionTypeWhileDelayed = Type.MoveRight;
					}
					else {
						character.moveRight();
					}
				}
			}
		}
	}
}
