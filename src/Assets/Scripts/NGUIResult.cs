/*
 * Runs the end-of-round results screen. Start sizes the backdrop and launches one intro coroutine.
 * The coroutine swings the main camera back to where it was, fades the labels in, counts the box
 * total up and slides the buttons into place. Scores are read from static CharacterBox and
 * TimeElapsed values. Restart, Menu and outAnimation switch the buttons off; the intro and
 * MenuClosed switch them back on.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUIResult : NGUIScreen
{
    public UISprite background;
    public UISprite balloons1;
    public UISprite balloons2;

    public Camera cam;

    public UILabel text1;
    public UILabel text2;
    public UILabel text3;
    public UILabel text4;
    public UISprite restart;
	public UISprite challenge;
    public UISprite menu;

	public ParticleSystem particleStar;
	public ParticleSystem particleGlow;

	private void Start ()
	{
		// Width in NGUI virtual units is screen pixels times the root's pixel-size adjustment, so
		// the backdrop spans the full width at any resolution; the height stays fixed at 1136.
		background.transform.localScale = new Vector3(Screen.width * UIRoot.GetPixelSizeAdjustment(gameObject), 1136, 1);
		
		StartCoroutine("inAnimationCoroutine");
	}
	
	private IEnumerator inAnimationCoroutine ()
	{
		Camera cam = Camera.main;
		// The camera's current position is saved first so the later tween can return to it from
		// the fixed start point set next.
		Vector3 tmpCamPos = Camera.main.transform.position;
		cam.transform.position = new Vector3(-0.006337669f, 4.409717f, -2.503255f);

		text1.text = TimeElapsed.timeElapsedMinuteText + " dk " + TimeElapsed.timeElapsedSecondText + " sn oynadın";
		// Picks one of four ratings from the box total: below 2, 2 to 9, 10 to 39, and 40 or more;
		// for example 12 boxes gets the third.
		if(CharacterBox.totalBoxAmount < 2){
			text4.text = "DAHA İYİSİNİ YAPABİLİRSİN!";
		}else if(CharacterBox.totalBoxAmount < 10){
			text4.text = "HİÇ FENA DEĞİL!";
		}else if(CharacterBox.totalBoxAmount < 40){
			text4.text = "ÇOK İYİ!";
		}else{
			text4.text = "HARİKA!";
		}

		// Every element starts fully transparent so the tweens below can fade it to opaque white;
		// the balloons are optional and skipped when not assigned.
		Color clear = new Color(1, 1, 1, 0);
		background.color = clear;
		text1.color=clear;
		text2.color=clear;
		text3.color=clear;
		text4.color=clear;
		restart.color=clear;
		challenge.color = clear;

		if(balloons1)
			balloons1.color = clear;
		if(balloons2)
		    balloons2.color = clear;

		// Buttons start below their final spots and rise during the reveal: restart from -308 to
		// -205, challenge from -423 to -339, menu from -126 to 0.
		menu.transform.localPosition = new Vector3(0, -126, 0);
		restart.transform.localPosition = new Vector3(0, -308, 0);
		challenge.transform.localPosition = new Vector3(0, -423, 0);
		
		yield return new WaitForSeconds(0.3f);

		NGUIFader.instance.Hide();

		Go.to(cam.transform, 2.5f, new GoTweenConfig().position(tmpCamPos, false).setEaseType(GoEaseType.QuintInOut)); // swing cam effect

		yield return new WaitForSeconds(2f);

			Go.to(background, 0.8f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0f));
			if(balloons1)
				Go.to(balloons1, 0.8f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0f));
			if(balloons2)
				Go.to(balloons2, 0.8f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0f));
		
		    Go.to(text1, 1f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.1f));
		    Go.to(text2, 1f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.3f));
		    Go.to(text3, 1f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.5f));
 
		yield return new WaitForSeconds(0.5f);

		boxCountAnimation();

		yield return new WaitForSeconds(0.1f);

		// Buttons become clickable here, before their fade-ins (delays 0.3 to 1.2 s) have
		// finished.
		EnableButtons();
	
		    Go.to(text4, 0.7f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.3f));
		
		    Go.to(restart, 0.7f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.4f));
			Go.to(challenge, 0.7f, new GoTweenConfig().colorProp("color", Color.white, false).setEaseType(GoEaseType.QuintOut).setDelay(0.8f));
			
			Go.to(menu.transform, 0.7f, new GoTweenConfig().localPosition(new Vector3(0, 0, 0), false).setEaseType(GoEaseType.QuintOut).setDelay(1.2f));
			Go.to(restart.transform, 0.7f, new GoTweenConfig().localPosition(new Vector3(0, -205, 0), false).setEaseType(GoEaseType.QuintOut).setDelay(0.4f));
			 Go.to(challenge.transform, 0.7f, new GoTweenConfig().localPosition(new Vector3(0, -339, 0), false).setEaseType(GoEaseType.QuintOut).setDelay(0.8f));

		yield return null;
	}

	private void boxCountAnimation(){
		StartCoroutine("boxCountAnimationCoroutine", CharacterBox.totalBoxAmount);
	}

	private IEnumerator boxCountAnimationCoroutine (int targetVal)
	{
		int val = 0;
		float valFloat = 0;
		float increment = 1;
		// The counter takes at most about 30 steps: a target of 90 gives an increment of 3 (3, 6,
		// ... 90), while 30 or fewer counts up by 1; a target of 0 skips the loop and the
		// completion effects.
		if(targetVal/30.0f > 1)
			increment = (targetVal/30.0f); 
		float i = 0;
		while(val < targetVal){
			valFloat += increment;
			val = (int)Mathf.Round(valFloat);
			text2.text = val + "";
			SoundController.playGetRightCollectible(i/30.0f);
			particleStar.Emit(1);
			i++;
			yield return new WaitForSeconds(0.08f);
		}
		if(targetVal != 0){
			SoundController.playBoxComplete();
			particleStar.Emit(30);
			particleGlow.Emit(1);
		}
	}

	public void outAnimation ()
	{

		DisableButtons();
		StartCoroutine("outAnimationCoroutine");
	}

	private IEnumerator outAnimationCoroutine ()
	{
		SoundController.jingleMusicOut();
		NGUIFader.instance.Show(OutAnimationComplete);
		
		yield return null;
	}

	public void OutAnimationComplete(AbstractGoTween tween)
	{
		Application.LoadLevel("gameplay");
	}

	public void Restart ()
	{
		DisableButtons();
		NGUIFader.instance.ResetGame();
	}
    
	public void Challenge ()
	{
        PlatformServiceHelper.Challenge(CharacterBox.totalBoxAmount);
	}

	public void Menu()
	{
		DisableButtons();
		NGUIMenu.instance.Show(MenuClosed);
	}

	public void MenuClosed()
	{
		EnableButtons();
	}
}
