/*
 * Represents a pickup on the rail: it animates its view, can be pulled toward the character by the
 * magnet and hands itself to CharacterBox.collect when the pull ends. clear detaches it from its
 * rail piece and returns it to RailModel for reuse.
 */
using UnityEngine;
using System.Collections;
using Prime31;

public class Collectible : MonoBehaviour
{
	public GameObject view;

	public RailPiece parentRailPiece;
	
	public GameObject arrow;
	public float hitRadius;
	
	public bool isBonus;
	public bool isPulled;
	
	public Type type;
	
	Vector3 Vector3UpCached = Vector3.up;
	
	public enum Type
	{
		Strawberry = 1,
		Banana = 2,
		Chocolate = 3,
		StrawberryBonus = 4,
		BananaBonus = 5,
		ChocolateBonus = 6,
		Clock = 7,
		None = 8,
		
		Electric = 9,
		Heart = 10,
		Magnet = 11,
		Turtle = 12
	}
	
	public void reset()
	{ }

	void Update()
	{
		// Power-up types spin one degree per frame around the view's forward axis. Every type bobs
		// its view between heights 0.7 and 1 on a smoothed PingPong cycle of about 1.7 s.
		if(type == Type.Electric || type == Type.Heart || type == Type.Magnet || type == Type.Turtle )
		{
			view.transform.RotateAround( view.transform.position, view.transform.forward, 1f );
		}
		Vector3 v = view.transform.localPosition;
		v.y = Mathf.SmoothStep(0.7f,1f,Mathf.PingPong(Time.time * 1.2f,1f));
		view.transform.localPosition = v;
		 
	}
	
	public void clear()
	{
		isPulled = false;
		StopCoroutine("c_PullCollectible");
		
		parentRailPiece.collectibles.Remove(this);
		RailModel.shared.recycleCollectible(this);

	}
	
	public void prepareArrow(bool isOn)
	{
		if(arrow != null)
		{
			if(isOn)
			{
				arrow.SetActive(true);
			}
			else
			{
				arrow.SetActive(false);
			}
		}
	}
	
	public static Type GetBonusType(Type colType)
	{
		if(colType == Type.Banana)
		{
			return Type.BananaBonus;
		}
		if(colType == Type.Chocolate)
		{
			return Type.ChocolateBonus;
		}
		if(colType == Type.Strawberry)
		{
			return Type.StrawberryBonus;
		}
		return Type.None;
		
	}
	
	public void GetPulledTowardsCharacterBox()
	{
		isPulled = true;
		StartCoroutine("c_PullCollectible");
	}
	
	IEnumerator c_PullCollectible()
	{
		// After a random delay of up to 0.3 s, the pull eases toward the character's current
		// position on each physics step. t rises by 0.08 per step, so the pull takes about 13
		// steps. If collect refuses it, the collectible stays where it stopped with isPulled still
		// set.
		yield return new WaitForSeconds( Random.Range(0f, 0.3f) );
		
		Transform characterTransform = CharacterBox.shared.character.characterView.transform;
		
		Vector3 startPos = transform.position;
		float speed = 0.08f;
		float t= 0;
		
		while(true)
		{
			transform.position = SineIn(t, startPos, characterTransform.position - startPos, 1f);
			t+=speed;
			if(t>=1f) 
				break;
			yield return new WaitForFixedUpdate();
		}
	    if(CharacterBox.shared.collect(this))
		{
			clear();
		}
		
	}
	
	/// <summary>
	/// Eases in from start at time 0 to start plus change when time equals duration.
	/// </summary>
	Vector3 SineIn(float time, Vector3 start, Vector3 change, float duration)
	{
		return -change * Mathf.Cos(time/duration * (Mathf.PI/2)) + change + start;
	}

}
