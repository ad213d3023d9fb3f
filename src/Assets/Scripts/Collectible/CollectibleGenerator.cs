/*
 * Places collectible pickups on the three rail pieces of each generated row. Each lane's
 * collectible type comes from the template ID's collectible bits and the character's current box
 * type, and its layout comes from the collectible-type bits. Every collectible is requested from
 * RailModel, reset, parented to its rail piece and added to that piece's collectibles list.
 * Screen-wide helpers clear collectibles, refill nearby rows with the character's own type, and
 * swap far-away wrong fruit for the matching kind. A five-second coroutine sets
 * forceRightCollectibleType, which makes "different" lanes spawn the character's own type.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CollectibleGenerator : MonoBehaviour
{
	
	RailModel		railModel;
	/// <summary>
	/// Only collectibles farther than this from the character are swapped by
	/// changeCollectiblesOnScreen, so pickups close to the player keep their type.
	/// </summary>
	public float	farCollectibleReplaceDistance; // if one is exisiting and the far collectibles' replace distance is greater than this value, then replace
	/// <summary>
	/// Scratch list reused across calls; changeCollectiblesOnScreen fills it and clears it again
	/// before returning.
	/// </summary>
	List<Collectible> collectiblesToBeReplaced; // private liste of collectibles to be replaced

	Quaternion		QUATERNION_IDENTITY = Quaternion.identity;

	/// <summary>
	/// While true, CollectibleDifferent lanes get CharacterBox.type instead of one of the two other
	/// fruits; it is switched on and off by forceRightCollectibleCoroutine.
	/// </summary>
	public bool		forceRightCollectibleType;
	/// <summary>
	/// Rows whose container is farther than this from the character are left untouched by
	/// fillScreenWithRightCollectible.
	/// </summary>
	public float	fillScreenWithCollectibleDistance;

	/// <summary>
	/// buildCollectible fetches RailModel again if it is still null, so rows built before Awake
	/// runs still work.
	/// </summary>
	void	Awake() {
		this.railModel = this.GetComponent<RailModel>();
		this.collectiblesToBeReplaced = new List<Collectible>();
	}

	/// <summary>
	/// template must hold at least three IDs; indices 0, 1 and 2 map to the left, mid and right
	/// rails.
	/// </summary>
	public void buildCollectibleRow(RowVO row, TemplateModel.ID[] template) {
		this.buildLane(template[0], row.leftRail);
		this.buildLane(template[1], row.midRail);
		this.buildLane(template[2], row.rightRail);
	}

	// Decide type, position and number of collectible belonging to one rail
	void	buildLane(TemplateModel.ID templateID, RailPiece railPiece) {
		// None means no collectible: if no masked branch below matches, the lane stays empty.
		Collectible.Type type = Collectible.Type.None;

		// Bonus lanes reroll until a type is chosen; a roll of 0 while speed is below 0.055, or
		// any value outside 0–3, leaves None and loops again.
		if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleBonus) {
			while (type == Collectible.Type.None) {
				int rnd = TBRandom.Dice(4);
				if (rnd == 0 && Character.shared.speed >= 0.055f) {
					type = Collectible.Type.Turtle;
				}
				else if (rnd == 1) {
					type = Collectible.Type.Electric;
				}
				else if (rnd == 2) {
					type = Collectible.Type.Magnet;
				}
				else if (rnd == 3) {
					type = Collectible.Type.Heart;
				}
			}
		}
		else if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleDifferent) {
			// Picks one of the two fruits the character is not carrying, with odds of roughly one
			// half each (1 / 1.9999). If CharacterBox.type is none of the three fruits, type stays
			// None and nothing is placed.
			if (!this.forceRightCollectibleType) {
				if (CharacterBox.type == Collectible.Type.Strawberry) {
					if (Random.Range(0f, 1.9999f) < 1f) {
						type = Collectible.Type.Banana;
					}
					else {
						type = Collectible.Type.Chocolate;
					}
				}
				else if (CharacterBox.type == Collectible.Type.Banana) {
					if (Random.Range(0f, 1.9999f) < 1f) {
						type = Collectible.Type.Strawberry;
					}
					else {
						type = Collectible.Type.Chocolate;
					}
				}
				else if (CharacterBox.type == Collectible.Type.Chocolate) {
					if (Random.Range(0f, 1.9999f) < 1f) {
						type = Collectible.Type.Strawberry;
					}
					else {
						type = Collectible.Type.Banana;
					}
				}
			}
			else {
				type = CharacterBox.type;
			}
		}
		else if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleSame) {
			type = CharacterBox.type;
		}
		else if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleChocolate) {
			type = Collectible.Type.Chocolate;
		}
		else if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleBanana) {
			type = Collectible.Type.Banana;
		}
		else if ((templateID & TemplateModel.ID.MaskCollectible) == TemplateModel.ID.CollectibleStrawberry) {
			type = Collectible.Type.Strawberry;
		}

		// Layout is read from the MaskCollectibleType bits; any value other than the three named
		// layouts gives a single collectible.
		if (type != Collectible.Type.None) {
			if ((templateID & TemplateModel.ID.MaskCollectibleType) == TemplateModel.ID.CollectibleDoubleArrow) {
				this.placeCollectiblesForTutorial(type, railPiece);
			}
			else if ((templateID & TemplateModel.ID.MaskCollectibleType) == TemplateModel.ID.CollectibleTurn) {
				this.placeCollectiblesForTurn(type, railPiece);
			}
			else if ((templateID & TemplateModel.ID.MaskCollectibleType) == TemplateModel.ID.CollectibleDouble) {
				this.placeCollectiblesForDouble(type, railPiece);
			}
			else {
				this.placeCollectiblesForSingle(type, railPiece);
			}
		}
	}

	/// <summary>
	/// Two pickups at 25% and 75% of the piece, and only the first one shows an arrow.
	/// </summary>
	void	placeCollectiblesForTutorial(Collectible.Type type, RailPiece railPiece) {
		buildCollectible(type, 0.25f, railPiece, true);
		buildCollectible(type, 0.75f, railPiece, false);
	}

	/// <summary>
	/// Ten pickups spaced 10% apart from the start of the piece up to 90%.
	/// </summary>
	void	placeCollectiblesForTurn(Collectible.Type type, RailPiece railPiece) {
		buildCollectible(type, 0.00f, railPiece, false);
		buildCollectible(type, 0.10f, railPiece, false);
		buildCollectible(type, 0.20f, railPiece, false);
		buildCollectible(type, 0.30f, railPiece, false);
		buildCollectible(type, 0.40f, railPiece, false);
		buildCollectible(type, 0.50f, railPiece, false);
		buildCollectible(type, 0.60f, railPiece, false);
		buildCollectible(type, 0.70f, railPiece, false);
		buildCollectible(type, 0.80f, railPiece, false);
		buildCollectible(type, 0.90f, railPiece, false);
	}

	void	placeCollectiblesForDouble(Collectible.Type type, RailPiece railPiece) {
		buildCollectible(type, 0.25f, railPiece, false);
		buildCollectible(type, 0.75f, railPiece, false);
	}

	void	placeCollectiblesForSingle(Collectible.Type type, RailPiece railPiece) {
		buildCollectible(type, 0.25f, railPiece, false);
	}

	/// <summary>
	/// positionPercent is handed to railPiece.getPositionWithPercent, and the result is used as a
	/// local position inside the rail piece.
	/// </summary>
	void	buildCollectible(Collectible.Type type, float positionPercent, RailPiece railPiece, bool isShowingArrow) {
		if (this.railModel == null) {
			this.railModel = this.GetComponent<RailModel>();
		}
		GameObject col = this.railModel.requestCollectible(type);
		Collectible collectible = col.GetComponent<Collectible>();
		// The collectible is reset before its rail piece and arrow are assigned, so a reused
		// instance does not keep its earlier setup.
		collectible.reset();
		collectible.parentRailPiece = railPiece;
		collectible.prepareArrow(isShowingArrow);
		
		railPiece.collectibles.Add(collectible);
		
		// The parent must be set before localPosition, otherwise the position would not be
		// relative to the rail piece.
		col.transform.parent = railPiece.transform;
		col.transform.localPosition = railPiece.getPositionWithPercent(positionPercent);
		col.transform.localRotation = this.QUATERNION_IDENTITY;
	}
	
	/// <summary>
	/// Clears the listed collectible types first, then refills every nearby rail with the
	/// character's type. Rows beyond fillScreenWithCollectibleDistance are skipped.
	/// </summary>
	public void		fillScreenWithRightCollectible() {
		destroyCollectiblesOnScreen();
		
		Collectible.Type	fillCollectibleType = CharacterBox.type;
		
		// for each collectible on screen, make it match the fillCollectibleType
		foreach (RowVO model in this.railModel.rowModel.instancesOnStage) {
			// if row is too far, stop changing it
			if (Vector3.Distance(model.container.transform.position, Character.shared.transform.position) > this.fillScreenWithCollectibleDistance) {
					continue;
			}
			// Rails can be null on a row, and those rails are skipped.
			if (model.leftRail != null) {
				this.decideFillrateForFillScreenWithRightCollectible(model.leftRail, fillCollectibleType);
			}
			if (model.midRail != null) {
				this.decideFillrateForFillScreenWithRightCollectible(model.midRail, fillCollectibleType);
			}
			if (model.rightRail != null) {
				this.decideFillrateForFillScreenWithRightCollectible(model.rightRail, fillCollectibleType);
			}
		}
	}
	
	/// <summary>
	/// Turn pieces always get the ten-pickup turn layout. Other non-empty pieces get the two-pickup
	/// layout 80% of the time, and empty pieces get nothing.
	/// </summary>
	void	decideFillrateForFillScreenWithRightCollectible(RailPiece piece, Collectible.Type type) {
		if (piece.type == RailPiece.PieceType.RailTurnLeft || piece.type == RailPiece.PieceType.RailTurnRight) {
			this.placeCollectiblesForTurn(type, piece);
		}
		else if (piece.type != RailPiece.PieceType.RailEmpty && Random.Range(0f, 1f) < 0.8f) {
			this.placeCollectiblesForDouble(type, piece);
		}
	}
	
	
	/// <summary>
	/// For the carried fruit, both other fruits become that fruit and their bonus variants become
	/// its bonus type. For any other CharacterBox.type nothing changes.
	/// </summary>
	public void		changeAllCollectiblesOnScreen() {
		Collectible.Type bonusType = Collectible.GetBonusType(CharacterBox.type);
		if (CharacterBox.type == Collectible.Type.Banana) {
			this.changeCollectiblesOnScreen(Collectible.Type.Strawberry, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.Chocolate, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.StrawberryBonus, bonusType);
			this.changeCollectiblesOnScreen(Collectible.Type.ChocolateBonus, bonusType);
		}
		else if (CharacterBox.type == Collectible.Type.Chocolate) {
			this.changeCollectiblesOnScreen(Collectible.Type.Banana, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.Strawberry, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.BananaBonus, bonusType);
			this.changeCollectiblesOnScreen(Collectible.Type.StrawberryBonus, bonusType);
		}
		else if (CharacterBox.type == Collectible.Type.Strawberry) {
			this.changeCollectiblesOnScreen(Collectible.Type.Banana, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.Chocolate, CharacterBox.type);
			this.changeCollectiblesOnScreen(Collectible.Type.BananaBonus, bonusType);
			this.changeCollectiblesOnScreen(Collectible.Type.ChocolateBonus, bonusType);
		}
	}

	/// <summary>
	/// Works in two passes, gathering first and replacing afterwards. A null list means there is
	/// nothing of fromType to change.
	/// </summary>
	public void		changeCollectiblesOnScreen(Collectible.Type fromType, Collectible.Type toType) {
		List<GameObject> collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(fromType);
		if (collectiblesOnScreen == null) {
			return;
		}

		Vector3 p = Character.shared.transform.position;

		// grab the ones that are far enough to be replaced
		foreach (GameObject col in collectiblesOnScreen) {
			var cc = col.GetComponent<Collectible>();
			// fetch distance between characterBox and collectible
			var d = Vector3.Distance(p, cc.transform.position);
			// if far, then replace in replace algorithm
			if (d > this.farCollectibleReplaceDistance) {
				this.collectiblesToBeReplaced.Add(cc);
			}
		}

		// replace them
		foreach (Collectible toChange in this.collectiblesToBeReplaced) {
			// One new instance of toType is requested for each old collectible, and its arrow is
			// always hidden.
			GameObject toc = this.railModel.requestCollectible(toType);
			Collectible newColC = toc.GetComponent<Collectible>();
			newColC.prepareArrow(false);
			this.replaceCollectible(toChange, newColC);
		}
		
		this.collectiblesToBeReplaced.Clear();
	}

	/// <summary>
	/// Waits delay seconds and then performs the same swap as replaceCollectible.
	/// </summary>
	IEnumerator		replaceDelayed(Collectible oldCol, Collectible newCol, float delay) {
		yield return new WaitForSeconds(delay);
		this.replaceCollectible(oldCol, newCol);
	}

	/// <summary>
	/// The new collectible takes over the old one's rail piece membership, world position and
	/// rotation before the old one is cleared.
	/// </summary>
	void			replaceCollectible(Collectible oldCol, Collectible newCol) {
		newCol.parentRailPiece = oldCol.parentRailPiece;
		newCol.parentRailPiece.collectibles.Add(newCol);
		newCol.transform.position = oldCol.transform.position;
		newCol.transform.rotation = oldCol.transform.rotation;
		oldCol.clear();
	}
	
	
	public void		destroyCollectiblesOnScreen() {
		// banana
		List<GameObject> collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Banana);
		
		// This loop ends only if clear() takes the first item out of this list; each pass always
		// reads index 0. The same holds for every loop below.
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}

		// chocolate
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Chocolate);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}
		
		// strawberry
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Strawberry);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}


		// clock
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Clock);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}
		
		// heart
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Heart);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}

		// turtle
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Turtle);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}

		// electric
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Electric);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}

		// magnet
		collectiblesOnScreen = this.railModel.getCollectiblesOnScreen(Collectible.Type.Magnet);
		
		while (collectiblesOnScreen.Count > 0) {
			Collectible col = collectiblesOnScreen[0].GetComponent<Collectible>();
			col.clear();
		}
	}

	/// <summary>
	/// Stopping before starting restarts the five-second window, so a repeated call extends it
	/// instead of running two timers.
	/// </summary>
	public void	startForceRightCollectible() {
		this.StopCoroutine("forceRightCollectibleCoroutine");
		this.StartCoroutine("forceRightCollectibleCoroutine");
	}

	IEnumerator forceRightCollectibleCoroutine() {
		this.forceRightCollectibleType = true;
		yield return new WaitForSeconds(5);
		this.forceRightCollectibleType = false;
	}
}
