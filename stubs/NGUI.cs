// Small replacement for NGUI's widgets (UIWidget, UISprite, UILabel, UITexture, UIPanel, UIAnchor, UIRoot) and
// for the way NGUI delivers a tap: OnPress(true), OnPress(false), then the handler wired to the button.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color { get; set; } = Color.white;

	public float alpha
	{
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}

	public virtual Material material { get; set; } = new Material();
	public virtual Texture mainTexture { get; set; }
}

public class UISprite : UIWidget
{
	public string spriteName { get; set; }
}

public class UILabel : UIWidget
{
	public string text { get; set; } = "";
}

public class UITexture : UIWidget { }

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange { get; set; }
}

public class UIAnchor : MonoBehaviour
{
	public Vector2 relativeOffset;
	public Vector2 pixelOffset;
}

public class UIRoot : MonoBehaviour
{
	/// The UI is laid out 1136 pixels high.
	public static float GetPixelSizeAdjustment(GameObject go) { return 1136f / Screen.height; }
}

/// Sends the click to the handler of the screen that owns the button, as NGUI's button message does.
public class UIButtonMessage : MonoBehaviour
{
	public GameObject target;
	public string functionName;

	void OnClick() { target.SendMessage(functionName); }
}

/// Delivers touches on widgets as NGUI's camera does: only to an active object whose collider is enabled.
public static class UICamera
{
	public static bool CanTouch(GameObject go)
	{
		BoxCollider box = go.GetComponent<BoxCollider>();
		return go.activeInHierarchy && box != null && box.enabled;
	}

	public static void Press(GameObject go, bool isPressed) { go.SendMessage("OnPress", isPressed); }

	public static bool Tap(GameObject go)
	{
		if (!CanTouch(go)) return false;
		Press(go, true);
		Press(go, false);
		go.SendMessage("OnClick");
		return true;
	}
}
