/*
 * Runs the Turtle power-up: it adds speedDifference to the character's speed, then blinks the UI
 * icon for warningDuration after preWarningDuration and restores the captured speed. Restarting
 * through StartTurtle keeps the speed captured before the first pickup, so repeated pickups do not
 * compound.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class CharacterTurtle : MonoBehaviour {

	public float preWarningDuration;
	public float warningDuration;
	public float speedDifference;
	
	bool m_isSlowed;
	float m_startSpeed;
	
	public bool isSlowed { get{ return m_isSlowed; } }
	
	public void StartTurtle()
	{
		StopCoroutine("c_turtle");
		StartCoroutine("c_turtle");
	}
	
	IEnumerator c_turtle()
	{
		if(!m_isSlowed)
			m_startSpeed = Character.shared.speed;
		
		m_isSlowed = true;
		Character.shared.speed = m_startSpeed + speedDifference;
		
		yield return new WaitForSeconds( preWarningDuration );
		
		float pulseFreq = 0.1f;
		float i = pulseFreq;
		
		while(i < warningDuration)
		{
			NGUIPowerupController.instance.iconTurtle.gameObject.SetActive( !NGUIPowerupController.instance.iconTurtle.gameObject.activeSelf );
			yield return new WaitForSeconds( pulseFreq );
			i += pulseFreq;
		}
		
		NGUIPowerupController.instance.iconTurtle.gameObject.SetActive(true);
		
		m_isSlowed = false;
		Character.shared.speed = m_startSpeed;
		
		NGUIPowerupController.instance.Hide( NGUIPowerupController.Type.Turtle );
	}
}
