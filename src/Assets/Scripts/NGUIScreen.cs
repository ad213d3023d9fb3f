/*
 * Base for the screens: toggles the BoxCollider on every sprite in buttons, so each listed sprite
 * needs one.
 */
using UnityEngine;

public class NGUIScreen : MonoBehaviour {
    public UISprite[] buttons;

	public virtual void EnableButtons ()
	{
		foreach (UISprite sprite in buttons) {
		    sprite.GetComponent<BoxCollider>().enabled = true;
		}
	}

	public virtual void DisableButtons ()
	{
		foreach (UISprite sprite in buttons) {
		    sprite.GetComponent<BoxCollider>().enabled = false;
		}
	}
}
