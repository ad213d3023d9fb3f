/*
 * Drives the character's visuals with two legacy Animation components, shadow and view tweens made
 * through Go.to, and a switch between a normal view and shield and a dodge view and shield.
 * Character calls the public methods when its state changes, and most of them first call
 * StopAllCoroutines so that only one sequence moves the shadow and the views at a time. Coroutines
 * are started by name, which is what lets endPregameAnimation stop the pregame loop with
 * StopCoroutine. Several sequences fade the shadow material's alpha, so Start and Idle make it
 * opaque again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class CharacterAnimationController : MonoBehaviour {
    public Animation characterAnimation;
	
	public GameObject characterRig;
	public GameObject shadow;
	public Material shadowMaterial;
	
	public GameObject viewNormal;
	public GameObject viewDodge;
	
	public GameObject shieldNormal;
	public GameObject shieldDodge;
	
	public Animation dodgeAnimation;
	
	public GameAI gameAI;
	
	/// <summary>
	/// Sets each clip's playback speed once. Every clip name used here must exist on its Animation
	/// component, because indexing a missing name yields no state and setting speed on it throws.
	/// </summary>
	void Start()
	{	
		characterAnimation["left_start"].speed = 4;
		characterAnimation["right_start"].speed = 4;
		
		characterAnimation["left_end"].speed = 1.2f;
		characterAnimation["right_end"].speed = 1.2f;
		
		characterAnimation["jump_up"].speed = 1.6f;
		characterAnimation["jump_down"].speed = 0.8f;
		characterAnimation["jump"].speed = 0.7f;
		
		dodgeAnimation["dodge"].speed = 1.8f;
		dodgeAnimation["recover"].speed = 2.1f;
		dodgeAnimation["diedodge"].speed = 1f;
		
		characterAnimation.Play("idle");
		
		Color color = shadowMaterial.color;
		color.a = 1;
		shadowMaterial.color = color;
	}
	
	/// <summary>
	/// Overwrites a speed set in Start. boxChangeCoroutine uses it to change jump_up for a while
	/// and then put the saved value back.
	/// </summary>
	public void animationSpeed(string name, float value)
	{
		characterAnimation[name].speed = value;
	}
	
	public void animationPlay(string name)
	{
		characterAnimation.Play(name);
	}
	
	public void animationStop()
	{
		characterAnimation.Stop();
	}
	
	/// <summary>
	/// Restores the resting pose before a respawn: the normal view, the shadow's rest scale,
	/// position and opaque colour, and the character view's position and scale, which the fall
	/// tween moves 8 units down and stretches 4 times on y.
	/// </summary>
	public void Idle() {
		ShowViewNormal();
		
		animationPlay("idle");
		
		shadow.transform.localScale = new Vector3(0.4688922f, 0.4688922f, 0.4688922f);
		shadow.transform.localPosition = new Vector3(0, 0.01636839f, 0);
		shadowMaterial.color = Color.white;
		
		Character.shared.characterView.transform.localPosition = Vector3.zero;
		Character.shared.characterView.transform.localScale = Vector3.one;
	}
	
	/// <summary>
	/// Plays left_start, then left_end once leftCoroutine finishes. moveSpeed is added once per
	/// frame, not per second, so with the 0.1 that Character passes, the wait lasts about 10 frames
	/// at any frame rate.
	/// </summary>
	public void leftStart(float moveSpeed)
	{
		StopAllCoroutines();
		animationPlay("left_start");
		StartCoroutine("leftCoroutine", moveSpeed);
	}
	
	IEnumerator leftCoroutine(float moveSpeed)
	{
		float cur = 0;
		while (cur < 1)
		{
			cur += moveSpeed;
			yield return null;
		}
		animationPlay("left_end");
	}
	
	
	
	/// <summary>
	/// Mirrors leftStart with the right-hand clips.
	/// </summary>
	public void rightStart(float moveSpeed)
	{
		StopAllCoroutines();
		animationPlay("right_start");
		StartCoroutine("rightCoroutine", moveSpeed);
	}
	
	IEnumerator rightCoroutine(float moveSpeed)
	{
		float cur = 0;
		while (cur < 1)
		{
			cur += moveSpeed;
			yield return null;
		}
		animationPlay("right_end");
	}
	
	
	/// <summary>
	/// Stops any running sequence and forces the normal view, so a jump cuts off a dodge or a
	/// lane-change clip. The shadow tween runs in jumpSequence.
	/// </summary>
	public void jump(float duration)
	{
		StopAllCoroutines();
		
		ShowViewNormal();
		
		animationStop();
		animationPlay("jump");
		
		StartCoroutine("jumpSequence");
	}
	
	/// <summary>
	/// Shrinks the shadow to 0.55 and fades it to alpha 0.3 over 0.42 s while the character is in
	/// the air. It then returns the shadow to its rest scale and alpha 1 over 0.3 s. newColor is a
	/// struct copy, so its alpha only reaches the material through the tween.
	/// </summary>
	IEnumerator jumpSequence()
	{
		Color newColor = shadowMaterial.color;
		newColor.a = 0.3f;
		Go.to(shadow.transform, 0.42f, new GoTweenConfig().scale(0.55f, false).setEaseType(GoEaseType.SineInOut));
		Go.to(shadowMaterial, 0.42f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
		
		yield return new WaitForSeconds(0.42f);
		
		
		Go.to(shadow.transform, 0.3f, new GoTweenConfig().scale(0.4688922f, false).setEaseType(GoEaseType.SineInOut));
		
		newColor.a = 1.0f;
		Go.to(shadowMaterial, 0.3f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
	}
	
	
	// Dodge
	public void Dodge()
	{
		StopAllCoroutines();
		ShowViewDodge();
		
		dodgeAnimation.Play("dodge");
		
		// ShowViewDodge has just reset the scale to one, so every dodge squashes from full height
		// to half height.
		Go.to(viewDodge.transform, 0.3f, new GoTweenConfig().scale(new Vector3(1f, 0.5f, 1f), false).setEaseType(GoEaseType.SineInOut));
	}
	
	public void StandUpFromDodge()
	{
		StartCoroutine("c_StandUpFromDodge");
	}
	
	/// <summary>
	/// Plays recover and unsquashes the dodge view over 0.25 s before switching back to the normal
	/// view and idle.
	/// </summary>
	IEnumerator c_StandUpFromDodge()
	{
		dodgeAnimation.Play("recover");
		Go.to(viewDodge.transform, 0.25f, new GoTweenConfig().scale(new Vector3(1f, 1f, 1f), false).setEaseType(GoEaseType.SineInOut));
		yield return new WaitForSeconds(0.25f);
		
		ShowViewNormal();
		animationPlay("idle");
	}
	
	// Dodge but actually dying
	public void dieDodge()
	{
		StopAllCoroutines();
		StartCoroutine("c_DieDodge");
	}
	
	/// <summary>
	/// Slides the shadow back along z while diedodge plays. After a fixed 2 s it calls
	/// Character.DieEnd, which either ends the game or respawns the character.
	/// </summary>
	IEnumerator c_DieDodge()
	{
		ShowViewDodge();
		dodgeAnimation.Play("diedodge");
		Go.to(shadow.transform, 0.3f, new GoTweenConfig().localPosition(new Vector3(0f, 0.001f, -0.645f), false).setEaseType(GoEaseType.SineOut));
		
		yield return new WaitForSeconds(2f);
		
		Character.shared.DieEnd();
	}
	
	// Other animations
	public void die(GameObject characterView)
	{
		StartCoroutine("dieAnimationCoroutine", characterView);
	}
	
    IEnumerator dieAnimationCoroutine(GameObject characterView)
    {
		Character character = GetComponent<Character>();
		// Polls every frame while the Character on this GameObject is Jumping or Dodging. The fall
		// starts only once the state is Running or Dead.
		while (character.currentState != Character.State.Running && character.currentState != Character.State.Dead)
		{
			yield return null;
		}
		
		// The shadow fades to alpha 0, then the view hops 0.1 up while squashing to 0.95. After
		// that it drops 8 units with QuintIn while stretching to 4 on y. conf is cleared before
		// each reuse so that each tween carries only its own properties.
		GoTweenConfig conf = new GoTweenConfig();
		
		Color newColor = shadowMaterial.color;
		newColor.a = 0.0f;
		Go.to(shadowMaterial, 0.42f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
		
		yield return new WaitForSeconds(0.4f);
		
		conf.clearProperties();
		Go.to(characterView.transform, 0.2f, conf.localPosition(characterView.transform.localPosition + Vector3.up * 0.1f, false).scale(new Vector3(1, 0.95f, 1), false).setEaseType(GoEaseType.SineInOut));
		
		yield return new WaitForSeconds(0.2f);
		
		conf.clearProperties();
		Go.to(characterView.transform, 0.6f, conf.localPosition(characterView.transform.localPosition - Vector3.up * 8f, false).scale(new Vector3(1, 4f, 1), false).setEaseType(GoEaseType.QuintIn));
		
		yield return new WaitForSeconds(2);
		
		Character.shared.DieEnd();
    }
	
	public void boxChangeAnimation()
    {
		StopAllCoroutines();
		
		ShowViewNormal();
		
        StartCoroutine("boxChangeCoroutine");
    }
	
	/// <summary>
	/// Saves the jump_up speed, plays the clip at speed 2 and eases the speed to 0 over 0.5 s,
	/// which holds the pose near the top. It then eases the speed to the negative of the saved
	/// value, so the clip plays backwards. Example: with Start's 1.6 the speed goes 2 → 0, then 0 →
	/// -1.6, and is finally reset to 1.6. A short squash of the rig to 0.9 on y follows. The
	/// restore near the end is the only place jump_up's speed returns to normal.
	/// </summary>
	IEnumerator boxChangeCoroutine()
	{
		GoTweenConfig conf = new GoTweenConfig();
		
		float oldJumpUpSpeed = characterAnimation["jump_up"].speed;
		animationSpeed("jump_up", 2f);
		
		Color newColor = shadowMaterial.color;
		newColor.a = 0.3f;
		Go.to(shadow.transform, 0.42f, new GoTweenConfig().scale(0.55f, false).setEaseType(GoEaseType.SineInOut));
		Go.to(shadowMaterial, 0.42f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
	
		animationPlay("jump_up");
		
		conf.clearProperties();
		Go.to(characterAnimation["jump_up"], 0.5f, conf.floatProp("speed", 0f, false).setEaseType(GoEaseType.QuintOut));
		
		yield return new WaitForSeconds(0.6f);
		
		Go.to(shadow.transform, 0.3f, new GoTweenConfig().scale(0.4688922f, false).setEaseType(GoEaseType.SineInOut));
		
		newColor.a = 1.0f;
		Go.to(shadowMaterial, 0.3f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
		
		conf.clearProperties();
		Go.to(characterAnimation["jump_up"], 0.4f, conf.floatProp("speed", -oldJumpUpSpeed, false).setEaseType(GoEaseType.SineIn));
		
		yield return new WaitForSeconds(0.4f);
		
		conf.clearProperties();
		Vector3 scale = characterRig.transform.localScale;
		scale.y = 0.9f;
		Go.to(characterRig.transform, 0.3f, conf.scale(scale, false).setEaseType(GoEaseType.QuintOut));
		
		yield return new WaitForSeconds(0.3f);
		
		conf.clearProperties();
		scale.y = 1f;
		Go.to(characterRig.transform, 0.3f, conf.scale(scale, false).setEaseType(GoEaseType.QuintInOut));
		
		yield return new WaitForSeconds(0.3f);
		
		animationSpeed("jump_up", oldJumpUpSpeed);
		animationPlay("idle");
		
		yield return null;
	}
	
	public void pregameAnimation()
	{
		StartCoroutine("pregameAnimationCoroutine");
	}
	
	/// <summary>
	/// Plays idle, waits a random 2–7 s, then loops until stopped. A dice roll below 0.33 (about
	/// 33%) does a jump with the shadow tween. A roll up to 0.65 (about 32%) plays left then right.
	/// Anything higher (about 35%) plays right then left. Each loop pass ends with another random
	/// 2–7 s wait.
	/// </summary>
	IEnumerator pregameAnimationCoroutine()
	{
		animationPlay("idle");
		
		yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 7f));
		
		while (true)
		{
			float dice = UnityEngine.Random.Range(0f, 1f);
			
			if (dice < 0.33f)
			{
				// jump
				Color newColor = shadowMaterial.color;
				newColor.a = 0.3f;
				
				animationPlay("jump");
				
				Go.to(shadow.transform, 0.42f, new GoTweenConfig().scale(0.55f, false).setEaseType(GoEaseType.SineInOut));
				Go.to(shadowMaterial, 0.42f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
				
				yield return new WaitForSeconds(0.42f);
				
				Go.to(shadow.transform, 0.3f, new GoTweenConfig().scale(0.4688922f, false).setEaseType(GoEaseType.SineInOut));
				
				newColor.a = 1.0f;
				Go.to(shadowMaterial, 0.3f, new GoTweenConfig().materialColor(newColor, "_Color", false).setEaseType(GoEaseType.SineInOut));
			}
			else if (dice < 0.65f)
			{
				animationPlay("left");
				
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.7f));
				animationPlay("right");
			}
			else
			{
				animationPlay("right");
				
				yield return new WaitForSeconds(UnityEngine.Random.Range(0.4f, 0.7f));
				animationPlay("left");
			}
			
			yield return new WaitForSeconds(UnityEngine.Random.Range(2f, 7f));
		}
	}
	
	public void endPregameAnimation()
	{
		StopCoroutine("pregameAnimationCoroutine");
	}
	
	/// <summary>
	/// Stops both Animation components before toggling, so no clip keeps running on the hidden
	/// view. The normal and dodge objects are always switched as opposites.
	/// </summary>
	void ShowViewNormal()
	{
		animationStop();
		dodgeAnimation.Stop();
		
		viewDodge.SetActive(false);
		viewNormal.SetActive(true);
		
		shieldDodge.SetActive(false);
		shieldNormal.SetActive(true);
	}
	
	void ShowViewDodge()
	{
		animationStop();
		dodgeAnimation.Stop();
		
		viewDodge.SetActive(true);
		viewNormal.SetActive(false);
		
		shieldDodge.SetActive(true);
		shieldNormal.SetActive(false);
		
		viewDodge.transform.localScale = Vector3.one;
	}
}
