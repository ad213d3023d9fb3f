/*
 * Drives a full-screen white sprite. It starts opaque; Hide fades it clear after a one-second
 * delay, and Show fades it back to opaque. Each can run a GoKit completion callback.
 */
using UnityEngine;

public class NGUIFader : MonoBehaviour
{
	public static NGUIFader instance;
	
	// Content
	public UISprite spriteFader;
	
	private void Awake()
	{
		instance = this;
	}
	void Start () 
	{
		// Opaque from the first frame, so the scene starts covered until Hide is called.
		spriteFader.color = new Color( 1, 1, 1, 1 );
		spriteFader.transform.localScale = new Vector3( Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1 );
	}
	
	public void Show( System.Action<AbstractGoTween> callback = null)
	{		
		if( callback == null )
		{
			Go.to( spriteFader, 0.5f, new GoTweenConfig().colorProp("color", new Color( 1, 1, 1, 1 )).setEaseType( GoEaseType.Linear ) );
		}else
		{
			Go.to( spriteFader, 0.5f, new GoTweenConfig().colorProp("color", new Color( 1, 1, 1, 1 )).setEaseType( GoEaseType.Linear ).onComplete( callback ) );
			
		}
	}
	
	public void Hide( System.Action<AbstractGoTween> callback = null)
	{
		if( callback == null )
		{		
			Go.to( spriteFader, 0.8f, new GoTweenConfig().colorProp("color", new Color( 1, 1, 1, 0 )).setDelay(1).setEaseType( GoEaseType.ExpoIn ) );
		}else
		{
			Go.to( spriteFader, 0.8f, new GoTweenConfig().colorProp("color", new Color( 1, 1, 1, 0 )).setDelay(1).setEaseType( GoEaseType.ExpoIn ).onComplete( callback ) );	
		}
	}
	
	/// <summary>
	/// Despite its name, this runs after Show's fade-in and reloads scene index 0.
	/// </summary>
	public void HideComplete( AbstractGoTween tween )
	{
		Application.LoadLevel(0);
	}	
	
	public void ResetGame() 
	{
		Show( HideComplete );
	}
	
	/// <summary>
	/// Covers the screen, then hands control to the caller's callback.
	/// </summary>
	public void EndGame( System.Action<AbstractGoTween> callback ) 
	{
		Show(callback);
	}
}
