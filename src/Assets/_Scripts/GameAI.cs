/*
 * Runs the track, the run start and the tutorial. It builds the first empty rows, places the
 * character and camera, and chooses how to start from GameState and the static tutorial step.
 * After that it adds rows whenever the character's delegates report a row end or the start of a
 * turn. Tutorial steps are coroutines that poll the character about every 0.3 s, rebuild the rows
 * ahead and move currentTutorialStep forward. That field also picks the template for every new
 * row. Coroutines and delayed calls are started by method name through Unity, so renaming one of
 * those methods stops it from running without any error.
 */
using UnityEngine;
using System.Collections;

public class GameAI : MonoBehaviour
{
	/// <summary>
	/// When true, Start wires the delegates but skips roadStart, so no track is built.
	/// </summary>
	public bool debugMode = false;
	
	private bool isInTutorial = false;
	/// <summary>
	/// Static so the value survives a scene reload and RoadStartWithState can resume at steps 3 to
	/// 6. 0 means normal templates and 1 to 6 select tutorial templates in
	/// buildRowWithNextTemplate.
	/// </summary>
	public static int currentTutorialStep = 0;	
	
	public Character character;
	public RailGenerator railGenerator;
	public EnviromentGenerator envGenerator;
	public CollectibleGenerator collectibleGenerator;
	public RailTemplatePlayer railTemplatePlayer;
	public CameraFollow cameraFollow;
	public CharacterAnimationController characterAnimationController;
	
	public GameObject startSky;
	public GameObject startGameLogo;
	public GameObject startSekLogo;
	
	/// <summary>
	/// Records whether the last start branch was a tutorial one; startGame compares it with the
	/// current state.
	/// </summary>
	private bool didPreparedForTutorial = false;
	
	void Awake()
	{
        Application.targetFrameRate = 60;
	}
	
	// Use this for initialization
	void Start ()
	{
		// The character calls these handlers when it finishes a row or begins a turn, which is how
		// new rows keep being built during a run.
		character.roadEndDelegate	= new Character.RoadEndDelegate(roadEndHandler);
		character.turnBeginDelegate	= new Character.TurnBeginDelegate(beginTurnHandler);
		
		if (!debugMode) roadStart();
	}
	
	private void roadStart()
	{
		// Build initial track for construction
		buildRow(null, railTemplatePlayer.nextTemplateRowAsEmpty);
		// The first row passes null because nothing exists to connect to. The other six each
		// attach to the previous row's middle piece, which gives seven empty rows.
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		buildRow(railGenerator.lastMid, railTemplatePlayer.nextTemplateRowAsEmpty);
		
		
		// Put character to the starting rail		
		character.transform.position = railGenerator.characterStartRow.container.transform.position;
		character.transform.rotation = railGenerator.characterStartRow.container.transform.rotation;

		Transform camera = Camera.main.transform;
		// Starting camera pose; rotateCameraToTarget later tweens the camera away from it.
		camera.localPosition = new Vector3(0.0f, 2.312639f, -3.564956f);
		camera.localRotation = Quaternion.Euler(new Vector3(5.637611f, 0.0f, 0.0f));
	
		// The menu flag is cleared once it is read, so only the next start shows the menu, and the
		// menu calls RoadStartWithState when it is done.
		if (GameState.shouldStartWithMenu)
		{
			GameState.shouldStartWithMenu = false;
			NGUIMenu.instance.Show(RoadStartWithState);
		}
		else 
		{
			// Animate camera focus on the character
			RoadStartWithState();
		}
		
		NGUIInfo.instance.inAnimation ();
		
		NGUIFader.instance.Hide(null);
		
		SoundController.gameMusicIn();
	}
	
	public void RoadStartWithState ()
	{	
		// A saved tutorial step of 3 to 6 in a tutorial state resumes that step directly; anything
		// else falls through to the switch.
		GameState.State state = GameState.GetState();
		
		if ((state == GameState.State.IntroTutorial || state == GameState.State.Tutorial)
			&& currentTutorialStep == 3)
		{
			rotateCameraToTarget();
			startTutorialFromStep3();
			clearUI();
		}
		
		else if ((state == GameState.State.IntroTutorial || state == GameState.State.Tutorial)
			&& currentTutorialStep == 4)
		{
			rotateCameraToTarget();
			startTutorialFromStep4();
			clearUI();
		}
		
		else if ((state == GameState.State.IntroTutorial || state == GameState.State.Tutorial)
			&& currentTutorialStep == 5)
		{
			rotateCameraToTarget();
			startTutorialFromStep5();
			clearUI();
		}
		
		else if ((state == GameState.State.IntroTutorial || state == GameState.State.Tutorial)
			&& currentTutorialStep == 6)
		{
			rotateCameraToTarget();
			startTutorialFromStep6();
			clearUI();
		}
		
		else 
		{
			// A Challenge start with no challenge object is turned into IntroGameplay before the
			// switch reads the state again.
			if (GameState.GetState() == GameState.State.Challenge && PlatformServiceHelper.challengeObject == null)
			{
				GameState.StateIntroGameplay();
			}
			
			switch (GameState.GetState())
			{
			// The Intro states show the start screen and pregame animation and wait for input;
			// Gameplay and Tutorial call startGame at once; Challenge waits for its start screen
			// to call back.
			case GameState.State.IntroGameplay:
				currentTutorialStep = 0;
				didPreparedForTutorial = false;
				NGUITutorial.instance.endTutorial ();
				Resources.UnloadUnusedAssets();
				NGUIStart.instance.Show();
				characterAnimationController.pregameAnimation ();
				break;
			case GameState.State.IntroTutorial:
				currentTutorialStep = 1;
				didPreparedForTutorial = true;
				startTutorial();
				NGUIStart.instance.Show();
				characterAnimationController.pregameAnimation ();
				break;
			case GameState.State.Gameplay:
				currentTutorialStep = 0;
				didPreparedForTutorial = false;
				NGUITutorial.instance.endTutorial();
				Resources.UnloadUnusedAssets();
				startGame();
				break;
			case GameState.State.Tutorial:
				currentTutorialStep = 1;
				didPreparedForTutorial = true;
				startTutorial();
				startGame();
				break;
			case GameState.State.Challenge:
				currentTutorialStep = 0;
				didPreparedForTutorial = false;
				NGUITutorial.instance.endTutorial ();
				Resources.UnloadUnusedAssets();
				NGUIChallengeStart.instance.Show(ChallengeStartComplete);
				break;
			}
		}
		
		// Runs after the step is set, so these rowOnScreenCount rows already use the chosen
		// tutorial or normal templates.
		for (int i = 0; i < railGenerator.rowOnScreenCount; ++i)
		{
			buildRowWithNextTemplate(railGenerator.lastMid);
		}
	}
	
	private void ChallengeStartComplete()
	{
		startGame();
	}
		
	public void startGame()
	{
		GameState.State state = GameState.GetState();
		
		// A state that disagrees with the preparation flag, for example Tutorial with no tutorial
		// prepared, hands over to the fader's reset and starts nothing.
		if ((state == GameState.State.Tutorial && !didPreparedForTutorial) || (state == GameState.State.Gameplay && didPreparedForTutorial))
		{
			NGUIFader.instance.ResetGame();
			
			return;
		}
		
		// Moves a Tutorial state to IntroTutorial and a Gameplay or Challenge state to Gameplay
		// before the run starts.
		if (state == GameState.State.Tutorial)
		{
			GameState.StateIntroTutorial();
		}
		
		else if (state == GameState.State.Gameplay || state == GameState.State.Challenge)
		{
			GameState.StateGameplay();
		}
		
		NGUIStart.instance.Hide();
		
		rotateCameraToTarget();
		
		characterAnimationController.endPregameAnimation ();
		GAHelper.StartGame();
		
		// Both branches start the character; a tutorial run also queues the timed intro texts.
		if (isInTutorial)
		{
			StartCoroutine("tutorialGameStarted");
			character.startGame(true);
		}
		else
		{
			character.startGame(true);
		}
	}
	
	private void rotateCameraToTarget()
	{
		// With no parent, the later localPosition tweens on the logos act in world space.
		startGameLogo.transform.parent = null;
		startSekLogo.transform.parent = null;

		Transform camera = Camera.main.transform;
		Go.to(camera, 3.0f, new GoTweenConfig()
            .localPosition(new Vector3(0.0f, 2.48f, -2.50663f), false)
            .localRotation(Quaternion.Euler(new Vector3(17.2823f, 0.0f, 0.0f)), false)
            .setEaseType(GoEaseType.QuadOut));
	
		// Fires halfway through the 3 s camera tween.
		Invoke("startRunning", 1.5f);
	}
	
	private void startRunning()
	{		
		Color zeroAlpha = Color.white;
		zeroAlpha.a = 0.0f;
		// Each logo bounces to the given height and depth and keeps its current world x.
		Go.to(startGameLogo.transform, 1.6f, new GoTweenConfig()
            .localPosition(new Vector3(startGameLogo.transform.position.x, 6.7f, 8.4f), false)
			.setEaseType(GoEaseType.BounceOut));
		
		Go.to(startSekLogo.transform, 1.6f, new GoTweenConfig()
		      .localPosition(new Vector3(startSekLogo.transform.position.x, 6.326262f, 7.771829f), false)
			  .setEaseType(GoEaseType.BounceOut));
	
		character.travelOnRow(railGenerator.characterStartRow);
		
		// Counted from the startRunning call at 1.5 s: controls and camera follow start at 3.0 s,
		// when the camera tween ends, and the logos are hidden at 4.5 s.
		Invoke("startGameplay", 1.5f);
		Invoke("clearUI", 3.0f);
	}
	
	private void clearUI()
	{
		startSekLogo.SetActive(false);		
		startGameLogo.SetActive(false);
	}
	
	private void startGameplay()
	{
		NGUIInfo.instance.startGameplayAnimation ();
		ControlsBase.enableButtons();
		cameraFollow.startFollow();
	}	
	
	/// <summary>
	/// Steps 1 to 6 each have their own template row; step 0 or any other value uses the normal
	/// template.
	/// </summary>
	private void buildRowWithNextTemplate(RailPiece railPieceToConnect)
	{
		TemplateModel.ID[] tmpRowTemplate;
		
		if (currentTutorialStep == 1)
		{	    
			tmpRowTemplate = railTemplatePlayer.nextTutorial1TemplateRow;
		}
		else if (currentTutorialStep == 2)
		{
			tmpRowTemplate = railTemplatePlayer.nextTutorial2TemplateRow;
		}
		else if (currentTutorialStep == 3)
		{
			tmpRowTemplate = railTemplatePlayer.nextTutorial3TemplateRow;
		}
		else if (currentTutorialStep == 4)
		{
			tmpRowTemplate = railTemplatePlayer.nextTutorial4TemplateRow;
		}
		else if (currentTutorialStep == 5)
		{
			tmpRowTemplate = railTemplatePlayer.nextTutorial5TemplateRow;
		}
		else if (currentTutorialStep == 6)
		{
			tmpRowTemplate = railTemplatePlayer.nextTutorial6TemplateRow;
		}
		else
		{
			tmpRowTemplate = railTemplatePlayer.nextTemplateRow;
		}
		
		buildRow(railPieceToConnect, tmpRowTemplate);		
	}	
	
	/// <summary>
	/// The template row must hold at least three IDs, and its first three are passed to the rail
	/// generator. The environment and collectibles are then built on the row the generator just
	/// made, so lastRow has to be read after the build.
	/// </summary>
	private void buildRow(RailPiece railPieceToConnect, TemplateModel.ID[] tmpRowTemplate)
	{
		// Create row and connect to previous
		railGenerator.buildRowConnectedToPiece(railPieceToConnect, tmpRowTemplate[0], tmpRowTemplate[1], tmpRowTemplate[2]);
		
		RowVO tmpRow = railGenerator.lastRow;
		
		// Create row description for environment
		envGenerator.generateRow(tmpRow, railTemplatePlayer.templateOverview);
		
		// Create collectible row for row
		collectibleGenerator.buildCollectibleRow(tmpRow, tmpRowTemplate);
	}
	
	/// <summary>
	/// A turn exit calls clearAfterTurn and any other exit drops only the first row. One new row is
	/// then built, which keeps the number of rows ahead steady before the character moves onto the
	/// next row.
	/// </summary>
	public void roadEndHandler(RailPiece exitPiece)
	{
		// Before road start after turn stop, clear old rows		
		if (exitPiece.type == RailPiece.PieceType.RailTurnLeft ||
		    exitPiece.type == RailPiece.PieceType.RailTurnRight)
		{
			railGenerator.clearAfterTurn();
		}
		else
		{
			railGenerator.clearFirstRow();
		}
		
		// Create another row
		buildRowWithNextTemplate(railGenerator.lastRow.midRail);
		
		// Start moving on road newly connected row
		character.travelOnRow(exitPiece.connectsToRow);
	}
	
	/// <summary>
	/// Clears for the turn and resets the template player. Two rows are built at once so the track
	/// continues from the turn piece, and the rest are spread over later frames.
	/// </summary>
	public void beginTurnHandler(RailPiece exitPiece)
	{
		// Clear old rows
		railGenerator.clearPrepareForTurn();
		
		// Reset template player
		railTemplatePlayer.resetBeforeTurn();
		
		// Prepare template structure as road was created
		// and set empty template for next row
		buildRow(exitPiece, railTemplatePlayer.nextTemplateRowAsAfterTurn);
		buildRow(railGenerator.lastRow.midRail, railTemplatePlayer.nextTemplateRowAsAfterTurnEmpty);
		
		// Create new rows with coroutine
		StartCoroutine("buildRowForTurnWithCoroutine");
	}
	
	/// <summary>
	/// Builds rowOnScreenCount + 5 rows, one per frame, to spread the work; with 10 on screen that
	/// is 15 frames.
	/// </summary>
	private IEnumerator buildRowForTurnWithCoroutine()
	{
		int i = 0;
		while(i < railGenerator.rowOnScreenCount + 5)
		{
			buildRowWithNextTemplate(railGenerator.lastRow.midRail);
			++i;
			
			yield return null;
		}
	}
	
	public void restartGame()
	{
		GAHelper.ResetGame();
		NGUIInfo.instance.ResetGame();
	}
	
	public void endGame()
	{
		GAHelper.EndGame();
		
		GAHelper.ScoreTotal();
		GAHelper.ScoreBanana();
		GAHelper.ScoreChocolate();
		GAHelper.ScoreStrawberry();
		
		// Rounds to whole seconds for stats and leaderboards, so 59.6 s is stored as 60.
		int secsElapsed = (int)Mathf.Round(TimeElapsed.timeElapsed);	 
		
		StatsProxy.SaveStats(CharacterBox.totalBoxAmount, 
			                 secsElapsed,
			                 CharacterBox.strawberryBoxAmount,
			                 CharacterBox.chocolateBoxAmount,
			                 CharacterBox.bananaBoxAmount);
		
		PlatformServiceHelper.SaveScoreToLeaderboard(CharacterBox.totalBoxAmount, 
			                                         CharacterBox.strawberryBoxAmount, 
			                                         CharacterBox.chocolateBoxAmount, 
			                                         CharacterBox.bananaBoxAmount,
			                                         secsElapsed, 
		                                             delegate(bool doContinue) {
														// The end screen opens only when the leaderboard
														// callback passes true.
														if (doContinue)	NGUIInfo.instance.EndGame();
													 }
		                                            );
	}
	
	// Tutorial methods	
	
	private void startTutorial()
	{
		// Step 1 starts polling for the first collected box.
		isInTutorial = true;
		currentTutorialStep = 1;
		StartCoroutine("tutorialCheckStep1");
	}
	
	/// <summary>
	/// Resumed steps 3 to 6 start the character here, because the RoadStartWithState branches for
	/// them do not call startGame.
	/// </summary>
	private void startTutorialFromStep3()
	{
		isInTutorial = true;
		currentTutorialStep = 3;
		StartCoroutine("tutorialCheckStep3");
		
		character.startGame(true);
	}
	
	private void startTutorialFromStep4()
	{
		isInTutorial = true;
		currentTutorialStep = 4;
		StartCoroutine("tutorialCheckStep4");
		
		character.startGame(true);
	}
	
	private void startTutorialFromStep5()
	{
		isInTutorial = true;
		currentTutorialStep = 5;
		StartCoroutine("tutorialCheckStep5");
		
		character.startGame(true);
	}
	
	private void startTutorialFromStep6()
	{
		isInTutorial = true;
		currentTutorialStep = 6;
		StartCoroutine("tutorialCheckStep6");
		
		character.startGame(true);
	}
	
	/// <summary>
	/// Shows the end text for 2.1 s and waits 0.5 s more. It then leaves tutorial mode, sets
	/// IntroGameplay so the next start is a normal one, and calls the character's startSpeed.
	/// </summary>
	private IEnumerator endTutorial()
	{
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.infoEndCoord);
		
		yield return new WaitForSeconds(2.1f);
		NGUITutorial.instance.hideInfoText();
		
		yield return new WaitForSeconds(0.5f);
		
		isInTutorial = false;
		NGUITutorial.instance.endTutorial();
		Resources.UnloadUnusedAssets();
		GameState.StateIntroGameplay();
		
		
		character.startSpeed();
	}
	
	/// <summary>
	/// Timed intro: waits 2.5 s, shows the first text for 3 s, waits 0.7 s, then shows a warning
	/// chosen by the current box type for 1.2 s. A type other than the three shown gives an empty
	/// warning.
	/// </summary>
	private IEnumerator tutorialGameStarted()
	{
		yield return new WaitForSeconds(2.5f);
		
		NGUITutorial.instance.startTutorial();
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.infoText1Coord);
		
		yield return new WaitForSeconds(3.0f);
		
		NGUITutorial.instance.hideInfoText();
		
		yield return new WaitForSeconds(0.7f);
		
		string warningString = string.Empty;
		
		if (CharacterBox.type == Collectible.Type.Banana)
		{
			warningString = NGUITutorial.instance.warning1Banana;
		}
		else if (CharacterBox.type == Collectible.Type.Chocolate)
		{
			warningString = NGUITutorial.instance.warning1Chocolate;
		}
		else if (CharacterBox.type == Collectible.Type.Strawberry)
		{
			warningString = NGUITutorial.instance.warning1Strawberry;
		}
		
		NGUITutorial.instance.showInfoText(warningString);
		
		yield return new WaitForSeconds(1.2f);
		
		NGUITutorial.instance.hideInfoText();
	}	
	
	private IEnumerator tutorialCheckStep1()
	{	
		// Read before polling, so the result text uses the type held when the step began.
		Collectible.Type oldType = CharacterBox.type;

		while (true)
		{
			yield return new WaitForSeconds(0.3f);
			
			// Checks every 0.3 s until the first box has been collected.
			if (CharacterBox.totalBoxAmount > 0)
				break;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		// The rows ahead and their collectibles are removed and the template is reset before the
		// step changes. The step is set to 2 before the eight rows are built, so those rows use
		// step-2 templates.
		railGenerator.deleteLastRowsForTutorial();
		collectibleGenerator.destroyCollectiblesOnScreen();
		railTemplatePlayer.resetTutorialTemplate();
		
		currentTutorialStep = 2;
		
		int i = 0;
		while (i < 8)
		{
			buildRowWithNextTemplate(railGenerator.lastRow.midRail);
			
			++i;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		if (oldType == Collectible.Type.Banana)
		{
			NGUITutorial.instance.showInfoText(NGUITutorial.instance.result1BananaCoord);
		}
		else if (oldType == Collectible.Type.Chocolate)
		{
			NGUITutorial.instance.showInfoText(NGUITutorial.instance.result1ChocolateCoord);
		}
		else if (oldType == Collectible.Type.Strawberry)
		{
			NGUITutorial.instance.showInfoText(NGUITutorial.instance.result1StrawberryCoord);
		}
		
		// Step 2 starts polling at once, while the result and second texts are still on screen.
		StartCoroutine("tutorialCheckStep2");
		
		yield return new WaitForSeconds(2.0f);
		
		NGUITutorial.instance.hideInfoText();
		
		yield return new WaitForSeconds(0.7f);
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.infoText2Coord);
		
		yield return new WaitForSeconds(1.5f);
		
		NGUITutorial.instance.hideInfoText();		
	}
	
	private IEnumerator tutorialCheckStep2()
	{	
		while (true)
		{
			yield return new WaitForSeconds(0.3f);
			
			// More than 1 means a second box has been collected.
			if (CharacterBox.totalBoxAmount > 1)
				break;
		}
		
		yield return new WaitForSeconds(0.5f);
		
		railGenerator.deleteLastRowsForTutorial();
		collectibleGenerator.destroyCollectiblesOnScreen();
		railTemplatePlayer.resetTutorialTemplate();
		
		currentTutorialStep = 3;
		
		int i = 0;
		while (i < 8)
		{
			buildRowWithNextTemplate(railGenerator.lastRow.midRail);
			
			++i;
		}
		
		StartCoroutine("tutorialCheckStep3");
	}
	
	private IEnumerator tutorialStep3Text()
	{
		yield return new WaitForSeconds(1.0f);
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.infoText3Coord);
		
		yield return new WaitForSeconds(3.0f);
		
		NGUITutorial.instance.hideInfoText();
	}
	
	/// <summary>
	/// Counts three jumps. A row whose three pieces are all empty marks the start of a jump, and
	/// the next row with any non-empty piece counts as a landing. Only leftRail is null-checked, so
	/// the middle and right pieces are expected to be set whenever the left one is.
	/// </summary>
	private IEnumerator tutorialCheckStep3()
	{
		StartCoroutine("tutorialStep3Text");
		
		bool isJumping = false;
		int rowCount = 0;
		
		while (rowCount < 3)
		{
			RowVO tmp = character.currentRow;
			
			if (tmp  != null && tmp.leftRail != null)
			{
				if (!isJumping)
				{
					if (tmp.leftRail.type 	== RailPiece.PieceType.RailEmpty
					    && tmp.midRail.type == RailPiece.PieceType.RailEmpty
						&& tmp.rightRail.type == RailPiece.PieceType.RailEmpty)
					{
						isJumping = true;
					}
				}

				else
				{
					if (tmp.leftRail.type != RailPiece.PieceType.RailEmpty
					    || tmp.midRail.type != RailPiece.PieceType.RailEmpty
					    || tmp.rightRail.type != RailPiece.PieceType.RailEmpty)
					{
						++rowCount;
						isJumping = false;
					}
				}
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		
		currentTutorialStep = 4;
		StartCoroutine("tutorialCheckStep4");
	}
	
	/// <summary>
	/// Waits until the character is on a piece, then until that piece holds a tunnel-begin
	/// obstacle, then until the character is on a piece with no obstacle, checking every 0.3 s.
	/// </summary>
	private IEnumerator tutorialCheckStep4()
	{
		StartCoroutine("tutorialStep4Text");
		
		while (true)
		{
			if (character.currentRow != null
			    && character.getRailPieceThatCharacterIsOn(character.currentRow) != null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		
		yield return new WaitForSeconds(0.3f);
		
		while (true)
		{
			if (character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle != null
			    && character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle.type == Obstacle.Type.TunnelBegin)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);
		}
		
		yield return new WaitForSeconds(0.3f);
		
		while (true)
		{
			if (character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle == null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);	
		}
		
		yield return new WaitForSeconds(0.3f);
		
		currentTutorialStep = 5;
		StartCoroutine("tutorialCheckStep5");
	}
	
	private IEnumerator tutorialStep4Text()
	{
		yield return new WaitForSeconds(1.0f);
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.tutorial4Text);
		
		yield return new WaitForSeconds(3.0f);
		
		NGUITutorial.instance.hideInfoText();
	}
	
	/// <summary>
	/// Same three waits as step 4, but for a tree obstacle.
	/// </summary>
	private IEnumerator tutorialCheckStep5()
	{
		StartCoroutine("tutorialStep5Text");
		
		while (true)
		{
			if (character.currentRow != null
			    && character.getRailPieceThatCharacterIsOn(character.currentRow) != null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);
		}	
		
		yield return new WaitForSeconds(0.3f);		
	
		while (true)
		{
			if (character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle != null
			    && character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle.type == Obstacle.Type.Tree)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);	
		}

		yield return new WaitForSeconds(0.3f);
		
		while (true)
		{
			if (character.getRailPieceThatCharacterIsOn(character.currentRow).obstacle == null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);	
		}
		
		yield return new WaitForSeconds(0.3f);
		
		// The step is set to 0 while eight normal rows are built between steps 5 and 6, and step 6
		// starts only after that.
		currentTutorialStep = 0;
		
		int i = 0;
		while (i < 8)
		{
			buildRowWithNextTemplate(railGenerator.lastRow.midRail);
			
			++i;
		}
		
		yield return new WaitForSeconds(0.3f);
		
		currentTutorialStep = 6;
		StartCoroutine("tutorialCheckStep6");
	}
	
	private IEnumerator tutorialStep5Text()
	{
		yield return new WaitForSeconds(1.0f);
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.tutorial5Text);
		
		yield return new WaitForSeconds(3.0f);
		
		NGUITutorial.instance.hideInfoText();
	}
	
	/// <summary>
	/// Unlike steps 4 and 5, this step checks the row's middle piece rather than the piece under
	/// the character, waiting for a chicken to appear and then for it to clear.
	/// </summary>
	private IEnumerator tutorialCheckStep6()
	{
		StartCoroutine("tutorialStep6Text");
		
		while (true)
		{
			if (character.currentRow != null
			    && character.currentRow.midRail != null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);
		}	
		
		yield return new WaitForSeconds(0.3f);		
	
		while (true)
		{
			if (character.currentRow.midRail.obstacle != null
			    && character.currentRow.midRail.obstacle.type == Obstacle.Type.Chicken)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);	
		}

		yield return new WaitForSeconds(0.3f);
		
		while (true)
		{
			if (character.currentRow.midRail.obstacle == null)
			{
				break;
			}
			
			yield return new WaitForSeconds(0.3f);	
		}
		
		yield return new WaitForSeconds(0.3f);
		
		// The step is set to 0 for eight normal rows and stays 0 after endTutorial.
		currentTutorialStep = 0;
		
		int i = 0;
		while (i < 8)
		{
			buildRowWithNextTemplate(railGenerator.lastRow.midRail);
			
			++i;
		}
		
		yield return new WaitForSeconds(0.3f);
		
		StartCoroutine("endTutorial");
	}
	
	private IEnumerator tutorialStep6Text()
	{
		yield return new WaitForSeconds(1.0f);
		
		NGUITutorial.instance.showInfoText(NGUITutorial.instance.tutorial6Text);
		
		yield return new WaitForSeconds(3.0f);
		
		NGUITutorial.instance.hideInfoText();
	}
	
	/// <summary>
	/// Shows the hint for the current step. Steps 1 and 6 show a right arrow only when the
	/// character is not already in the right lane; step 3 points up, steps 4 and 5 point down, and
	/// step 2 or 0 shows nothing.
	/// </summary>
	public void fireEvent()
	{	
		if (currentTutorialStep == 1)
		{
			if (character.currentLane != RailPiece.PieceLane.Right)
			{
				NGUITutorial.instance.showArrow(NGUITutorial.Direction.Right);
			}
		}
		
		else if (currentTutorialStep == 3)
		{
			NGUITutorial.instance.showArrowUp();
		}
		
		else if (currentTutorialStep == 4 || currentTutorialStep == 5)
		{
			NGUITutorial.instance.showArrowDown();
		}
		
		else if (currentTutorialStep == 6)
		{
			if (character.currentLane != RailPiece.PieceLane.Right)
			{
				NGUITutorial.instance.showArrow(NGUITutorial.Direction.Right);
			}
		}
	}
}
