/*
 * Provides the static input state shared by every control scheme. Update polls the subclass's
 * checkForControls unless controls are disabled. During a delay, polling continues so subclasses
 * record the last requested action instead of acting on it, and endDelayButtons replays that
 * action. Locking turns enable, disable and delay calls into no-ops until unlockButtons. character
 * is static and set in Awake by whichever control component wakes last.
 */
using UnityEngine;

public class ControlsBase : MonoBehaviour {
	// KEEP TRACK OF WHAT PROPERTIES A BUTTON HAS
	public enum Type {
		Jump,
		Dodge,
		MoveLeft,
		MoveRight,
		None
	}

	public	static bool		disableCharacterControls;

	/// <summary>
	/// While true, subclasses store input in lastActionTypeWhileDelayed instead of calling the
	/// character.
	/// </summary>
	protected static bool	isDelayed = false;

	public static bool		isControlsLocked = false;

	protected static Character	character;

	public	static Type		lastActionTypeWhileDelayed;

	void	Awake() {
		character = this.GetComponent<Character>();
		Input.multiTouchEnabled = false;
		this.prepare();
	}

	// Update is called once per frame
	void	Update () {
		// Input is still polled while delayed even though controls are disabled, so the action can
		// be recorded.
		if (!disableCharacterControls || isDelayed) {
			this.checkForControls();
		}
	}
	
	//
	//=====================================================================
	// PROTECTED FUNCTIONS
	protected virtual void	prepare() {}
	
	protected virtual void	checkForControls() {}

	//=====================================================================
	// PUBLIC FUNCTIONS
	public static void	enableButtons() {
		// Has no effect while locked; the same lock check guards disableButtons and both delay
		// calls.
		if (!isControlsLocked) {
			disableCharacterControls = false;
		}
	}

	public static void	disableButtons() {
		if (!isControlsLocked) {
			disableCharacterControls = true;
		}
	}

	public static void	lockButtons() {
		isControlsLocked = true;
	}

	public static void	unlockButtons() {
		isControlsLocked = false;
	}

	
	/// <summary>
	/// Clears any earlier recorded action so only input made during this delay is replayed.
	/// </summary>
	public static void	startDelayButtons() {
		if (!isControlsLocked) {
			disableCharacterControls = true;
			isDelayed = true;
			lastActionTypeWhileDelayed = Type.None;
		}
	}

	public static void	endDelayButtons() {
		if (!isControlsLocked) {
			disableCharacterControls = false;
			isDelayed = false;
			
			// Only the last action recorded during the delay runs, and None runs nothing.
			switch (lastActionTypeWhileDelayed) {
			case Type.Dodge:
				character.Dodge();
				break;
				
			case Type.Jump:
				character.jump();
				break;
				
			case Type.MoveLeft:
				character.moveLeft();
				break;
				
			case Type.MoveRight:
				character.moveRight();
				break;
			}
			
			lastActionTypeWhileDelayed = Type.None;
		}
	}
}
