/*
 * Tints the attached UISprite grey while pressed and back to white on release, keeping its alpha,
 * and plays the button sound on release.
 */
using UnityEngine;

public class NGUIButton : MonoBehaviour
{		
	private GoTween m_tween;
	
	public virtual void OnPress( bool isPressed )
	{
		UISprite sprite = GetComponent<UISprite>();
		if( isPressed )
		{
			// Destroying the running tween stops a press tween and a release tween from fighting
			// over the colour.
			if( m_tween != null ) m_tween.destroy();
			m_tween = Go.to( sprite, 0.1f, new GoTweenConfig().colorProp("color", new Color(0.7f, 0.7f, 0.7f, sprite.alpha ) ).setEaseType( GoEaseType.ExpoOut ) );
		}else
		{
			if( m_tween != null ) m_tween.destroy();
			m_tween = Go.to( sprite, 0.1f, new GoTweenConfig().colorProp("color", new Color(1.0f, 1.0f, 1.0f, sprite.alpha ) ).setEaseType( GoEaseType.Linear ) );
			SoundController.playButton();
		}
	}	
}
