/*
 * Statistics panel that slides in over the menu using the same anchorX scheme as the settings
 * panel, with the menu anchor one screen width behind. Show activates it, starts the slide and
 * refreshes all ten labels from StatsProxy, so the figures are current on every opening. Hide
 * slides out and deactivates the object on completion.
 */
using UnityEngine;

public class NGUIStats : NGUIScreen
{
	public UISprite background;
    public UILabel title;
	public Transform centerContainer;
	
	public UILabel nguiLabelBestTotal;
	public UILabel nguiLabelBestTime;
	public UILabel nguiLabelBestStrawberry;
	public UILabel nguiLabelBestBanana;
	public UILabel nguiLabelBestChocolate;
	
	public UILabel nguiLabelTotalTotal;
	public UILabel nguiLabelTotalTime;
	public UILabel nguiLabelTotalStrawberry;
	public UILabel nguiLabelTotalBanana;
	public UILabel nguiLabelTotalChocolate;

    public UIAnchor anchor;
	public UIAnchor menuAnchor;
	
	public NGUIMenu nguiMenu;

	/// <summary>
	/// Set by name through floatProp tweens; a value of 0 puts this panel on screen and the menu at
	/// -1, and 1 puts it off to the right.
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
		title.transform.localPosition = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject) / 2, title.transform.localPosition.y, title.transform.localPosition.z);
        centerContainer.localPosition = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(centerContainer.gameObject) / 2, centerContainer.localPosition.y, centerContainer.localPosition.z);


		background.transform.localScale = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1);
        // Starts off-screen to the right and inactive, ready for Show to slide it in.
        gameObject.SetActive(false);

        anchor.relativeOffset = new Vector2(1.0f, 0.0f);
	}

	public void Show ()
	{
		EnableButtons();
		gameObject.SetActive(true);
		
		Go.to(this, 0.5f, new GoTweenConfig().floatProp("anchorX", 0.0f).setEaseType(GoEaseType.BackEaseOut));

		UpdateStats();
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

  	/// <summary>
  	/// Hands input back to the menu before sliding out.
  	/// </summary>
  	public void Close ()
	{
		DisableButtons();
		nguiMenu.EnableButtons();
		Hide();
	}
	
	/// <summary>
	/// Totals and bests come from StatsProxy; the two time values are seconds formatted by
	/// TimeElapsed.ConvertSecondsToString, and the rest are shown as plain numbers.
	/// </summary>
	private void UpdateStats() {
		nguiLabelTotalTotal.text = StatsProxy.GetTotalBox().ToString();
		nguiLabelTotalTime.text = TimeElapsed.ConvertSecondsToString( StatsProxy.GetTotalTime());
		nguiLabelTotalStrawberry.text = StatsProxy.GetTotalStrawberry().ToString();
		nguiLabelTotalBanana.text = StatsProxy.GetTotalBanana().ToString();
		nguiLabelTotalChocolate.text = StatsProxy.GetTotalChocolate().ToString();
		
		nguiLabelBestTotal.text = StatsProxy.GetBestBox().ToString();
		nguiLabelBestTime.text = TimeElapsed.ConvertSecondsToString( StatsProxy.GetBestTime());
		nguiLabelBestStrawberry.text = StatsProxy.GetBestStrawberry().ToString();
		nguiLabelBestBanana.text = StatsProxy.GetBestBanana().ToString();
		nguiLabelBestChocolate.text = StatsProxy.GetBestChocolate().ToString();	
	}
}
