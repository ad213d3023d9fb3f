/*
 * Runs the Electric power-up: it marks the character invincible, shows a shield and raises its
 * speed. After preWarningDuration it blinks the shield and UI icon for warningDuration, then
 * restores speed and hides the icon. StartInvincible restarts the timer when the power-up is
 * picked up again.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class CharacterInvincible : MonoBehaviour {

	public GameObject r_shield;
	public float preWarningDuration;
	public float warningDuration;
	public float speedIncreaseAmount;
	
	bool m_isInvincible;
	float m_startSpeed;
	
	public bool isInvincible{ get{ return m_isInvincible; } }
	
	public void StartInvincible()
	{
		StopCoroutine("c_invincible");
		StartCoroutine("c_invincible");
	}
	
	/// <summary>
	/// The start speed is captured only when the character is not already invincible. A repeat
	/// pickup therefore restarts the timer without stacking the boost on top of the boosted speed.
	/// </summary>
	IEnumerator c_invincible()
	{
		if(!m_isInvincible)
			m_startSpeed = Character.shared.speed;
		
		m_isInvincible = true;
		r_shield.SetActive(true);
		
		Character.shared.isInvincible = true;
		Character.shared.speed = m_startSpeed + speedIncreaseAmount;
		
		yield return new WaitForSeconds( preWarningDuration );
		
		float pulseFreq = 0.1f;
		float i = pulseFreq;
		
		while(i < warningDuration)
		{
			r_shield.SetActive(!r_shield.activeSelf);
			NGUIPowerupController.instance.iconElectric.gameObject.SetActive( !NGUIPowerupController.instance.iconElectric.gameObject.activeSelf );
			yield return new WaitForSeconds( pulseFreq );
			i += pulseFreq;
		}
		
		r_shield.SetActive(false);
		NGUIPowerupController.instance.iconElectric.gameObject.SetActive(true);
		Character.shared.isInvincible = false;
		
		
		
		Character.shared.speed = m_startSpeed;
		m_isInvincible = false;
		NGUIPowerupController.instance.Hide( NGUIPowerupController.Type.Electric );
	}
}
