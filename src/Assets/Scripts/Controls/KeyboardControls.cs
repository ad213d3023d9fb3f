/*
 * Maps arrow keys and A/D to lane moves, Up to jump and Down to dodge, recording the action
 * instead when a delay is active.
 */
using UnityEngine;

public class KeyboardControls : ControlsBase
{
	//=====================================================================
	// PROTECTED FUNCTIONS
	
	protected override void	checkForControls() {
		// Keyboard command handler
		if (Input.GetKeyDown(KeyCode.LeftArrow) || Input.GetKeyDown(KeyCode.A)) {
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.MoveLeft;
			}
			else {
				character.moveLeft();
			}
		}
		else if (Input.GetKeyDown(KeyCode.RightArrow) || Input.GetKeyDown(KeyCode.D)) {  
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.MoveRight;
			}
			else {
				character.moveRight();
			}
		}
		// Up and Down are checked independently of the horizontal keys, so one frame can move and
		// jump. If Left and Right are both pressed, Left wins.
		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.Jump;
			}
			else {
				character.jump();
			}
		}
		if (Input.GetKeyDown(KeyCode.DownArrow)) {
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.Dodge;
			}
			else {
				character.Dodge();
			}
		}
	}
}
