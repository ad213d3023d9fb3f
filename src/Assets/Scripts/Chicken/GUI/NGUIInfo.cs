/*
 * Runs the in-game HUD. Awake lays out the top bar for the screen width and parks the top and
 * bottom anchors off screen. startGameplayAnimation slides them in, and EndGame slides them out,
 * fades the screen through NGUIFader and loads the next scene. Every frame the bar sprite scrolls
 * vertically and wraps, while its x follows the tweened barPercent. Pausing goes through the
 * static didPaused flag and is triggered automatically only while the HUD is in.
 */
using UnityEngine;
using System.Collections;

public class NGUIInfo : NGUIScreen {

	public static NGUIInfo instance;
		
	// Content
	public UISprite infoBack;
	public UIPanel panelBar;
	public UISprite bar;
	public UISprite barBackground;
	public UILabel timeLabel;	
	public UILabel boxCountLabel;	
	public UITexture nazli;	
	public UISprite warning;
	public float barYSpeed;
	
	public NGUIPause nguiPause;
	public UIAnchor topAnchor;
	public UIAnchor bottomAnchor;
	
	public NGUIFader nguiFader;
	
	public NGUITutorial nguiTutorial;
	
	public CharacterAnimationController characterAnimationController;
	
	public UIAnchor challengeAnchor;
	public UILabel challengeScore;
	
	public UIAnchor lifeAnchor;
	
	/// <summary>
	/// The screen width in virtual pixels divided by the 639-unit design width; every design
	/// coordinate below is multiplied by it.
	/// </summary>
	private float m_screenMultiplier;
	/// <summary>
	/// The vertical scroll range of the bar sprite, in design units.
	/// </summary>
	private float m_barMinY = -65;
	private float m_barMaxY = 218;	
	private float m_barY;
	/// <summary>
	/// Bar x positions for 0 and 1 percent, in design units.
	/// </summary>
	private float m_barMinX = -41;
	private float m_barMaxX = 208;	
	private float m_barX;
	private float m_barPercent;
	private GoTween m_barTween;
	
	private bool m_isUIInfoIn = false;
	
	public static bool didPaused = false;
	
	private bool isInChallenge;
	
		
	public float barPercent
	{
		get
		{
			return m_barPercent;
		}
		set
		{
			m_barPercent = value;
			// Maps 0..1 onto the x range and then scales it, so 0.5 with multiplier 1 gives -41 +
			// 249 * 0.5 = 83.5.
			m_barX = (m_barMinX + (m_barMaxX - m_barMinX) * m_barPercent) * m_screenMultiplier;
		}
	}
	
	public int boxCount
	{
		get
		{
			// The label text is the only storage, so it must stay numeric text; Awake sets it to 0
			// before any read.
			return int.Parse(boxCountLabel.text);
		}
		set
		{
			boxCountLabel.text = value.ToString();
		}
	}
	
	/// <summary>
	/// These anchor properties let GoKit floatProp tweens animate single components of pixelOffset.
	/// </summary>
	public float topAnchorY
	{
		get
		{
			return topAnchor.pixelOffset.y;
		}
		set
		{
			topAnchor.pixelOffset.y = value;
		}
	}
	
	public float bottomAnchorY
	{
		get
		{
			return bottomAnchor.pixelOffset.y;
		}
		set
		{
			bottomAnchor.pixelOffset.y = value;
		}
	}
	
	public float challengeAnchorX
	{
		get
		{
			return challengeAnchor.pixelOffset.x;
		}
		set
		{
			challengeAnchor.pixelOffset.x = value;
		}
	}
	
	private void Awake() {
		instance = this;
		
		PositionBar();
		
		warning.alpha = 0;
		
		// Moving the top anchor up by the bar's own height, and the bottom anchor to -300, starts
		// both panels off screen.
		topAnchorY = infoBack.transform.localScale.y;
		bottomAnchorY = -300;
		
		m_barY = m_barMinY;
		ResetBarPercent();	
		
		setSkin( Collectible.Type.Chocolate );
		
		boxCount = 0;
		
		// The challenge panel is used only when the player is answering a challenge the opponent
		// has already played, so an opponent score exists.
		if( GameState.GetState() == GameState.State.Challenge && PlatformServiceHelper.challengeObject.state == ChallengeObject.State.OtherPlayedAndIShouldPlay ) isInChallenge = true;
		else isInChallenge = false;
	}
		
	private void PositionBar()
	{
		float screenWidth = Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject);
		// A 1278-wide virtual screen gives a multiplier of 2, which makes the info back 354 high.
		m_screenMultiplier = screenWidth / 639;
		float uiBackY = 177 * m_screenMultiplier;
		infoBack.transform.localScale = new Vector3( screenWidth, uiBackY, 1 );
		
		panelBar.clipRange = new Vector4( 378 * m_screenMultiplier, -66 * m_screenMultiplier, 598 * m_screenMultiplier, 132 * m_screenMultiplier );
		
		FixPositionOfTopAnchoredElements( bar, 208, -65, 289, 345 );
		FixPositionOfTopAnchoredElements( timeLabel, 331, -29, 35, 35 );
		FixPositionOfTopAnchoredElements( boxCountLabel, 560, -126, 40, 40 );
		FixPositionOfTopAnchoredElements( barBackground, 209, -69, 284, 50 );
		FixPositionOfTopAnchoredElements( nazli, 324, -514, 1024, 1024 );
		
		warning.transform.localScale = new Vector3( screenWidth, 1136 * m_screenMultiplier, 1 );
		
		// Places the challenge and life panels 10% of the bar height below it, giving -194.7 at
		// multiplier 1.
		challengeAnchor.pixelOffset.y = -uiBackY - uiBackY * .1f;
		lifeAnchor.pixelOffset.y = -uiBackY - uiBackY * .1f;
	}
	
	private void FixPositionOfTopAnchoredElements( UIWidget widget, float x, float y, float width, float height )
	{
		widget.transform.localPosition = new Vector3( x * m_screenMultiplier, y * m_screenMultiplier, 1 );
		widget.transform.localScale = new Vector3( width * m_screenMultiplier, height * m_screenMultiplier, 1 );
	}
	
	private void Update () {
		
		// Moves by a fixed step per frame, not per second. Passing the top jumps back by the
		// 283-unit range, so 219 becomes -64.
		m_barY += barYSpeed * m_screenMultiplier;
		if( m_barY > m_barMaxY )
		{
			m_barY -= ( m_barMaxY - m_barMinY );
		}
		
		bar.transform.localPosition = new Vector3( m_barX, m_barY, bar.transform.localPosition.z );
		
		timeLabel.text = TimeElapsed.timeElapsedText;
	}
	
	public void SetBarPercent( float percent )
	{
		// Clamped to 0..1, so 1.3 becomes 1; the running tween is destroyed so the latest target
		// wins.
		percent = Mathf.Max(0, Mathf.Min(1, percent));
		if( m_barTween != null ) m_barTween.destroy();
		m_barTween = Go.to( this, 0.5f, new GoTweenConfig().floatProp("barPercent", percent).setEaseType( GoEaseType.QuartIn ));
	}
	
	public void ResetBarPercent()
	{
		SetBarPercent(0);
	}
	
	public void setSkin( Collectible.Type type )
	{
		// Types other than these three keep the current sprites, but the bar is reset in every
		// case.
		if( type == Collectible.Type.Banana )
		{
			infoBack.spriteName = "info-back-banana";
			bar.spriteName = "info-bar-banana";
			barBackground.spriteName = "info-barback-banana";
		}else if( type == Collectible.Type.Chocolate )
		{
			infoBack.spriteName = "info-back-chocolate";
			bar.spriteName = "info-bar-chocolate";
			barBackground.spriteName = "info-barback-chocolate";
		}else if( type == Collectible.Type.Strawberry )
		{
			infoBack.spriteName = "info-back-strawberry";
			bar.spriteName = "info-bar-strawberry";
			barBackground.spriteName = "info-barback-strawberry";
		}
		
		ResetBarPercent();
	}
	
	public void inAnimation()
	{
		// didPaused is static and outlives this instance, so it is cleared here before a new run.
		didPaused = false;
	}
	
	public void startGameplayAnimation()
	{
		// Layout is redone before the slide-in; m_isUIInfoIn then lets app pauses and the
		// challenge result pause the game.
		PositionBar();
		EnableButtons();			
		m_isUIInfoIn = true;
		
		Go.to( this, 1.5f, new GoTweenConfig().floatProp("topAnchorY", 0).setEaseType( GoEaseType.ExpoOut ) );
		// The bottom panel follows 0.3 s later with a BackOut overshoot.
		Go.to( this, 1.5f, new GoTweenConfig().floatProp("bottomAnchorY", 0).setEaseType( GoEaseType.BackOut ).setDelay(0.3f) );
		
		if( isInChallenge )
		{
			challengeScore.text = PlatformServiceHelper.challengeObject.opponentScore.ToString();
			Go.to( this, 0.8f, new GoTweenConfig().floatProp("challengeAnchorX", 0).setEaseType( GoEaseType.ExpoIn ).setDelay(0.5f) );
		}
	}
	
	public void ShowWarning()
	{
		warning.alpha = 1;
		// Restarting the fade on each call makes repeated warnings flash again from full opacity.
		Go.killAllTweensWithTarget( warning );
		Go.to( warning, 0.2f, new GoTweenConfig().floatProp("alpha", 0).setEaseType( GoEaseType.Linear ) );
	}
	
	private void StartRestartAnimation()
	{
		DisableButtons();		
		// Resets the tutorial step to 0 and the time scale to normal before the music fades out.
		GameAI.currentTutorialStep = 0;
		m_isUIInfoIn = false;		
		Time.timeScale = 1;
		
		SoundController.gameMusicOut();
	}
	
	private void StartEndgameAnimation()
	{
		DisableButtons();	
		m_isUIInfoIn = false;
		
		StartCoroutine( "c_StartEndgameAnimation" );
	}
	
	private IEnumerator c_StartEndgameAnimation()
	{
		// Tutorial steps 3 to 6 show that step's failure message and wait 1.3 seconds; other steps
		// skip straight to the slide-out.
		if( GameAI.currentTutorialStep > 2 ) //if in tutorial and died then making wait for others
		{

			if( GameAI.currentTutorialStep == 3 )
			{
				nguiTutorial.showInfoText(nguiTutorial.dieCoord);
			}else if( GameAI.currentTutorialStep == 4 )
			{
				nguiTutorial.showInfoText(nguiTutorial.tutorial4Fail);
			}else if( GameAI.currentTutorialStep == 5 )
			{
				nguiTutorial.showInfoText(nguiTutorial.tutorial5Fail);
			}else if( GameAI.currentTutorialStep == 6 )
			{
				nguiTutorial.showInfoText(nguiTutorial.tutorial6Fail);
			}
			
			yield return new WaitForSeconds(1.3f);
		}
	
		// Reverses the slide-in: the top panel moves back up by its height, the bottom to -300 and
		// the challenge panel out to x 200, staggered by 0.2 s and 0.3 s.
		Go.to( this, 0.4f, new GoTweenConfig().floatProp("topAnchorY", infoBack.transform.localScale.y).setEaseType( GoEaseType.Linear ) );
		Go.to( this, 0.4f, new GoTweenConfig().floatProp("bottomAnchorY", -300).setEaseType( GoEaseType.Linear ).setDelay( 0.2f ) );
		Go.to( this, 0.4f, new GoTweenConfig().floatProp("challengeAnchorX", 200).setEaseType( GoEaseType.Linear ).setDelay( 0.3f ) );

		Time.timeScale = 1;
		SoundController.gameMusicOut();
		
		// The fader's 0.5-second fade-in ends in outForEndComplete, which picks the next scene.
		nguiFader.EndGame( outForEndComplete );
		
	}
	
	public void outForEndComplete( AbstractGoTween tween )
	{
		Time.timeScale = 1;
		
		// Dying in tutorial steps 3 to 6 reloads gameplay to retry the step; any other step,
		// including 0, goes to the result scene.
		if( GameAI.currentTutorialStep == 3 || GameAI.currentTutorialStep == 4 || GameAI.currentTutorialStep == 5 || GameAI.currentTutorialStep == 6 ) Application.LoadLevel("gameplay");
		else Application.LoadLevel("result");
	}
	
	public void PauseGame()
	{
		// Prevents the pause screen from being shown twice; ResumeGame and inAnimation clear the
		// flag.
		if( didPaused ) return;
		
		didPaused = true;
		nguiPause.Show();		
	}
	
	public void ResumeGame()
	{
		didPaused = false;
	}
	
	public void ResetGame()
	{
		StartRestartAnimation();
	}
	
	public void EndGame()
	{
		StartEndgameAnimation();
	}
	
	private void OnApplicationPause( bool paused )
	{
		 // Unity calls this when the app is backgrounded; the game auto-pauses only while this
		 // component is enabled and the HUD is in.
		 if( paused == true && this.enabled == true && m_isUIInfoIn == true )
		 {
		 	PauseGame();
		 }
	}
	
	public void PauseFromChallengeResult( bool paused ) {		
		
		// Acts only on a change: it pauses if the game isn't paused yet, and continues through
		// NGUIPause only if it is paused, in both cases only while the HUD is in.
		if( paused == true && didPaused == false )
		{
			if( this.enabled == true && m_isUIInfoIn == true ) PauseGame();
		}else if( paused == false && didPaused == true  )
		{
		 	if( this.enabled == true && m_isUIInfoIn == true ) nguiPause.Continue();
		}
		
	}
	
}
