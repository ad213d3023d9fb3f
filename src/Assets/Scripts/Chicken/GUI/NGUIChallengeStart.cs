/*
 * Plays an intro overlay that names the challenge opponent. Show fills it from
 * PlatformServiceHelper.challengeObject and raises each element 800 units into place on staggered
 * delays. Three seconds later, Hide drops both anchors to -1.5. When that tween ends, the overlay
 * is deactivated and runs the callback given to Show, which must not be null.
 */
using UnityEngine;

public class NGUIChallengeStart : MonoBehaviour {

	public static NGUIChallengeStart instance;
		
	// Content
	public UISprite background;
	public UISprite fader;
	public UILabel titleLabel;
	public UILabel nameLabel;
	public UILabel scoreLabel;
	public UITexture image;
	public UISprite imageBack;
	public UIAnchor anchorTopLeft;
	public UIAnchor anchorCenter;
	public Texture2D textureMask;
	
	/// <summary>
	/// Holds the last y given to both anchors; the getter returns this value rather than reading
	/// either anchor.
	/// </summary>
	private float m_anchorY;
	
	private System.Action callback;
	
	public float anchorY
	{
		get
		{
			return m_anchorY;
		}
		set
		{
			m_anchorY = value;
			// Only y changes here; each anchor keeps its own x offset.
			anchorTopLeft.relativeOffset = new Vector2( anchorTopLeft.relativeOffset.x, m_anchorY );
			anchorCenter.relativeOffset = new Vector2( anchorCenter.relativeOffset.x, m_anchorY );
		}
	}
	
	private void Awake()
	{
		instance = this;		
		background.transform.localScale = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1 );
		fader.transform.localScale = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), fader.transform.localScale.y, 1 );
		// Deactivated after layout, so the overlay stays hidden until Show.
		gameObject.SetActive(false);
		
		image.material.SetTexture("_AlphaTex", textureMask);
	}
	
	public void Show( System.Action completeCallback )
	{
		callback = completeCallback;
		
		gameObject.SetActive(true);
		
		// Resets the -1.5 offset left behind by an earlier Hide.
		anchorY = 0;
		
		
		ChallengeObject challengeObject = PlatformServiceHelper.challengeObject;
		
		nameLabel.text = challengeObject.opponentName;
		
		// The opponent's score is shown only in this state, where the opponent has already played.
		if( challengeObject.state == ChallengeObject.State.OtherPlayedAndIShouldPlay )
		{
			scoreLabel.gameObject.SetActive(true);
			scoreLabel.text = challengeObject.opponentScore + " kutu süt";
		}else
		{
			scoreLabel.gameObject.SetActive(false);
		}
		
		
		Texture2D texture2d = challengeObject.opponentImage;
		if( texture2d != null )
		{
			image.gameObject.SetActive( true );
			image.mainTexture = texture2d;
		}else
		{
			image.gameObject.SetActive( false );
		}
		
		
		// Each element starts exactly 800 units below its target: the title moves from -1011 to
		// -211 and the image from -714 to 86.
		titleLabel.transform.localPosition = new Vector3( 0, -1011, 0 );
		nameLabel.transform.localPosition = new Vector3( 0, -849.4f, 0 );
		scoreLabel.transform.localPosition = new Vector3( 0, -897.4f, 0 );
		image.transform.localPosition = new Vector3( 0, -714, 0 );
		imageBack.transform.localPosition = new Vector3( 0, -716.2f, 0 );
		
		// Delays climb from 1.5 s for the picture to 1.8 s for the title, so the last tween ends
		// at 2.6 s, before Hide runs at 3 s.
		Go.to( titleLabel.transform, 0.8f, new GoTweenConfig().localPosition( new Vector3( 0, -211, 0) ).setEaseType( GoEaseType.ExpoOut ).setDelay(1.8f) );
		Go.to( scoreLabel.transform, 0.8f, new GoTweenConfig().localPosition( new Vector3( 0, -97.4f, 0) ).setEaseType( GoEaseType.ExpoOut ).setDelay(1.7f) );
		
		Go.to( nameLabel.transform, 0.8f, new GoTweenConfig().localPosition( new Vector3( 0, -49.4f, 0) ).setEaseType( GoEaseType.ExpoOut ).setDelay(1.6f) );
		
		Go.to( image.transform, 0.8f, new GoTweenConfig().localPosition( new Vector3( 0, 86, 0) ).setEaseType( GoEaseType.ExpoOut ).setDelay(1.5f) );
		Go.to( imageBack.transform, 0.8f, new GoTweenConfig().localPosition( new Vector3( 0, 83.8f, 0) ).setEaseType( GoEaseType.ExpoOut ).setDelay(1.5f) );
		
		Invoke("Hide", 3);
	}
	
	public void Hide()
	{
		Go.to( this, 1, new GoTweenConfig().floatProp("anchorY", -1.5f, false).setEaseType( GoEaseType.BackIn ).onComplete(CompleteHandler) );
	}
	
	public void CompleteHandler( AbstractGoTween tween )
	{
		gameObject.SetActive(false);
		callback();
	}

}
