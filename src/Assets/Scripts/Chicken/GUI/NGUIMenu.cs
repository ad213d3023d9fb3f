/*
 * Slides a menu up from anchor offset (0, -1) to (0, 0) and back, with the layout set for the
 * screen width in Start. Show stores a callback that Close runs once before hiding. Stats and
 * Settings disable the menu's buttons while their screen opens.
 */
using UnityEngine;

public class NGUIMenu : NGUIScreen {
	
	public static NGUIMenu instance;
	
	// Content
	public UISprite background;
	public UILabel title;
	public Transform centerContainer;
	
	// Positions
	public UIAnchor anchor;
	
	public NGUIStats nguiStats;
	public NGUISettingsMenu nguiSettings;
	
	public UISprite buttonLeaderboard;
	public UISprite buttonChallenge;
	
	private bool isOpen;
	
	/// <summary>
	/// A Vector2 property, so a GoKit vector2Prop tween can move both offset components.
	/// </summary>
	public Vector2 anchorPos
	{
		get
		{
			return anchor.relativeOffset;
		}
		set
		{
			anchor.relativeOffset = value;
		}
	}
	
	private System.Action m_callback;

	void Awake() {
		instance = this;
		// Stays hidden, with input off, until Show.
		DisableButtons();
		
		gameObject.SetActive( false );
	}
	
	void Start() {
		
		anchor.relativeOffset = new Vector2(0, -1);
		title.transform.localPosition = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject) / 2, title.transform.localPosition.y, title.transform.localPosition.z );
		centerContainer.localPosition = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(centerContainer.gameObject) / 2, centerContainer.localPosition.y, centerContainer.localPosition.z );
		background.transform.localScale = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1 );
		
	}
	
	public void Show( System.Action callback ) {
		m_callback = callback;
		isOpen = true;
		EnableButtons();
		
		gameObject.SetActive( true );
		Go.to( this, 0.8f, new GoTweenConfig().vector2Prop("anchorPos", new Vector2(0, 0), false).setEaseType( GoEaseType.ExpoOut ) );
	}
	
	public void Hide()
	{
		DisableButtons();
		isOpen = false;
		// Deactivation waits for the 0.3-second slide to finish.
		Go.to( this, 0.3f, new GoTweenConfig().vector2Prop("anchorPos", new Vector2(0, -1), false).setEaseType( GoEaseType.Linear ).onComplete( HideCompleteHandler ) );
	}
	
	public void HideCompleteHandler( AbstractGoTween tween )
	{
		gameObject.SetActive( false );
	}
	
	public void Close() {
		// isOpen makes Close run once per Show, so a double tap can't fire the callback twice; the
		// callback must be non-null.
		if( isOpen == true )
		{
			isOpen = false;
			DisableButtons();
			// The callback runs before the slide-out starts.
			m_callback();
			Hide();
		}
	}
	public void Leaderboard() {
		PlatformServiceHelper.ShowLeaderboard();
	}
	public void Challenge() {
		PlatformServiceHelper.ChallengeWithoutScore();
	}
	
	public void ChallengeInbox() {
		PlatformServiceHelper.ShowChallenges();
	}
	
	public void Stats() {
		DisableButtons();
		nguiStats.Show();
	}
	
	public void Settings() {
		DisableButtons();
		nguiSettings.Show();
	}
		
}
