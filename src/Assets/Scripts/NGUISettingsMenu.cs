/*
 * Settings panel that slides in from the right over the menu. Show activates it, tweens anchorX to
 * 0 and syncs the toggles from PlayerPrefs and GameState. Hide tweens anchorX back to 1 and
 * deactivates the object when the tween completes. Each switch flips the stored value or game
 * state, then updates the toggle sprites.
 */
using UnityEngine;

public class NGUISettingsMenu : NGUIScreen
{
    public UISprite background;
    public UILabel title;
	public Transform centerContainer;

    public UIAnchor anchor;
	public UIAnchor menuAnchor;
    public UISprite handleOn;
    public UISprite handleOff;
    public UISprite soundOn;
    public UISprite soundOff;
    public UISprite musicOn;
    public UISprite musicOff;

    public NGUIMenu nguiMenu;
	public NGUISlider nguiSlider;
	public NGUIKullanimKosullari nguiKullanimKosullari;

	/// <summary>
	/// Tween target looked up by name via floatProp, so renaming it breaks Show and Hide. The menu
	/// anchor trails by one: at 0 this panel is on screen and the menu at -1; at 1 this panel is
	/// off to the right and the menu is back at 0.
	/// </summary>
	public float anchorX {
		set {
			anchor.relativeOffset = new Vector2(value, 0.0f);
			menuAnchor.relativeOffset = new Vector2(value - 1, 0.0f);
		}

		get{
			return anchor.relativeOffset.x;
		}
	}
	
	private void Start ()
	{
		// Title and container are centred by placing them at half the virtual screen width.
		title.transform.localPosition = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject) / 2, title.transform.localPosition.y, title.transform.localPosition.z);
		centerContainer.localPosition = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(centerContainer.gameObject) / 2, centerContainer.localPosition.y, centerContainer.localPosition.z);

		background.transform.localScale = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1);
		// Starts hidden and parked off-screen at offset 1 until Show is called.
		gameObject.SetActive(false);
		
		anchor.relativeOffset = new Vector2(1.0f, 0.0f);
	}

	public void Show ()
	{
		EnableButtons();
		gameObject.SetActive(true);
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("anchorX", 0.0f).setEaseType(GoEaseType.BackEaseOut));
		
		Prepare();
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

	public void Close ()
	{
		DisableButtons();
		nguiMenu.EnableButtons();
		Hide();
	}

	private void Prepare ()
	{
		// GetInt returns 0 for a missing key, so sound and music count as enabled until the player
		// turns them off.
		if (PlayerPrefs.GetInt("soundDisabled") == 0) {
            SoundOnState();
        }
        else {
            SoundOffState();
        }
		
        if (PlayerPrefs.GetInt("musicDisabled") == 0) {
            MusicOnState();
        }
        else {
            MusicOffState();
        }
		
		// Handle position reflects whether the game is in either tutorial state; it is snapped,
		// not animated, when the panel opens.
		if(GameState.GetState() == GameState.State.IntroTutorial || GameState.GetState() == GameState.State.Tutorial)
            HandleOnState(false);
        else 
            HandleOffState(false);
	}
	
    public void MusicSwitch ()
	{
        if (PlayerPrefs.GetInt("musicDisabled") == 0) {
            SoundController.muteMusic();
            PlayerPrefs.SetInt("musicDisabled", 1);
            MusicOffState();
        }
        else {
            SoundController.unmuteMusic();
            PlayerPrefs.SetInt("musicDisabled", 0);
            MusicOnState();
        }
    }
    
	public void SoundSwitch ()
	{
        if (PlayerPrefs.GetInt("soundDisabled") == 0) {
            SoundController.muteSound();
            PlayerPrefs.SetInt("soundDisabled", 1);
            SoundOffState();
        }
        else {
            SoundController.unmuteSound();
            PlayerPrefs.SetInt("soundDisabled", 0);
            SoundOnState();
        }
    }
    
	/// <summary>
	/// Toggling leaves either tutorial state for gameplay, and otherwise enters the tutorial state,
	/// animating the handle to match.
	/// </summary>
	public void HandleSwitch ()
	{
		if(GameState.GetState() == GameState.State.IntroTutorial || GameState.GetState() == GameState.State.Tutorial){
            GameState.StateGameplay();
            HandleOffState(true);
        }
        else {
            GameState.StateTutorial();
            HandleOnState(true);
        }
    }
    
	/// <summary>
	/// Only the on sprite is shown or hidden; soundOff and musicOff are never touched here.
	/// </summary>
	private void SoundOffState ()
	{
       soundOn.gameObject.SetActive(false);
    }

    private void SoundOnState ()
	{
        soundOn.gameObject.SetActive(true);
    }

    private void MusicOffState ()
	{
        musicOn.gameObject.SetActive(false);
    }

    private void MusicOnState ()
	{
        musicOn.gameObject.SetActive(true);
    }
    
    /// <summary>
    /// Both handle sprites move together, to x 88 for off and x 152 for on, at y 240; only the on
    /// sprite's visibility changes.
    /// </summary>
    private void HandleOffState (bool animated)
	{
        handleOn.gameObject.SetActive(false);
        if (animated) {
            Go.to(handleOn.transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(88, 240, 0), false).setEaseType(GoEaseType.BackEaseOut));
            Go.to(handleOff.transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(88, 240, 0), false).setEaseType(GoEaseType.BackEaseOut));
        }
        else {
            handleOn.transform.localPosition = new Vector3(88, 240, 0);
            handleOff.transform.localPosition = new Vector3(88, 240, 0);
        }
    }

    private void HandleOnState (bool animated)
	{
        handleOn.gameObject.SetActive(true);
        if (animated) {
            Go.to(handleOn.transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(152, 240, 0), false).setEaseType(GoEaseType.BackEaseOut));
            Go.to(handleOff.transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(152, 240, 0), false).setEaseType(GoEaseType.BackEaseOut));
        }
        else {
            handleOn.transform.localPosition = new Vector3(152, 240, 0);
            handleOff.transform.localPosition = new Vector3(152, 240, 0);
        }
    }

	/// <summary>
	/// Opens the scrolling panel and the KullanimKosullari object while blocking this panel's
	/// buttons; NGUISlider.Close re-enables them.
	/// </summary>
	public void KullanimKosullari ()
	{
		nguiSlider.Show();
		DisableButtons();
		nguiKullanimKosullari.Show();
	}
}
