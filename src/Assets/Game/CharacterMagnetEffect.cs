/*
 * Runs the magnet power-up: while it is active, CharacterBox passes collectible lists to
 * UpdateWithInfo, which starts a pull on each one near the character. c_Effect plays the
 * particles, waits preWarningDuration, blinks the UI icon for warningDuration, then clears the
 * active flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class CharacterMagnetEffect : MonoBehaviour {
	
	public ParticleSystem r_effectParticleSystem;
	public float preWarningDuration;
	public float warningDuration;
	public float magnetDistance;
	
	bool m_isActive;
	
	public bool isActive{ get{ return m_isActive; } }
	
	public void StartEffect()
	{
		StopCoroutine("c_Effect");
		StartCoroutine("c_Effect");
	}
	
	IEnumerator c_Effect()
	{
		m_isActive = true;
		r_effectParticleSystem.Play();
		
		yield return new WaitForSeconds( preWarningDuration );
		
		float pulseFreq = 0.1f;
		float i = pulseFreq;
		
		// Toggles every 0.1 s starting from 0.1, so a warningDuration of 1 gives about nine
		// toggles; the icon is forced back on afterwards.
		while(i < warningDuration)
		{
			NGUIPowerupController.instance.iconMagnet.gameObject.SetActive( !NGUIPowerupController.instance.iconMagnet.gameObject.activeSelf );
			yield return new WaitForSeconds( pulseFreq );
			i += pulseFreq;
		}
		
		NGUIPowerupController.instance.iconMagnet.gameObject.SetActive(true);
		r_effectParticleSystem.Stop();
		
		m_isActive = false;
		NGUIPowerupController.instance.Hide( NGUIPowerupController.Type.Magnet );
	}
	
	public void UpdateWithInfo(List<GameObject> collectibles)
	{
		Transform characterTransform = CharacterBox.shared.character.characterView.transform;
		
		for(int i = 0; i < collectibles.Count; i++)
		{
			GameObject g = collectibles[i];
			Collectible c = g.GetComponent<Collectible>();
			// isPulled keeps a collectible from starting a second pull, and the distance is
			// measured to the character's view, not to this object.
			if(!c.isPulled && Vector3.Distance(g.transform.position, characterTransform.position) < magnetDistance)
			{
				c.GetPulledTowardsCharacterBox();
			}
		}
	}
}
