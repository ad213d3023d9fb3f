/*
 * Title screen with start and menu buttons, reachable through the static instance set in Awake.
 * Show fades the buttons in and marks start as available. Hide fades everything out and
 * deactivates the object when the last tween ends. StartHandler starts the game at most once per
 * Show.
 */
using UnityEngine;

public class NGUIStart : NGUIScreen
{
	public static NGUIStart instance;
	
    public UISprite startButton;
	public UISprite menuButton;
    public UISprite text;
    public UITexture splash;
    public UISprite logo;
	
	public GameAI gameAi;
	
	public NGUIMenu nguiMenu;
	
	private bool isStartAvailable = false;
  	 	
	private void Awake ()
	{
		instance = this;
		
        // Hidden from the first frame until Show is called.
        gameObject.SetActive(false);
	}

	public void Show ()
	{
		gameObject.SetActive(true);
		EnableButtons();
		isStartAvailable = true;
		
		Go.to(startButton, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1.0f)).setDelay(1.4f).setEaseType(GoEaseType.BackEaseOut));
		
		Go.to(text, 1.1f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1.0f)).setDelay(1.3f).setEaseType(GoEaseType.BackEaseOut));
		
		Go.to(menuButton, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 1.0f)).setDelay(1.5f).setEaseType(GoEaseType.BackEaseOut));
        // Splash and logo are optional; when present they are shown at once, not faded.
        if (splash != null)
        {
		    splash.color = new Color(1, 1, 1, 1.0f);
		    logo.color = new Color(1, 1, 1, 1.0f);
        }
    }
	
	public void Hide ()
	{
		DisableButtons();
		isStartAvailable = false;
		Go.to(startButton, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setDelay(0.1f).setEaseType(GoEaseType.ExpoInOut));
		
		Go.to(text, 0.5f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setDelay(0.1f).setEaseType(GoEaseType.ExpoInOut));
		
		Go.to(menuButton.transform, 0.7f, new GoTweenConfig().localPosition(new Vector3(0, -126, 0)).setDelay(0.1f).setEaseType(GoEaseType.CircInOut));
		
        if (splash != null)
        {
		    Go.to(splash, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setEaseType(GoEaseType.ExpoInOut));
		    // The logo fade ends last (2.0 s delay plus 0.8 s), so it carries the deactivation;
		    // without a splash, the menu button fade, ending at 0.9 s, does.
		    Go.to(logo, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setDelay(2.0f).setEaseType(GoEaseType.ExpoInOut).onComplete(HideComplete));
		    Go.to(menuButton, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setDelay(0.1f).setEaseType(GoEaseType.ExpoInOut));
		
        }
        else
        {
		    Go.to(menuButton, 0.8f, new GoTweenConfig().colorProp("color", new Color(1, 1, 1, 0f)).setDelay(0.1f).setEaseType(GoEaseType.ExpoInOut).onComplete(HideComplete));
        }
	}

	public void HideComplete(AbstractGoTween tween)
	{
		gameObject.SetActive(false);
	}

	public void StartHandler ()
	{
		// The flag blocks repeat presses, and presses after Hide, until Show sets it again.
		if (isStartAvailable) {
			DisableButtons();
			gameAi.startGame();
			isStartAvailable = false;
		}
	}

	public void ShowMenu ()
	{
		DisableButtons();
		nguiMenu.Show(MenuClosed);
	}

	public void MenuClosed ()
	{
		EnableButtons();
	}
}
