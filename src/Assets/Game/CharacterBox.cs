/*
 * Tracks which flavor the player's box is collecting and how full it is, and turns each pickup
 * into fill, power-ups, lives or a penalty. Pickups arrive through collect, which updates the fill
 * and UI and starts effects on the CharacterMagnetEffect, CharacterInvincible and CharacterTurtle
 * components of the same object. When a box fills, collect bumps the static counters and starts
 * boxChangeCoroutine, which stops the character, blends the box materials, picks a new random
 * flavor through setRandomBoxType and restores speed. While the swap runs, the Changing state
 * makes collect refuse every pickup. The static fields and the shared instance let other classes
 * read the box state without a reference.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Prime31;
public class CharacterBox : MonoBehaviour
{
	/// <summary>
	/// Changing is set only during the swap inside boxChangeCoroutine, and collect returns false
	/// for every pickup while it holds.
	/// </summary>
	private enum BoxState{Idle,Changing}
	private BoxState currentBoxState;

	/// <summary>
	/// These are completed-box counters, and Awake zeroes them because static values outlive a
	/// scene reload. collect raises the flavor counter and the total together when a box fills.
	/// </summary>
	public static int totalBoxAmount;
	public static int bananaBoxAmount;
	public static int strawberryBoxAmount;
	public static int chocolateBoxAmount;
	/// <summary>
	/// Heart pickups add one life and LoseLife removes one, and both push the new value to the
	/// power-up UI.
	/// </summary>
	public static int life;
	
	public CollectibleGenerator collectibleGenerator;
	public NazliAnimationController nazliAnimationController;
	
	public ParticleSystem particlePickCollectibleRing;
	public ParticleSystem particlePickCollectibleSmall;
	public ParticleSystem particleMagnetEffect;
	public ParticleSystem particlePickCollectibleGlow;
	
	public CharacterAnimationController characterAnimationController;
	
	public Character character;
	
	public ParticleSystem particleBoxChangeGlow;
	public ParticleSystem particleBoxChangeStar;
	
	public Material capMaterial;
	public Material bodyMaterial;
	
	public CameraFollow cameraFollow;
	
	public Material materialStrawberrySmall;
	public Material materialStrawberryRing;
	
	public Material materialBananaSmall;
	public Material materialBananaRing;
	
	public Material materialChocolateSmall;
	public Material materialChocolateRing;
	
	public Material milkBodyMaterial;
	public Material milkCapMaterial;
	
	public Texture bodyStrawberryTex;
	public Texture bodyBananaTex;
	public Texture bodyChocolateTex;
	
	public Texture capStrawberryTex;
	public Texture capBananaTex;
	public Texture capChocolateTex;
	
	public Texture bodyStrawberry23NisanTex;
	public Texture bodyBanana23NisanTex;
	public Texture bodyChocolate23NisanTex;
	
	/// <summary>
	/// This is the current box flavor. setRandomBoxType reads its previous value to force a
	/// different flavor, so Awake leaves it as it was instead of resetting it.
	/// </summary>
	public static Collectible.Type type;
    /// <summary>
    /// Maps the current flavor to its bonus variant, so Banana gives BananaBonus. Any other value
    /// of type gives None. The mapping matches Collectible.GetBonusType.
    /// </summary>
    public static Collectible.Type bonusType
    {
        get
        {
			if(type == Collectible.Type.Strawberry)
			{
				return Collectible.Type.StrawberryBonus;
			}
			if(type == Collectible.Type.Chocolate)
			{
				return Collectible.Type.ChocolateBonus;
			}
			if(type == Collectible.Type.Banana)
			{
				return Collectible.Type.BananaBonus;
			}

			return Collectible.Type.None;
        }
    }
	
	public static CharacterBox shared;
	
	/// <summary>
	/// This is the number of pieces needed to fill a box. It grows by one after each completed box,
	/// so a limit of 10 becomes 11 for the next box.
	/// </summary>
	public int bottleLimit;
	/// <summary>
	/// This much fill is removed for each wrong pickup, and the result is then clamped at zero.
	/// </summary>
	public int wrongValueAmount;
	
	/// <summary>
	/// Holds the current fill in pieces, from 0 up to bottleLimit. It is reset to 0 when a box
	/// completes.
	/// </summary>
	private int currentFulness;
	
	private CharacterMagnetEffect r_magnetEffect;
	private CharacterInvincible r_invincible;
	private CharacterTurtle r_turtle;
	
	/// <summary>
	/// Writes the shader _Blend value to both the cap and body materials and reads it back from the
	/// cap only. It is a property so the Go tweens in boxChangeCoroutine can animate it by name.
	/// </summary>
	public float materialBlend
	{
		set
		{
			capMaterial.SetFloat("_Blend",value);
			bodyMaterial.SetFloat("_Blend",value);
		}
		get
		{
			return capMaterial.GetFloat("_Blend");
		}
	}
	
	/// <summary>
	/// Caches the effect components used by collect and UpdateEffectsWithPosition, then clears the
	/// blend, lives and counters. It also registers the shared instance and picks the first flavor,
	/// which recolors the particles and the UI skin.
	/// </summary>
	void Awake()
	{
		r_magnetEffect = GetComponent<CharacterMagnetEffect>();
		r_invincible = GetComponent<CharacterInvincible>();
		r_turtle = GetComponent<CharacterTurtle>();
		
		materialBlend = 0;
		CharacterBox.life = 0;
		
		currentBoxState = BoxState.Idle;
		
		shared = this;
		setRandomBoxType();
		
		currentFulness = 0;
		
		totalBoxAmount = 0;
		strawberryBoxAmount = 0;
		bananaBoxAmount = 0;
		chocolateBoxAmount = 0;
	}
	
	/// <summary>
	/// Rerolls until the flavor differs from the current one, then swaps the on-screen collectibles
	/// of the old flavor, and of its bonus, to the new ones. Each set*Box call sets the textures,
	/// particle materials, UI skin and type together.
	/// </summary>
	private void setRandomBoxType()
	{
		Collectible.Type oldType = CharacterBox.type;
		
		while(CharacterBox.type == oldType)
		{
			// The range splits into roughly equal thirds: below 1 picks strawberry, 1 up to 2
			// picks banana and the rest picks chocolate. A roll of 1.4 gives banana.
			float amount = Random.Range(0,2.999f);

			if(amount<1)
			{
				setStrawberryBox();
			}
			else if(amount >=1 && amount < 2)
			{
				setBananaBox();
			}
			else
			{
				setChocolateBox();
			}
		}
		
		collectibleGenerator.changeCollectiblesOnScreen(oldType,CharacterBox.type);
		collectibleGenerator.changeCollectiblesOnScreen(Collectible.GetBonusType(oldType),Collectible.GetBonusType(CharacterBox.type));
		
	}
	
	private void setStrawberryBox()
	{
		// Only the body texture has an alternate set in all three set*Box methods; the cap texture
		// is the same either way.
		if(UiContainer.IsIn23Nisan())
		{
			milkBodyMaterial.mainTexture = bodyStrawberry23NisanTex;
		}
		else
		{
			milkBodyMaterial.mainTexture = bodyStrawberryTex;
		}
			
		milkCapMaterial.mainTexture = capStrawberryTex;
		
		CharacterBox.type = Collectible.Type.Strawberry;
		
		particlePickCollectibleRing.GetComponent<Renderer>().material = materialStrawberryRing;
		particlePickCollectibleSmall.GetComponent<Renderer>().material = materialStrawberrySmall;
		particleMagnetEffect.GetComponent<Renderer>().material = materialStrawberrySmall;
		
		NGUIInfo.instance.setSkin(CharacterBox.type);
		
		
	}
	
	private void setBananaBox()
	{
		if(UiContainer.IsIn23Nisan())
		{
			milkBodyMaterial.mainTexture = bodyBanana23NisanTex;
		}
		else
		{
			milkBodyMaterial.mainTexture = bodyBananaTex;
		}
		
		
		milkCapMaterial.mainTexture = capBananaTex;
		
		CharacterBox.type = Collectible.Type.Banana;
		particlePickCollectibleRing.GetComponent<Renderer>().material = materialBananaRing;
		particlePickCollectibleSmall.GetComponent<Renderer>().material = materialBananaSmall;
		particleMagnetEffect.GetComponent<Renderer>().material = materialBananaSmall;
		
		NGUIInfo.instance.setSkin(CharacterBox.type);
	}
	
	private void setChocolateBox()
	{
		if(UiContainer.IsIn23Nisan())
		{
			milkBodyMaterial.mainTexture = bodyChocolate23NisanTex;
		}
		else
		{
			milkBodyMaterial.mainTexture = bodyChocolateTex;
		}
		
		milkCapMaterial.mainTexture = capChocolateTex;
		
		CharacterBox.type = Collectible.Type.Chocolate;
		particlePickCollectibleRing.GetComponent<Renderer>().material = materialChocolateRing;
		particlePickCollectibleSmall.GetComponent<Renderer>().material = materialChocolateSmall;
		particleMagnetEffect.GetComponent<Renderer>().material = materialChocolateSmall;
		
		NGUIInfo.instance.setSkin(CharacterBox.type);
	}

	/// <summary>
	/// Applies one pickup and returns whether it was taken, and the pull in Collectible clears the
	/// collectible only on true. It returns false while the box is changing, for Electric while
	/// slowed and for Turtle while invincible. The matching bonus is tested before the plain
	/// flavor, and anything that falls through every branch counts as wrong.
	/// </summary>
	public bool collect(Collectible collectible)
	{
		if(currentBoxState == BoxState.Changing)
		{
			return false;
		}
		
		if(CharacterBox.type == Collectible.Type.Banana && collectible.type == Collectible.Type.BananaBonus
			|| CharacterBox.type == Collectible.Type.Chocolate && collectible.type == Collectible.Type.ChocolateBonus
			|| CharacterBox.type == Collectible.Type.Strawberry && collectible.type == Collectible.Type.StrawberryBonus
			)
		{
			// A bonus adds a quarter of the box, rounded, so with bottleLimit 12 it adds 3 pieces.
			currentFulness += Mathf.RoundToInt(bottleLimit / 4f);
			NGUIInfo.instance.SetBarPercent(((float)currentFulness / (float)bottleLimit));
			
			particlePickCollectibleSmall.Emit(3 * 15);
			particlePickCollectibleRing.Emit(2);
			particlePickCollectibleGlow.Emit(3);
			particleBoxChangeStar.Emit(30);
			
			SoundController.playGetBonus();
		}
		else if(collectible.type == Collectible.Type.Clock)
		{
			// A Clock adds no fill; it only calls the generator's fillScreenWithRightCollectible
			// and plays the effects.
			collectibleGenerator.fillScreenWithRightCollectible();
			particleBoxChangeGlow.Emit(1);
			particleBoxChangeStar.Emit(30);
			SoundController.playGetBonus();

		}
		else if(collectible.type == CharacterBox.type)
		{
			// A matching flavor adds one piece, and the fill ratio is passed to the pickup sound.
			currentFulness++;
			NGUIInfo.instance.SetBarPercent(((float)currentFulness / (float)bottleLimit));
			particlePickCollectibleSmall.Emit(8);
			particlePickCollectibleRing.Emit(1);
			particlePickCollectibleGlow.Emit(1);
			SoundController.playGetRightCollectible((float)currentFulness / (float)bottleLimit);
		}
		else if(collectible.type == Collectible.Type.Heart)
		{
			life++;
			NGUIPowerupController.instance.UpdateLife(life);
			particleBoxChangeGlow.Emit(1);
			particleBoxChangeStar.Emit(30);
			
			SoundController.playGetBonus();
		}
		else if(collectible.type == Collectible.Type.Magnet)
		{
			NGUIPowerupController.instance.Show(NGUIPowerupController.Type.Magnet);
			r_magnetEffect.StartEffect();
			
			particleBoxChangeGlow.Emit(1);
			particleBoxChangeStar.Emit(30);
			
			SoundController.playGetBonus();
		}
		else if(collectible.type == Collectible.Type.Electric)
		{
			// Electric and Turtle exclude each other, and a pickup refused here is not cleared by
			// its caller.
			if(r_turtle.isSlowed)
				return false;
			
			NGUIPowerupController.instance.Show(NGUIPowerupController.Type.Electric);
			r_invincible.StartInvincible();
			
			particleBoxChangeGlow.Emit(1);
			particleBoxChangeStar.Emit(30);
			
			SoundController.playGetBonus();
		}
		else if(collectible.type == Collectible.Type.Turtle)
		{
			if(r_invincible.isInvincible)
				return false;
			
			NGUIPowerupController.instance.Show(NGUIPowerupController.Type.Turtle);
			r_turtle.StartTurtle();
			
			particleBoxChangeGlow.Emit(1);
			particleBoxChangeStar.Emit(30);
			
			SoundController.playGetBonus();
		}
		else //wrong value
		{
			
			// Every type not matched above lands here, including the other flavors, their bonuses
			// and None.
			currentFulness -= wrongValueAmount;
			NGUIInfo.instance.SetBarPercent(((float)currentFulness / (float)bottleLimit));
			NGUIInfo.instance.ShowWarning();
			SoundController.playGetWrongCollectible();
			
		}

		// The clamp runs after the branches, so a wrong pickup at low fill leaves the box empty
		// rather than negative.
		if(currentFulness < 0){ currentFulness = 0;}
		
		// When the box is full, it is counted under its flavor and in the total. Then the fill
		// resets, the limit rises, the UI updates and the swap starts.
		if(currentFulness >= bottleLimit)
		{
			if(CharacterBox.type == Collectible.Type.Banana)
			{
				bananaBoxAmount += 1;
			}
			else if(CharacterBox.type == Collectible.Type.Chocolate)
			{
				chocolateBoxAmount += 1;
			}
			else if(CharacterBox.type == Collectible.Type.Strawberry)
			{
				strawberryBoxAmount += 1;
			}
			
			currentFulness = 0;
			
			totalBoxAmount += 1;
			bottleLimit += 1;
			
			NGUIInfo.instance.boxCount = totalBoxAmount;
			boxChangeAnimation();
			
			SoundController.playBoxComplete();
			
			nazliAnimationController.winAnimation();
		}
		
		return true;
	}
	
	private void boxChangeAnimation()
	{
		// Stops any coroutine on this component, then starts the swap by name.
		StopAllCoroutines();
		StartCoroutine("boxChangeCoroutine");
	}
	
	/// <summary>
	/// Waits for the Running state, then slows the character to 0 over 0.3 s with a camera close-up
	/// and plays the box animation after 0.2 s. It then blends the materials to 1 and swaps the
	/// flavor 0.3 s later, at full blend, so the change is hidden. After blending back, it eases
	/// speed back in after 0.4 s and unlocks input 0.25 s after that, about 1.15 s after the wait
	/// ends.
	/// </summary>
	private System.Collections.IEnumerator boxChangeCoroutine()
	{
		while(character.currentState != Character.State.Running)
		{
			yield return null;
		}
		GoTweenConfig conf = new GoTweenConfig();
		float currentSpeed = character.speed;
		// Speed and the effect flags are captured before the slowdown so the onComplete handler
		// can tell whether an effect ended during the swap.
		bool wasInvincible = r_invincible.isInvincible, wasSlowed = r_turtle.isSlowed;
		
		ControlsBase.startDelayButtons();
		ControlsBase.lockButtons();

		// From here collect refuses pickups until Idle is set again at the end.
		currentBoxState = BoxState.Changing;
		
		Go.to(character,0.3f,
				conf.floatProp("speedSetter",0).setEaseType(GoEaseType.SineOut));
		cameraFollow.closeUpWhileBoxChange();
		
		yield return new WaitForSeconds(0.2f);
		characterAnimationController.boxChangeAnimation();
		
		conf.clearProperties();
		Go.to(this,0.3f,
				conf.floatProp("materialBlend",1).setEaseType(GoEaseType.SineIn));
		
		yield return new WaitForSeconds(0.3f);
		particleBoxChangeGlow.Emit(1);
		particleBoxChangeStar.Emit(30);
		
		// The reroll also replaces the on-screen collectibles, so the fill restarts against the
		// new flavor.
		setRandomBoxType();
		conf.clearProperties();
		Go.to(this,0.3f,
				conf.floatProp("materialBlend",0).setEaseType(GoEaseType.SineIn));
		
		yield return new WaitForSeconds(0.4f);
		
		conf.clearProperties();
		Go.to(character,0.4f,
				conf.floatProp("speedSetter",currentSpeed).setEaseType(GoEaseType.SineIn).onComplete(t => {
					// an effect that ended during the change leaves the run's own speed, not the one captured with it
					if(wasInvincible && !r_invincible.isInvincible || wasSlowed && !r_turtle.isSlowed) character.speed = character.levelSpeed;
				}));
		yield return new WaitForSeconds(0.25f);

		currentBoxState = BoxState.Idle;
		
		ControlsBase.unlockButtons();
		ControlsBase.endDelayButtons();
		
		yield return null;
	}
	
	/// <summary>
	/// Forwards each collectible list to the magnet, but only while the magnet is active; with no
	/// lists nothing happens.
	/// </summary>
	public void UpdateEffectsWithPosition(params List<GameObject>[] collectibles)
	{
		if(r_magnetEffect.isActive)
		{
			for(int i = 0; i < collectibles.Length; i++)
			{
				r_magnetEffect.UpdateWithInfo(collectibles[i]);
			}
		}
	}
	
	/// <summary>
	/// Removes one life and refreshes the life display.
	/// </summary>
	public void LoseLife()
	{
		life--;
		NGUIPowerupController.instance.UpdateLife(life);
	}
}
