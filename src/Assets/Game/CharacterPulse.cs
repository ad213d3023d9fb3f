/*
 * Blinks the mesh and shadow with 14 toggles 0.05 s apart, about 0.7 s in all, then forces both
 * visible.
 */
using UnityEngine;
using System.Collections;
using Prime31;
public class CharacterPulse : MonoBehaviour {
	public GameObject r_mesh;
	public GameObject r_shadow;
	
	public void Pulse(){
		StartCoroutine("c_Pulse");
	}
	
	IEnumerator c_Pulse(){
		for(int i = 0; i < 14; i++){
			r_mesh.SetActive(!r_mesh.activeSelf);
			r_shadow.SetActive(!r_shadow.activeSelf);
			yield return new WaitForSeconds(0.05f);
		}
		r_mesh.SetActive(true);
		r_shadow.SetActive(true);
	}
}
