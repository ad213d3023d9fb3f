/*
 * Steers with the mouse x position as a -1 to 1 percent and jumps on the Up arrow.
 */
using UnityEngine;

public class KeyboardGyroControls : ControlsBase
{

	public float	percent;

	float	halfScreenWidth;

	protected override void	prepare() {
		base.prepare();
		// Screen width is read once here, so later resolution changes are not picked up.
		halfScreenWidth = Screen.width / 2.0f;
	}

	protected override void	checkForControls() {
		// Example: with a width of 800, half is 400, so mouse x 600 gives 0.5 and x 0 gives -1;
		// values off-screen are clamped to ±1.
		percent = (Input.mousePosition.x - halfScreenWidth) / halfScreenWidth;
		percent = Mathf.Max(Mathf.Min(percent, 1f), -1f);
		character.moveWithPercent(percent);

		if (Input.GetKeyDown(KeyCode.UpArrow)) {
			if (isDelayed) {
				lastActionTypeWhileDelayed = Type.Jump;
			}
			else {
				character.jump();
			}
		}
	}
}
