/*
 * Shows a challenge summary panel that slides up from anchorY -1 to 0, fills it from a
 * ChallengeObject according to its state, and slides it back out on Hide. Show stores the callback
 * that Hide's finishing tween runs before the panel is deactivated. While the panel is up, it asks
 * NGUIInfo, when one is linked, to pause gameplay. Start must run first: it registers the
 * instance, parks the panel at -1 and hides it.
 */
using UnityEngine;

public class NGUIChallengeResult : NGUIScreen {

	public static NGUIChallengeResult instance;
		
	// Content	
	public UISprite background;
	public UILabel text;
	public UILabel name1;
	public UITexture image1;
	public UILabel score1;
	public UILabel name2;
	public UITexture image2;
	public UILabel score2;
	public NGUIInfo nguiInfo;
		
	// Positions
	public UIAnchor anchor;
	public UILabel title;
	public Transform centerContainer;
	public Texture2D textureMask;
		
	private System.Action m_callback;
		
	/// <summary>
	/// Exposed as a float so a GoKit floatProp tween can drive it; the setter always forces the x
	/// offset to 0.
	/// </summary>
	public float anchorY
	{
		get
		{
			return anchor.relativeOffset.y;
		}
		set
		{
			anchor.relativeOffset = new Vector2( 0, value );
		}
	}
	
	void Start() {
		gameObject.SetActive( false );
		instance = this;
		anchor.relativeOffset = new Vector2(0, -1);
		// Both portraits use textureMask as their alpha texture, which masks the player pictures.
		image1.material.SetTexture("_AlphaTex", textureMask);
		image2.material.SetTexture("_AlphaTex", textureMask);
	}
	
	public void Show( ChallengeObject challengeObject, System.Action callback = null) {
		
		// Centres the title and the container at half the screen width in NGUI virtual pixels, so
		// a 640-pixel screen with adjustment 1 gives x 320. The background is stretched to the
		// full width and to 1136 high.
		title.transform.localPosition = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject) / 2, title.transform.localPosition.y, title.transform.localPosition.z );
		centerContainer.localPosition = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(centerContainer.gameObject) / 2, centerContainer.localPosition.y, centerContainer.localPosition.z );
		background.transform.localScale = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1 );
		
		m_callback = callback;
		// Stops a Hide that is still running, because its completion would otherwise run the new
		// callback and deactivate the panel that was just reopened.
		Go.killAllTweensWithTarget( this );
		EnableButtons();
		
		
		gameObject.SetActive( true );
		if( nguiInfo != null ) nguiInfo.PauseFromChallengeResult( true );
		
		if( challengeObject != null )
		{
			Texture2D challenger;
			Texture2D opponent;
			
			// When the opponent has already played, the opponent takes the first slot and both
			// scores are shown; otherwise the local player is first.
			if( challengeObject.state == ChallengeObject.State.OtherPlayedAndIShouldPlay )
			{
				name1.text = challengeObject.opponentName;
				name2.text = challengeObject.clientName;
				challenger = challengeObject.opponentImage;
				opponent = challengeObject.clientImage;
				
				score1.text = challengeObject.opponentScore + " kutu süt";
				score2.text = challengeObject.clientScore + " kutu süt";
			}	
			else
			{
				name1.text = challengeObject.clientName;
				name2.text = challengeObject.opponentName;
				challenger = challengeObject.clientImage;
				opponent = challengeObject.opponentImage;
				
				// Canceled and newly started challenges have no scores. A challenge the opponent
				// hasn't finished shows placeholder text in the second slot instead of a score.
				if( challengeObject.state == ChallengeObject.State.Canceled || challengeObject.state == ChallengeObject.State.Initted )
				{
					score1.text = "";
					score2.text = "";
				}else
				{
					score1.text = challengeObject.clientScore + " kutu süt";
					if( challengeObject.state == ChallengeObject.State.BothPlayed )
					{
						score2.text = challengeObject.opponentScore + " kutu süt";
					}else
					{
						score2.text = "Henüz oynamadı";
					}
				}
				
			}
			
			// A missing picture hides the portrait rather than leaving the previous challenge's
			// texture on screen.
			if( challenger == null )
			{
				image1.gameObject.SetActive(false);
			}else
			{
				image1.gameObject.SetActive(true);
				image1.mainTexture = challenger;
			}
			if( opponent == null )
			{
				image2.gameObject.SetActive(false);
			}else
			{
				image2.gameObject.SetActive(true);
				image2.mainTexture = opponent;
			}
			
			// States not listed here leave the heading text as it was.
			switch( challengeObject.state )
			{
				case ChallengeObject.State.Canceled:
					text.text = "Oyun İptal Edildi";
					break;
				case ChallengeObject.State.Initted:
				case ChallengeObject.State.OtherPlayedAndIShouldPlay:
					text.text = "Sıra Sende!";
					break;
				case ChallengeObject.State.InittedAndPlayed:
				case ChallengeObject.State.IPlayedAndWaitingOther:
					text.text = "Sıra Rakipte!";
					break;
				case ChallengeObject.State.BothPlayed:
					// Equal scores go to the third branch, so 12 against 12 is a tie and 12
					// against 9 is a win.
					if( challengeObject.clientScore > challengeObject.opponentScore )
					{
						text.text = "Kazandın!";
					}else if( challengeObject.clientScore < challengeObject.opponentScore )
					{
						text.text = "Kaybettin!";
					}else
					{
						text.text = "Berabere!";
					}
					break;
			}
		}
	
		// The slide starts from wherever anchorY is now, so a reopened panel continues from its
		// current offset.
		Go.to( this, 0.6f, new GoTweenConfig().floatProp("anchorY", 0, false).setEaseType( GoEaseType.ExpoOut ) );
		
	}
	
	public void Hide()
	{
		// Kills the slide-in and blocks further taps so the closing tween runs alone; gameplay is
		// unpaused before the panel starts to leave.
		Go.killAllTweensWithTarget(this);		
		DisableButtons();
		if( nguiInfo != null ) nguiInfo.PauseFromChallengeResult( false );
		
		// The callback fires before the panel is deactivated, once the 0.4-second slide back to -1
		// ends.
		Go.to( this, 0.4f, new GoTweenConfig().floatProp("anchorY", -1, false).setEaseType( GoEaseType.Linear ).onComplete( (AbstractGoTween tween) => {
			if( m_callback != null ) m_callback();
			gameObject.SetActive( false );		
		}));
	}
	
	public void HideComplete( AbstractGoTween tween )
	{
		gameObject.SetActive( false );
	}
}
