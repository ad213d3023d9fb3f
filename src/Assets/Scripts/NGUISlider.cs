/*
 * Scrollable panel opened from the settings panel. It slides in and out through anchorX in the
 * same way as the settings panel, and while pressed it drags its container vertically with the
 * pointer.
 */
using UnityEngine;

public class NGUISlider : NGUIScreen {
	public Transform container;
	public NGUISettingsMenu nguiSettings;
	public UISprite background;
	
	public UIAnchor anchor;
	public UIAnchor settingsAnchor;
	public NGUIKullanimKosullari nguiKullanimKosullari;
	
	private bool isPressing = false;
	private Vector3 pressPos;
	
	public float anchorX {
		set {
			anchor.relativeOffset = new Vector2(value, 0.0f);
			settingsAnchor.relativeOffset = new Vector2(value - 1, 0.0f);
		}
		
		get{
			return anchor.relativeOffset.x;
		}
	}
	
	private void Start ()
	{	
		background.transform.localScale = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1);
		container.localPosition = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject) / 2, container.localPosition.y, container.localPosition.z);
		gameObject.SetActive(false);
		
		anchor.relativeOffset = new Vector2(1.0f, 0.0f);
	}
	
	public void Show ()
	{
		EnableButtons();
		gameObject.SetActive(true);
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("anchorX", 0.0f).setEaseType(GoEaseType.BackEaseOut));
		// Each opening starts the content back at y -35, the lower limit of the drag range.
		container.localPosition = new Vector3(container.localPosition.x, -35, container.localPosition.z);
	}
	
	public void Hide ()
	{
		DisableButtons();
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("anchorX", 1.0f).setEaseType(GoEaseType.BackEaseOut).onComplete(HideCompleteHandler));
	}
	
	public void HideCompleteHandler(AbstractGoTween tween)
	{
		gameObject.SetActive(false);
	} 
	
	void Update ()
	{
		if (isPressing) {
			Vector3 pos = Vector3.zero;
			if (Input.touchCount > 0) {
				pos = Input.GetTouch(0).position;
			}
			else if (Input.GetMouseButton(0)) {
				pos = Input.mousePosition;
			}
			
			// Moves by the pointer's vertical change since the last frame, clamped to -35..446.
			// For example, at 100 with the pointer going from 300 to 340, the container goes to
			// 140.
			float newVal = container.localPosition.y + (pos.y - pressPos.y);
			
            
            if (newVal < -35) {
                newVal = -35;
            }
            if (newVal > 446) {
                newVal = 446;
            }
			
			container.localPosition = new Vector3(container.localPosition.x, newVal, container.localPosition.z);
			
			pressPos = pos;
		}
	}
	
	public virtual void OnPress (bool isPressed)
	{
		// The start point is recorded only when a press begins, so Update's per-frame deltas begin
		// from the touch or click position.
		if (isPressed && !isPressing) {
			if (Input.touchCount > 0) {
				pressPos = Input.GetTouch(0).position;
			}
			else if (Input.GetMouseButton(0)) {
				pressPos = Input.mousePosition;
			}
		}
		isPressing = isPressed;
	}
	
	public void Close ()
	{
		Debug.Log("CLOSE");
		DisableButtons();
		// Returns input to the settings panel and hides the companion panel along with this one.
		nguiSettings.EnableButtons();
		nguiKullanimKosullari.Hide();
		Hide();
	}
}
