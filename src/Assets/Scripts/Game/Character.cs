/*
 * Moves the player character along a track made of rows. travelOnRow chooses a rail piece, and
 * travelCoroutine walks this transform through that piece's waypoints every frame while checking
 * collectibles, gaps and obstacles. When the piece is finished, travelCoroutine calls
 * roadEndDelegate. speedUpGame raises speed step by step following speedValues and
 * speedChangeTimes. The input methods change currentState or currentLane, and travelCoroutine
 * reads both on every frame. On a crash, die and DieEnd either end the game or spend a life and
 * restart on the next row that isn't empty in the current lane.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class Character : MonoBehaviour {
	/// <summary>
	/// Roughly the length of one frame at 60 fps. fixedSpeed = speed * deltaTime / FPS_CONSTANT
	/// keeps progress per second independent of frame rate. Example: at 30 fps, deltaTime is about
	/// 0.033, so a speed of 0.1 becomes about 0.2 per frame.
	/// </summary>
	public const float FPS_CONSTANT = 0.0166f;
	
	public static Character shared;
	
	// other scripts
	CharacterAnimationController animationController;
	CameraFollow cameraFollow;
	RailMaterialMove railMaterialMove;
	public NazliAnimationController nazliAnimationController;
	public GameAI gameAI;
	public RailTemplatePlayer railTemplatePlayer;
	CharacterInvincible r_characterInvincible;
	CharacterTurtle r_characterTurtle;
	
	// state
	public enum State {
		Running,
		Jumping,
		Dodging,
		Dead
	}
	
	// delegates
    public delegate void RoadEndDelegate(RailPiece exitPiece);
    public RoadEndDelegate roadEndDelegate;
	
	public delegate void TurnBeginDelegate(RailPiece exitPiece);
	public TurnBeginDelegate turnBeginDelegate;
	
	// rail model containing all road data
	public RailModel railModel;
	
	// speed
	float		targetSpeed = 0.0f;
	public float		speed = 0.0f;
	float        fixedSpeed = 0.0f;
	

	// necessary gameobjects
	public GameObject characterView;
	public GameObject skyDome;
	public GameObject rainbows;
	public GameObject ground;
	[HideInInspector]
	public Transform characterExitLaneTransform;
	
	// lane variables
	public RailPiece.PieceLane currentLane;
	
	// travel variables
	float		positionPercentOnCurrentLane = 0.0f;
	float		pieceTimeFromOldRow = 0.0f;
	
	// action settings
	public float jumpDuration;
	public float dodgeDuration;
	public bool isInvincible = false;
	
	
	// collision
	public float fallOffset;
	
	// row container
	public RowVO currentRow;
	
	// speed settings
	public float[] speedChangeTimes;
	public float[] speedValues;
	
	int currentSpeedIndex = 0;
	/// <summary>
	/// speedUpGame applies speedValues[i] and then increments the index, so index-1 is the step in
	/// effect. An index of 0, before any step, also maps to element 0. speedValues must not be
	/// empty.
	/// </summary>
	public float levelSpeed { get { return speedValues[currentSpeedIndex > 0 ? currentSpeedIndex - 1 : 0]; } }
	
	Obstacle currentObstacle = null;
	Obstacle currentEvent = null;
		
	public State currentState = State.Running;
	
	RailPiece currentRailPiece = null;
	
	/// <summary>
	/// Go.to tweens this property by name ("speedSetter"), which is how startGame and
	/// slowDownAfterDying ease the speed field.
	/// </summary>
	public float speedSetter {
		get {
			return speed;
		}
		set {
			speed = value;
		}
	}
	    
	/// <summary>
	/// Caches sibling components and a CameraFollow from the scene. All of them must exist, because
	/// later calls use them without null checks. Buttons start disabled and are enabled again at
	/// the end of a lane move, at the end of a turn, and in DieEnd.
	/// </summary>
	void Awake () {
		shared = this;
		
		animationController = GetComponent<CharacterAnimationController>();
		railMaterialMove = GetComponent<RailMaterialMove>();
		r_characterInvincible = GetComponent<CharacterInvincible>();
		r_characterTurtle = GetComponent<CharacterTurtle>();
		cameraFollow = FindObjectOfType(typeof(CameraFollow)) as CameraFollow;
		
		ControlsBase.disableButtons();
	}
	
	// Use this for initialization
	void Start () {
		currentLane = RailPiece.PieceLane.Mid;
		currentState = State.Running;
		
		// targetSpeed is only set here, so startGame always eases toward the first entry of
		// speedValues.
		targetSpeed = speedValues[currentSpeedIndex];
		speed = 0.0f;
		
		TimeElapsed.reset();
	}
	
    /// <summary>
    /// Eases speed from its current value to targetSpeed over 1 s, then starts the step schedule.
    /// DieEnd calls this again after a respawn, and currentSpeedIndex isn't reset. If the schedule
    /// has already finished, speedUpGame skips its loop and jumps straight to the last speed value.
    /// </summary>
    public void startGame(bool startSpeedAtTheEnd = true)
    {
		Go.to(this, 1f, new GoTweenConfig()
			.floatProp("speedSetter", targetSpeed)
			.setEaseType(GoEaseType.SineIn)
			.onComplete(t => {
				if (startSpeedAtTheEnd)
				{
					startSpeed();
				}
			})
		);
    }

	/// <summary>
	/// Stops the schedule before restarting it, so only one copy ever runs.
	/// </summary>
	public void startSpeed()
	{
		StopCoroutine("speedUpGame");
		StartCoroutine("speedUpGame");
	}

	/// <summary>
	/// Waits while the character is slowed or invincible, then applies speedValues[i], increments
	/// the index and waits speedChangeTimes at the new index. Example with three times: apply
	/// values[0], wait times[1], apply values[1], wait times[2], apply values[2], then enable
	/// deathtraps and break. times[0] is never used as a wait. After the loop, speed is set to the
	/// last speedValues entry.
	/// </summary>
	IEnumerator speedUpGame()
	{
		while (currentSpeedIndex < speedChangeTimes.Length)
		{
			while (r_characterTurtle.isSlowed || r_characterInvincible.isInvincible)
			{
				yield return null;
			}
			speed = speedValues[currentSpeedIndex];
			currentSpeedIndex++;
			if (currentSpeedIndex >= speedChangeTimes.Length)
			{
				railTemplatePlayer.isDeathtrapAvaliable = true;
				break;
			}

			yield return new WaitForSeconds(speedChangeTimes[currentSpeedIndex]);
			
		}

		speed = speedValues[speedValues.Length - 1];
	}
	
	
	/// <summary>
	/// A turn piece is taken only when the character is in the matching side lane and not jumping,
	/// so jumping over a turn keeps the character on midRail. Otherwise movement always follows
	/// midRail; the lane only decides which piece the collision checks use. turnBeginDelegate must
	/// be assigned.
	/// </summary>
	public void travelOnRow(RowVO row)
	{
		currentRow = row;
		
		if (currentLane == RailPiece.PieceLane.Left && row.leftRail.type == RailPiece.PieceType.RailTurnLeft && currentState != State.Jumping)
		{
			StartCoroutine("travelCoroutine", row.leftRail);
			turnBeginDelegate(row.leftRail);
		}
		else if (currentLane == RailPiece.PieceLane.Right && row.rightRail.type == RailPiece.PieceType.RailTurnRight && currentState != State.Jumping)
		{
			StartCoroutine("travelCoroutine", row.rightRail);
			turnBeginDelegate(row.rightRail);
		}
		else
		{
			StartCoroutine("travelCoroutine", row.midRail);
			
			if (row.midRail.fireEvent)
			{
				gameAI.fireEvent();
			}
		}
	}
	
	public IEnumerator travelCoroutine(RailPiece railPiece)
	{
		int currentWaypoint = 0;
		// Leftover progress from the previous row carries over, so the position stays continuous
		// across row boundaries.
		float pieceTime = pieceTimeFromOldRow;
		bool doRotateEnviroment = false;
		
		if (railPiece.type == RailPiece.PieceType.RailTurnLeft || railPiece.type == RailPiece.PieceType.RailTurnRight)
		{
			doRotateEnviroment = true;
		}
		
		// On a turn, ground, sky and rainbows are shifted opposite to the character's lateral
		// offset, the view snaps to the mid lane, and input is locked until the turn ends. Inside
		// the loop that offset shrinks by 5% per frame. The environment also rotates by the angle
		// the character turned that frame.
		if (doRotateEnviroment)
		{
		    Vector3 locPos = ground.transform.localPosition;
			locPos.x = -characterView.transform.localPosition.x;
			ground.transform.localPosition = locPos;
		    
			locPos = skyDome.transform.localPosition;
			locPos.x = -characterView.transform.localPosition.x;
			skyDome.transform.localPosition = locPos;
			
			locPos = rainbows.transform.localPosition;
			locPos.x = -characterView.transform.localPosition.x;
			rainbows.transform.localPosition = locPos;
			
			moveToMidLaneInstantlyOnTurn();
			ControlsBase.disableButtons();
		} 
		
		Transform currentStart = railPiece.transform;
		Transform currentEnd = railPiece.waypoints[0];
		
		// Segment duration grows with the distance between waypoints. pieceTime / pieceDuration is
		// the 0–1 interpolation factor.
		float pieceDuration = Vector3.Distance(currentStart.position, currentEnd.position) / 4.3f;
	    
		Quaternion lastRotation = transform.rotation;
		// Quaternion.Angle has no sign, so this sets the rotation direction: +1 on a left turn and
		// -1 on any other piece.
		float directionMultiplierForRotation = (railPiece.type == RailPiece.PieceType.RailTurnLeft) ? 1 : -1;
		
		while (currentWaypoint < railPiece.waypoints.Count)
		{	
			// While paused, the loop only yields, so neither pieceTime nor TimeElapsed advances.
			if (NGUIInfo.didPaused)
			{
			    yield return null;
			    continue;
			}

		    this.transform.position = Vector3.Lerp(currentStart.position, currentEnd.position, pieceTime / pieceDuration);
			this.transform.rotation = Quaternion.Lerp(currentStart.rotation, currentEnd.rotation, pieceTime / pieceDuration);
				
				// move enviroment also
				if (doRotateEnviroment)
				{
				    Vector3 locPos = ground.transform.localPosition;
					locPos.x *= 0.95f;
					ground.transform.localPosition = locPos;
				    
					locPos = skyDome.transform.localPosition;
					locPos.x *= 0.95f;
					skyDome.transform.localPosition = locPos;
				    
					locPos = rainbows.transform.localPosition;
					locPos.x *= 0.95f;
					rainbows.transform.localPosition = locPos;
					
					float degrees = Quaternion.Angle(lastRotation, this.transform.rotation) * directionMultiplierForRotation;
					skyDome.transform.Rotate(Vector3.up * degrees);
					rainbows.transform.Rotate(Vector3.up * degrees);
					ground.transform.Rotate(Vector3.up * degrees);
					
					lastRotation = this.transform.rotation;
				}
				
			railMaterialMove.moveMaterials(skyDome.transform.localEulerAngles.y, fixedSpeed);
			
			currentRailPiece = getRailPieceThatCharacterIsOn(railPiece.parentRow);
			
			if (currentRailPiece != null)
			{
				currentRailPiece.checkHitWithCollectible(characterView.transform.position);
				CharacterBox.shared.UpdateEffectsWithPosition(new List<GameObject>[]{
					railModel.getCollectiblesOnScreen (CharacterBox.type),
					railModel.getCollectiblesOnScreen (CharacterBox.bonusType),
				});
				
				// This percent is progress along the current waypoint segment, not the whole
				// piece. Example: with a fallOffset of 0.2, an empty piece kills only while the
				// percent is between 0.2 and 0.8.
				float percent = pieceTime / pieceDuration;
							
				if (currentRailPiece.type == RailPiece.PieceType.RailEmpty &&
				    currentState != State.Jumping &&
					!ControlsBase.disableCharacterControls &&
				    !isInvincible &&
				    percent > fallOffset && percent < 1 - fallOffset)
				{
						die(false);
				}
				
				
				// Inside the obstacle's window (dodgeOffsetBegin to 1 - dodgeOffsetEnd), an
				// obstacle that must be dodged kills unless the character is Dodging. A dodge
				// registers the obstacle once through currentObstacle, and
				// stateChangeSequenceWithDodge later recovers it. Any other obstacle kills inside
				// its window.
				if (!isInvincible &&
				    currentState != State.Dead &&
				    currentRailPiece.obstacle != null && !currentRailPiece.obstacle.inactive &&
				    !ControlsBase.disableCharacterControls &&
					percent > currentRailPiece.obstacle.dodgeOffsetBegin &&
				    percent < 1 - currentRailPiece.obstacle.dodgeOffsetEnd)
				{	
					if (currentRailPiece.obstacle.shouldDodge)
					{
						if (currentState != State.Dodging)
						{
							currentRailPiece.obstacle.CollideWithObstacle();
							die(true, currentRailPiece.obstacle);
						}
						else if (currentObstacle == null)
						{
							currentObstacle = currentRailPiece.obstacle;
							currentRailPiece.obstacle.DodgedFromObstacle();
						}
					}
					else
					{
						currentRailPiece.obstacle.CollideWithObstacle();
						die(true, currentRailPiece.obstacle);
					}
				}
				else if(isInvincible && currentRailPiece.obstacle && currentRailPiece.obstacle.type == Obstacle.Type.TunnelBegin && r_characterInvincible.isInvincible)
				{
					ObstacleTunnelBegin obstacle = (ObstacleTunnelBegin)currentRailPiece.obstacle;
					obstacle.CollideWithObstacleFast();
					
					// Snap to a tunnel if possible
					SnapToTunnelWhileInvincible();
				}
				else if (currentRailPiece.obstacle != null && currentRailPiece.obstacle.inactive && currentEvent == null)
				{
					currentEvent = currentRailPiece.obstacle;
					currentEvent.CollideWithObstacle();
				}
				else if (currentRailPiece.obstacle != currentEvent && currentEvent != null)
				{
					currentEvent.RecoverFromObstacle();
					currentEvent = null;
				}
			}

		    
			// The field keeps this value, so the next frame's moveMaterials call uses the same
			// per-frame step.
			fixedSpeed = speed * (Time.deltaTime / FPS_CONSTANT);
							
			pieceTime += fixedSpeed;
			
			// A large step can cross several waypoints in one frame. Once currentWaypoint reaches
			// Count the outer loop ends, and the remainder is carried into the next row.
			while (pieceTime > pieceDuration)
			{
				pieceTime -= pieceDuration;
				
				if (currentWaypoint < railPiece.waypoints.Count - 1) {
					currentStart = railPiece.waypoints[currentWaypoint];
					currentEnd = railPiece.waypoints[currentWaypoint + 1];
					pieceDuration = Vector3.Distance(currentStart.position, currentEnd.position) / 4.3f;
				}
				
				
				currentWaypoint++;
			}
			TimeElapsed.addTime(Time.deltaTime);
			yield return null;
		}
		
		// A finished turn re-enables input and marks the character as being in the mid lane.
		if (doRotateEnviroment)
		{
			ControlsBase.enableButtons();
		 	endTurn();
		}
		
		pieceTimeFromOldRow = pieceTime;
		

		// roadEndDelegate must be assigned. It is invoked with the finished piece.
		roadEndDelegate(railPiece);
	}
	
	/// <summary>
	/// Returns null only for a lane value other than Left, Mid or Right.
	/// </summary>
	public RailPiece getRailPieceThatCharacterIsOn(RowVO row)
	{
		switch (currentLane)
		{
		case RailPiece.PieceLane.Left:
			return row.leftRail;
		case RailPiece.PieceLane.Mid:
			return row.midRail;
		case RailPiece.PieceLane.Right:
			return row.rightRail;
		default:
			return null;
		}
	}
	
	

	// ACTIONS ->	
	public void jump()
	{
		if (NGUIInfo.didPaused)
			return;
				
		if (currentState == State.Running)
		{
			GAHelper.BoxJump();
			
			animationController.jump(jumpDuration);
			cameraFollow.cameraFollowJump(jumpDuration);
			
			currentState = State.Jumping;
			StartCoroutine("stateChangeSequenceWithJump");
			
			SoundController.playJump();
		}
	}
	
	/// <summary>
	/// The state goes back to Running after jumpDuration, with no further checks.
	/// </summary>
	IEnumerator stateChangeSequenceWithJump() {
		currentState = State.Jumping;
		yield return new WaitForSeconds(jumpDuration);
		currentState = State.Running;
	}
	
	/// <summary>
	/// Dodging is only possible from Running. SnapToTunnelWhileInvincible also calls this.
	/// </summary>
	public void Dodge()
	{
		if (NGUIInfo.didPaused)
			return;
			
		if (currentState == State.Running)
		{
			currentState = State.Dodging;
			StartCoroutine("stateChangeSequenceWithDodge");
			
			SoundController.playJump();
		}
	}
	
	IEnumerator stateChangeSequenceWithDodge()
	{
		currentState = State.Dodging;
		
		animationController.Dodge();
		cameraFollow.cameraFollowDodge();
		yield return new WaitForSeconds(dodgeDuration);
		
		// After dodgeDuration, the character stays down while the current piece still holds an
		// obstacle that must be dodged. currentRailPiece is set by travelCoroutine and must not be
		// null at this point.
		while (currentRailPiece.obstacle != null && currentRailPiece.obstacle.shouldDodge)
		{
			yield return null;
		}
		
		currentState = State.Running;
		animationController.StandUpFromDodge();
		cameraFollow.cameraFollowDodgeRecover();
		
		if (currentObstacle != null)
		{
			currentObstacle.RecoverFromObstacle();
			currentObstacle = null;
		}
	}
	
	/// <summary>
	/// Moves one lane left, from Mid to Left or from Right to Mid. In the Left lane nothing
	/// happens. moveRight mirrors this.
	/// </summary>
	public void moveLeft()
	{
		if (NGUIInfo.didPaused)
			return;
		
		if (currentLane == RailPiece.PieceLane.Mid)
		{
			moveToLeftLane();
		}
		else if (currentLane == RailPiece.PieceLane.Right)
		{
			moveToMidLane();
		}
	}
	
	public void moveRight()
	{
		if (NGUIInfo.didPaused)
			return;
		
		if (currentLane == RailPiece.PieceLane.Mid)
		{
			moveToRightLane();
		}
		else if (currentLane == RailPiece.PieceLane.Left)
		{
			moveToMidLane();
		}
	}
	
	/// <summary>
	/// currentLane changes at once, so collision checks use the new lane before the view has
	/// arrived there.
	/// </summary>
	private void moveToMidLane()
	{
		StopCoroutine("moveToTargetLane");
		StartCoroutine("moveToTargetLane", RailGenerator.MID_LANE_POS_OFFSET);
		currentLane = RailPiece.PieceLane.Mid;
		SoundController.playSwipe();
	}
	
	private void moveToRightLane()
	{
		StopCoroutine("moveToTargetLane");
		StartCoroutine("moveToTargetLane", RailGenerator.RIGHT_LANE_POS_OFFSET);
		currentLane = RailPiece.PieceLane.Right;
		SoundController.playSwipe();
	}
	
	private void moveToLeftLane()
	{
		StopCoroutine("moveToTargetLane");
		StartCoroutine("moveToTargetLane", RailGenerator.LEFT_LANE_POS_OFFSET);
		currentLane = RailPiece.PieceLane.Left;
		SoundController.playSwipe();
	}

	/// <summary>
	/// Snaps only the view and the camera. currentLane is set to Mid later, by endTurn when the
	/// turn finishes.
	/// </summary>
	private void moveToMidLaneInstantlyOnTurn()
	{
		StopCoroutine("moveToTargetLane");
		characterView.transform.localPosition = RailGenerator.MID_LANE_POS_OFFSET;
        cameraFollow.resetCamPosition();
	}
	
	// to mark that the character is turned now
	private void endTurn()
	{
		currentLane = RailPiece.PieceLane.Mid;
	}
	
	/// <summary>
	/// currentTime grows by 7 × deltaTime, so the move takes about 0.14 s and input stays locked
	/// meanwhile. Slerp starts from the current position with a growing t, which eases the motion
	/// and lands on target once t reaches 1. startPos only picks the direction of the lane clip,
	/// which plays only while Running.
	/// </summary>
	IEnumerator moveToTargetLane(Vector3 target)
	{
		float moveSpeed = 0.1f;
		float currentTime = 0f;
		
		Vector3 startPos = characterView.transform.localPosition;
		
		ControlsBase.disableButtons();
			
		bool isRunning = (currentState == State.Running);
		
		if (isRunning)
		{
			if (startPos.x > target.x)
			{
				animationController.leftStart(moveSpeed);
			}
			else
			{
				animationController.rightStart(moveSpeed);
			}
		}
		
		while (currentTime < 1f)
		{
			currentTime += Time.deltaTime * 7;
			characterView.transform.localPosition = Vector3.Slerp(characterView.transform.localPosition, target, currentTime);
			
			yield return null;
		}
		
		ControlsBase.enableButtons();
		
		yield return new WaitForSeconds(0.02f);
	}
	
	/// <summary>
	/// percent -1 maps exactly to the left lane's x and 0 to the mid lane's x. Each call moves 30%
	/// of the remaining distance. The lane switches at ±0.5, for example 0.6 means Right while the
	/// view is still moving.
	/// </summary>
	public void moveWithPercent(float percent)
	{
		float laneWidth = RailGenerator.MID_LANE_POS_OFFSET.x - RailGenerator.LEFT_LANE_POS_OFFSET.x;
		
		Vector3 targetPos = characterView.transform.localPosition;
		targetPos.x = RailGenerator.MID_LANE_POS_OFFSET.x + laneWidth * (percent);
		
		characterView.transform.localPosition = Vector3.Lerp(characterView.transform.localPosition, targetPos, 0.3f);
		
		if (percent < -0.5f)
		{
			currentLane = RailPiece.PieceLane.Left;
		}
		
		else if (percent > 0.5f)
		{
			currentLane = RailPiece.PieceLane.Right;
		}
		
		else
		{
			currentLane = RailPiece.PieceLane.Mid;
		}
    }

	
	/// <summary>
	/// An obstacle hit (isDodge) runs c_DieDodge, and a fall runs slowDownAfterDying. A Chicken or
	/// Tree obstacle is reported as such through GAHelper, and any other obstacle is reported as a
	/// tunnel.
	/// </summary>
	private void die(bool isDodge, Obstacle obstacle = null)
	{
		currentState = State.Dead;
		ControlsBase.disableButtons();
		
		GetComponent<ControlsBase>().enabled = false;
		nazliAnimationController.loseAnimation();
		
		if (isDodge)
		{
			SoundController.playBoing();
			StartCoroutine("c_DieDodge");
		}
		else
		{
			SoundController.playFall();
			StartCoroutine("slowDownAfterDying");	
		}
		
		if (obstacle != null)
		{
			if (obstacle.type == Obstacle.Type.Chicken)
			{
				GAHelper.CollideChicken();
			}
			else if (obstacle.type == Obstacle.Type.Tree)
			{
				GAHelper.CollideTree();
			}
			else
			{
				GAHelper.CollideTunnel();
			}
		}
	}
	    
    /// <summary>
    /// Halves speed and eases it to 0 over 0.3 s. StopAllCoroutines then ends travelCoroutine and
    /// the other coroutines on this component. The fall animation runs on the animation controller,
    /// so it continues.
    /// </summary>
    IEnumerator slowDownAfterDying()
	{
		animationController.die(characterView);
	    
		
		speed *= 0.5f;
		Go.to(this, 0.3f, new GoTweenConfig()
			.floatProp("speedSetter", 0.0f)
			.setEaseType(GoEaseType.SineOut)
		);
		
		yield return new WaitForSeconds(0.3f);
		StopAllCoroutines();
	}
	
	/// <summary>
	/// Stops travel at once and sets speed to 0. The animation controller's dieDodge calls DieEnd
	/// after 2 s.
	/// </summary>
	IEnumerator c_DieDodge()
	{
		StopAllCoroutines();
		speed *= 0f;
		
		cameraFollow.DieDodge();
		animationController.dieDodge();
		
		yield return new WaitForSeconds(0.2f);
	}
	
	/// <summary>
	/// With no lives left, the game ends. Otherwise one life is spent and the search follows
	/// midRail.connectsToRow to the first row whose piece in the current lane isn't empty. The
	/// search has no bound, so such a row must exist. After restoring visuals, controls and the
	/// Running state, speed restarts from 0 through startGame on that row.
	/// </summary>
	public void DieEnd()
	{
		if (CharacterBox.life == 0)
		{
			gameAI.endGame();
		}
		else
		{
			CharacterBox.shared.LoseLife();
			
		    bool canContinue = false;
		    RowVO connectedRow = currentRow.midRail.connectsToRow;
		    
		    while (canContinue == false)
		    {
				RailPiece railOfRow = getRailPieceThatCharacterIsOn(connectedRow);
				if (railOfRow.type != RailPiece.PieceType.RailEmpty)
				{
					canContinue = true;
				}
				else
				{
			        connectedRow = connectedRow.midRail.connectsToRow;
				}
		    }
		  
			animationController.Idle();
			cameraFollow.cameraFollowDodgeRecoverForce();
			
			if (currentLane == RailPiece.PieceLane.Left)
	        {
				characterView.transform.localPosition = RailGenerator.LEFT_LANE_POS_OFFSET;
	        }
			else if (currentLane == RailPiece.PieceLane.Right)
			{
				characterView.transform.localPosition = RailGenerator.RIGHT_LANE_POS_OFFSET;
			}
			
			GetComponent<ControlsBase>().enabled = true;
			ControlsBase.enableButtons();
			
			currentState = State.Running;
			speed = 0.0f;
			
			startGame();
			travelOnRow(connectedRow);
			GetComponent<CharacterPulse>().Pulse();
		}
    }
    
    /// <summary>
    /// Checks the next row's lanes in the order left, mid, right and moves to the first one with a
    /// Tunnel obstacle. It then calls Dodge so the character ducks into the tunnel. Each obstacle
    /// checked before a match must be non-null.
    /// </summary>
    void SnapToTunnelWhileInvincible()
    {
		RowVO connectedRow = currentRow.midRail.connectsToRow;
		
		if (connectedRow.leftRail.obstacle.type == Obstacle.Type.Tunnel)
		{
			moveToLeftLane();	
		}
		else if (connectedRow.midRail.obstacle.type == Obstacle.Type.Tunnel)
		{
			moveToMidLane();
		}
		else if (connectedRow.rightRail.obstacle.type == Obstacle.Type.Tunnel)
		{
			moveToRightLane();
		}
		
		Dodge();
    }
}
