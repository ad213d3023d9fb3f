/*
 * Plays whole game sessions through Play, one test for each job of the game. Each test checks the
 * outcome in the game's static state, the labels and active objects, the stub services' log lines,
 * and the in-memory leaderboard and achievement progress. A Play can take a seed, a control
 * scheme, or the data folder of an earlier Play, so that saved settings and files carry over. Time
 * moves with Wait and Until. Until takes a condition, a time limit and an optional action run
 * while waiting, and returns whether the condition came true; Until(() => false, n, action) is
 * therefore a timed wait that keeps running the action.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// One test for each of the game's jobs, through the scenes as player/ builds them.
public class JobTests
{
	/// <summary>
	/// True when any object of that name is active, so an inactive object with the same name
	/// doesn't hide an active one.
	/// </summary>
	static bool Active(string name) { return Host.allObjects.Any(go => go.name == name && go.activeInHierarchy); }

	/// <summary>
	/// Waits up to 120 for the result scene and its restart button. No steering action is passed,
	/// so nothing dodges while it waits.
	/// </summary>
	static void Die(Play p)
	{
		Assert.True(p.Until(() => p.Scene == "result" && p.Buttons.Contains("ResultRestart"), 120));
	}

	/// <summary>
	/// Hands a newly made collectible straight to the box without placing it on the track. It then
	/// clears the collectible whether or not it was taken, and returns the box's answer.
	/// </summary>
	static bool Collect(Collectible.Type type)
	{
		Collectible c = RuleTests.Make(type);
		bool taken = CharacterBox.shared.collect(c);
		c.clear();
		return taken;
	}

	// A jump given during a box change waits for its end.
	static void JumpDuringABoxChange(Play p, Action jump)
	{
		// Collects the box's own flavour until the total grows, which starts a box change.
		// Controls must lock within 2; the jump must leave the state at Running, and must show as
		// Jumping once controls unlock within 3.
		p.Wait(1);
		int boxes = CharacterBox.totalBoxAmount;
		while (CharacterBox.totalBoxAmount == boxes) Collect(CharacterBox.type);
		Assert.True(p.Until(() => ControlsBase.isControlsLocked, 2));
		jump();
		Assert.Equal(Character.State.Running, Character.shared.currentState);
		Assert.True(p.Until(() => !ControlsBase.isControlsLocked, 3));
		Assert.Equal(Character.State.Jumping, Character.shared.currentState);
	}

	[Fact]
	public void StartShowsTheTutorialStartScreenThenTheMenuAfterMenuFromPause()
	{
		using (Play p = new Play())
		{
			p.Wait(2);
			// Without StartWithoutTutorial the session opens on the tutorial intro at step 1. The
			// music plays, the fader's alpha is below 1, at least 13 rows are built and the camera
			// is parented to the character.
			Assert.Equal("gameplay", p.Scene);
			Assert.True(Active("Start"));
			Assert.Equal(new[] { "StartButton", "StartMenu" }, p.Buttons);
			Assert.Equal(GameState.State.IntroTutorial, GameState.GetState());
			Assert.Equal(1, GameAI.currentTutorialStep);
			Assert.True(p.Find<AudioSource>("gameMusic").isPlaying);
			Assert.True(p.Find<UISprite>("FaderSprite").color.a < 1);
			Assert.True(RailModel.shared.rowModel.instancesOnStage.Count >= 13);
			Assert.Equal(Character.shared.transform, Camera.main.transform.parent);

			// Goes from the start screen into play, then through pause, menu and confirm. The
			// start screen must be gone once the menu opens.
			p.Tap("StartButton");
			Assert.True(p.Until(() => p.Buttons.Contains("PauseButton"), 6));
			p.Tap("PauseButton");
			p.Wait(0.5f);
			p.Tap("PauseMenu");
			p.Tap("ConfirmYes");
			Assert.True(p.Until(() => Active("Menu"), 3));
			Assert.False(Active("Start"));
		}
	}

	[Fact]
	public void RunStartsTheCharacterHudAndControlsThenStepsUpSpeedToDeathtraps()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			float first = Character.shared.speed;
			// a wrong fruit while the HUD slides in moves the bar and leaves the slide going
			Collect(CharacterBox.type == Collectible.Type.Banana ? Collectible.Type.Strawberry : Collectible.Type.Banana);
			Assert.True(p.Until(() => NGUIInfo.instance.topAnchorY == 0 && NGUIInfo.instance.bottomAnchorY == 0, 3));
			Assert.False(ControlsBase.disableCharacterControls);
			// Steers until deathtraps become available, within 40. By then the speed has stepped
			// up from its first value to 0.07, to 3 decimals.
			Assert.True(p.Until(() => Character.shared.railTemplatePlayer.isDeathtrapAvaliable, 40, p.Steer));
			Assert.Equal(0.07f, Character.shared.speed, 3);
			Assert.True(first < Character.shared.speed);
		}
	}

	[Fact]
	public void TrackRecyclesRowsBehindAndRebuildsAfterATurn()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			int firstRow = Character.shared.currentRow.rowID;
			Quaternion sky = p.Find<Transform>("SkyDome").rotation;
			bool turned = false;
			// Drives until a turn piece has been passed and the character stands on a row whose
			// middle rail isn't a gap. More than 6 rows must have gone by.
			Assert.True(p.Until(() => turned && Character.shared.currentRow.midRail.type != RailPiece.PieceType.RailEmpty, 45, () =>
			{
				p.Steer();
				RailPiece on = Character.shared.getRailPieceThatCharacterIsOn(Character.shared.currentRow);
				turned |= on.type == RailPiece.PieceType.RailTurnLeft || on.type == RailPiece.PieceType.RailTurnRight;
			}));
			Assert.True(Character.shared.currentRow.rowID > firstRow + 6);
			// the sky, ground and rainbows turn back as the character turns, so they keep their place in the world
			Assert.True(Quaternion.Angle(sky, p.Find<Transform>("SkyDome").rotation) < 1);
			// Recycling keeps between 8 and 40 rows on stage. The 8 rows from the current one on
			// must all be linked through Play.Next.
			Assert.InRange(RailModel.shared.rowModel.instancesOnStage.Count, 8, 40);
			RowVO row = Character.shared.currentRow;
			for (int i = 0; i < 8; i++, row = Play.Next(row)) Assert.NotNull(row);
			Assert.NotEmpty(EnviromentModel.shared.containerModel.instancesOnStage);
		}
	}

	[Fact]
	public void SteerWithKeysSwipesTiltAndMouse()
	{
		using (Play p = new Play())
		{
			p.StartWithoutTutorial();
			// Keyboard: the arrows and D both change lane, checked 0.3 later. Up jumps at once,
			// and Down a second later dodges.
			p.Key("LeftArrow"); p.Wait(0.3f);
			Assert.Equal(RailPiece.PieceLane.Left, Character.shared.currentLane);
			p.Key("D"); p.Wait(0.3f);
			Assert.Equal(RailPiece.PieceLane.Mid, Character.shared.currentLane);
			p.Key("UpArrow");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
			p.Wait(1);
			p.Key("DownArrow");
			Assert.Equal(Character.State.Dodging, Character.shared.currentState);
		}
		using (Play p = new Play(controls: "touch"))
		{
			p.StartWithoutTutorial();
			// Touch: a 200-pixel swipe right changes lane, and swipe 0 200 jumps.
			p.Run("swipe 200 0"); p.Wait(0.3f);
			Assert.Equal(RailPiece.PieceLane.Right, Character.shared.currentLane);
			p.Run("swipe 0 200");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
		}
		using (Play p = new Play(controls: "tilt"))
		{
			p.StartWithoutTutorial();
			// Tilt -0.35 moves to the left lane within 0.5, and a swipe still jumps. The check
			// that a jump waits out the box change runs for tilt and again for mouse.
			p.Run("tilt -0.35"); p.Wait(0.5f);
			Assert.Equal(RailPiece.PieceLane.Left, Character.shared.currentLane);
			p.Run("swipe 0 200");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
			JumpDuringABoxChange(p, () => p.Run("swipe 0 200"));
		}
		using (Play p = new Play(controls: "mouse"))
		{
			p.StartWithoutTutorial();
			// A mouse at x 640 moves the character to the right lane.
			p.Run("mouse 640 500"); p.Wait(0.5f);
			Assert.Equal(RailPiece.PieceLane.Right, Character.shared.currentLane);
			p.Key("UpArrow");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
			JumpDuringABoxChange(p, () => p.Key("UpArrow"));
		}
	}

	[Fact]
	public void FullBoxCountsChangesFlavourAndTheFruitAheadAndCarriesOutInputGivenDuringTheChange()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			Collectible.Type first = CharacterBox.type;
			// Steers to the first full box. The count for the starting flavour and BoxCountLabel
			// must both read 1, and controls must be locked for the change.
			Assert.True(p.Until(() => CharacterBox.totalBoxAmount == 1, 40, p.Steer));
			Assert.Equal(1, first == Collectible.Type.Strawberry ? CharacterBox.strawberryBoxAmount : first == Collectible.Type.Banana ? CharacterBox.bananaBoxAmount : CharacterBox.chocolateBoxAmount);
			Assert.Equal("1", p.Label("BoxCountLabel"));
			Assert.True(ControlsBase.isControlsLocked);
			RailPiece.PieceLane lane = Character.shared.currentLane;
			// A lane change pressed during the lock does nothing at once. It is carried out within
			// 0.3 after the unlock, and by then the flavour has changed too.
			p.Key(lane == RailPiece.PieceLane.Left ? "RightArrow" : "LeftArrow");
			Assert.Equal(lane, Character.shared.currentLane);
			Assert.True(p.Until(() => !ControlsBase.isControlsLocked, 3));
			p.Wait(0.3f);
			Assert.NotEqual(lane, Character.shared.currentLane);
			Assert.NotEqual(first, CharacterBox.type);
			Vector3 at = Character.shared.transform.position;
			// No fruit of the old flavour may lie more than 14 units from the character; nearer
			// ones may remain.
			Assert.DoesNotContain(RailModel.shared.getCollectiblesOnScreen(first),
				c => Vector3.Distance(c.transform.position, at) > 14);
		}
	}

	[Fact]
	public void PowerupsShowTheirIconsAndDoTheirWork()
	{
		using (Play p = new Play())
		{
			p.StartWithoutTutorial();
			// Fails the test if the box refuses the powerup.
			void Take(Collectible.Type type) { Assert.True(Collect(type)); }
			float speed = Character.shared.speed;
			Take(Collectible.Type.Heart);
			Assert.Equal(1, CharacterBox.life);
			Assert.Equal("1", p.Label("HeartCount"));
			Take(Collectible.Type.Electric);
			Assert.True(Character.shared.isInvincible);
			Assert.True(Character.shared.speed > speed);
			Take(Collectible.Type.Magnet);
			Collectible near = RailModel.shared.requestCollectible(CharacterBox.type).GetComponent<Collectible>();
			// Puts a fruit of the current flavour 4 units ahead, on the next row's middle rail and
			// in that rail's collectibles list. The magnet must mark it as pulled within 0.1.
			near.parentRailPiece = Play.Next(Character.shared.currentRow).midRail;
			near.parentRailPiece.collectibles.Add(near);
			near.transform.position = Character.shared.characterView.transform.position + Vector3.forward * 4;
			p.Wait(0.1f);
			Assert.True(near.isPulled);
			Assert.True(Active("IconHeart") && Active("IconElectric") && Active("IconMagnet"));
			// The electric and its icon must end within 8, then the magnet icon within a further
			// 3, with steering throughout.
			Assert.True(p.Until(() => !Active("IconElectric") && !Character.shared.isInvincible, 8, p.Steer));
			Assert.True(p.Until(() => !Active("IconMagnet"), 3, p.Steer));
			speed = Character.shared.speed;
			Take(Collectible.Type.Turtle);
			Assert.True(Character.shared.speed < speed);
			// The turtle lowers the speed. Within 8 its icon goes and the speed is back to at
			// least the value before.
			Assert.True(p.Until(() => !Active("IconTurtle") && Character.shared.speed >= speed, 8, p.Steer));
			// an electric that ends while a full box changes leaves the run's speed, not the boosted one
			Assert.True(p.Until(() => Character.shared.speed > speed, 5, p.Steer));
			// The baseline is the speed after it has risen past the pre-turtle value.
			speed = Character.shared.speed;
			Take(Collectible.Type.Electric);
			// Steers for 4.8 with the electric on, then fills a box so that the change begins.
			// Once controls unlock and the electric is off, the speed 0.3 later must equal the
			// baseline exactly.
			p.Until(() => false, 4.8f, p.Steer);
			int boxes = CharacterBox.totalBoxAmount;
			while (CharacterBox.totalBoxAmount == boxes) Take(CharacterBox.type);
			Assert.True(p.Until(() => !ControlsBase.isControlsLocked && !Character.shared.isInvincible, 3, p.Steer));
			p.Until(() => false, 0.3f, p.Steer);
			Assert.Equal(speed, Character.shared.speed);
			// a second turtle before the first ends: the slow-down and its icon last until the second ends
			Take(Collectible.Type.Turtle);
			// The second turtle comes 3 after the first. The check runs 6.3 after the first and
			// 3.3 after the second, and needs the slow-down and its icon still on.
			p.Until(() => false, 3, p.Steer);
			Take(Collectible.Type.Turtle);
			p.Until(() => false, 3.3f, p.Steer);
			Assert.True(p.Find<CharacterTurtle>("Character").isSlowed && Active("IconTurtle"));
		}
	}

	[Fact]
	public void HitsEndTheRunOrWithALifeContinueFromTheNextSafeRow()
	{
		using (Play p = new Play(seed: 1))
		{
			p.StartWithoutTutorial();
			// With one life, the first death is followed within 4 by running again. The character
			// must have no life left, be on a different row and not stand over a gap; the next hit
			// ends the run.
			CharacterBox.life = 1;
			Assert.True(p.Until(() => Character.shared.currentState == Character.State.Dead, 60));
			RowVO deadOn = Character.shared.currentRow;
			Assert.True(p.Until(() => Character.shared.currentState == Character.State.Running, 4));
			Assert.Equal(0, CharacterBox.life);
			Assert.NotEqual(RailPiece.PieceType.RailEmpty, Character.shared.getRailPieceThatCharacterIsOn(Character.shared.currentRow).type);
			Assert.NotSame(deadOn, Character.shared.currentRow);
			Die(p);
			// This is the log line the GameAnalytics stub writes for the event.
			Assert.Contains("GA event: Obstacle:CollideChicken", p.Log);
		}
	}

	// A run that collects at least one box, then stops steering and ends.
	static int RunToTheEnd(Play p)
	{
		// Steering stops once a box is made, so the run must end by itself within 60.
		Assert.True(p.Until(() => CharacterBox.totalBoxAmount >= 1, 40, p.Steer));
		Assert.True(p.Until(() => Character.shared.currentState == Character.State.Dead, 60));
		return CharacterBox.totalBoxAmount;
	}

	[Fact]
	public void EndOfRunSavesStatsReportsScoresAndOpensTheResult()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			int boxes = RunToTheEnd(p);
			// At the end the top HUD anchor slides beyond 100 before the scene turns to result.
			Assert.True(p.Until(() => NGUIInfo.instance.topAnchorY > 100, 10));
			// no tap reaches the result scene before its screens are set up
			Assert.True(p.Until(() => p.Scene == "result", 10));
			Assert.DoesNotContain("SettingsTutorial", p.Buttons);
			Die(p);
			// After one run, the total and best boxes both equal this run's boxes, and the total
			// time is the elapsed seconds rounded.
			Assert.Equal(boxes, StatsProxy.GetTotalBox());
			Assert.Equal(boxes, StatsProxy.GetBestBox());
			Assert.Equal(Mathf.RoundToInt(TimeElapsed.timeElapsed), StatsProxy.GetTotalTime());
			PlayGamesPlatform.Instance.ShowLeaderboardUI();
			// The leaderboard stub logs each board as its id, then each player's display name and
			// best score.
			Assert.Contains("Leaderboard LEADERBOARD_ID_TOTAL: Ayşe " + boxes, p.Log);
			// Progress is a percentage of the goal in the id: boxes out of 100 gives boxes
			// percent, so 3 boxes give 3.
			Assert.Equal(boxes, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_100"), 3);
		}
	}

	[Fact]
	public void ResultShowsTimeBoxesAndRatingAndItsButtonsWork()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			int boxes = RunToTheEnd(p);
			Die(p);
			// The line expects 0 minutes, so it holds only for a run shorter than a minute.
			Assert.Equal("0 dk " + TimeElapsed.timeElapsedSecondText + " sn oynadın", p.Label("ResultTime"));
			Assert.True(p.Until(() => p.Label("ResultBoxes") == boxes.ToString(), 3));
			// Fewer than 2 boxes gets the first rating text; 2 or more gets the second.
			Assert.Equal(boxes < 2 ? "DAHA İYİSİNİ YAPABİLİRSİN!" : "HİÇ FENA DEĞİL!", p.Label("ResultRating"));
			p.Tap("ResultMenu");
			Assert.True(p.Until(() => p.Buttons.Contains("MenuClose"), 1));
			p.Tap("MenuClose");
			Assert.True(p.Until(() => !Active("Menu"), 1));
			p.Tap("ResultChallenge");
			// A duel sent from the result screen shows a notice, which must be dismissed before
			// the restart tap.
			Assert.True(p.Until(() => p.Label("NotificationText") == "Düello gönderildi", 2));
			p.Tap("NotificationContinue");
			p.Tap("ResultRestart");
			Assert.True(p.Until(() => p.Scene == "gameplay" && Character.shared.speed > 0, 8));
		}
	}

	[Fact]
	public void PauseStopsTheRunSwitchesSoundAndAsksBeforeRestart()
	{
		using (Play p = new Play())
		{
			p.StartWithoutTutorial();
			p.Wait(1);
			p.Tap("PauseButton");
			Vector3 at = Character.shared.transform.position;
			// the fruit come in last, after the splashes
			p.Wait(0.05f);
			Assert.True(p.Find<UISprite>("PauseSplash1").color.a > 0);
			Assert.Equal(0, p.Find<UISprite>("PauseChocolate").color.a + p.Find<UISprite>("PauseStrawberry").color.a);
			p.Wait(0.95f);
			// After a second of pause the character hasn't moved. Once continued, it has moved 0.2
			// later.
			Assert.Equal(at, Character.shared.transform.position);
			p.Tap("PauseSound");
			p.Tap("PauseMusic");
			// PauseSound saves soundDisabled as 1, and PauseMusic mutes the game music at once.
			Assert.Equal(1, PlayerPrefs.GetInt("soundDisabled"));
			Assert.True(p.Find<AudioSource>("gameMusic").mute);
			p.Tap("PauseContinue");
			p.Wait(0.2f);
			Assert.NotEqual(at, Character.shared.transform.position);
			// The pause command opens the same pause screen as the button.
			p.Run("pause");
			Assert.True(Active("Pause"));
			p.Tap("PauseRestart");
			// Restart asks first: the confirm shows No and hides Continue, and No brings Continue
			// back.
			Assert.Contains("ConfirmNo", p.Buttons);
			Assert.DoesNotContain("PauseContinue", p.Buttons);
			p.Tap("ConfirmNo");
			Assert.Contains("PauseContinue", p.Buttons);
			p.Tap("PauseRestart");
			p.Tap("ConfirmYes");
			Assert.True(p.Until(() => p.Scene == "gameplay" && Character.shared.speed > 0 && !Active("Pause"), 8));
			Assert.Contains("GA event: ResetGame", p.Log);
		}
	}

	[Fact]
	public void MenuOpensStatsWithTotalsAndBestsAndCloses()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			int boxes = RunToTheEnd(p);
			Die(p);
			p.Tap("ResultMenu");
			p.Wait(1);
			p.Tap("MenuStats");
			p.Wait(1);
			Assert.Equal(boxes.ToString(), p.Label("TotalTotal"));
			Assert.Equal(boxes.ToString(), p.Label("BestTotal"));
			int seconds = StatsProxy.GetTotalTime();
			// The time format: 42 s gives "42sn", and 75 s gives "1dk 15sn".
			Assert.Equal(seconds < 60 ? seconds + "sn" : seconds / 60 + "dk " + seconds % 60 + "sn", p.Label("TotalTime"));
			p.Tap("StatsClose");
			p.Wait(1);
			Assert.False(Active("Stats"));
			p.Tap("MenuClose");
			p.Wait(1);
			Assert.False(Active("Menu"));
			Assert.Contains("ResultRestart", p.Buttons);
		}
	}

	[Fact]
	public void SettingsSwitchSoundMusicAndTutorialAndScrollTheTerms()
	{
		string data;
		using (Play p = new Play())
		{
			// data is the folder this session saves to, the one the achievement test checks for
			// achievement_helper.dat. The second session below reuses it.
			data = p.data;
			p.Wait(1);
			p.Tap("StartMenu"); p.Wait(1);
			p.Tap("MenuSettings"); p.Wait(1);
			p.Tap("SettingsSound");
			p.Tap("SettingsMusic");
			Assert.False(Active("SettingsSoundOn"));
			Assert.True(SoundController.isSoundDisabled);
			// The tutorial switch toggles the state: the first tap gives Gameplay and the second
			// gives Tutorial, which is still set after closing and reopening.
			p.Tap("SettingsTutorial");
			Assert.Equal(GameState.State.Gameplay, GameState.GetState());
			p.Tap("SettingsTutorial");
			p.Tap("SettingsClose"); p.Wait(1);
			p.Tap("MenuSettings"); p.Wait(1);
			Assert.Equal(GameState.State.Tutorial, GameState.GetState());
			Assert.True(Active("SettingsTutorialOn"));
			p.Tap("SettingsTerms"); p.Wait(1);
			Transform text = p.Find<Transform>("TermsContainer");
			// A drag of 300 gives empty output. The text moves to 265 and then to 446, so the
			// second drag of 300 moves it only 181 further.
			Assert.Equal("", p.Run("drag TermsSlider 300"));
			Assert.Equal(265, text.localPosition.y, 1);
			p.Run("drag TermsSlider 300");
			Assert.Equal(446, text.localPosition.y, 1);
			p.Tap("TermsClose"); p.Wait(1);
			Assert.Contains("SettingsClose", p.Buttons);
		}
		using (Play p = new Play(data: data))
		{
			p.Wait(1);
			// With the same data, SoundController.Awake reads the saved flags, so the music and an
			// effect source both start muted.
			Assert.True(SoundController.isSoundDisabled && p.Find<AudioSource>("gameMusic").mute);
			Assert.True(p.Find<AudioSource>("jump").mute);
		}
	}

	[Fact]
	public void TutorialRunsItsSixStepsRetriesAFallAndEndsInNormalPlay()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			p.Tap("StartButton");
			// each step, with the obstacles that it brings
			var steps = new Dictionary<int, HashSet<Obstacle.Type>>();
			var texts = new List<string>();
			// Files the type of each active obstacle on the character's row under the current
			// step, and keeps each change of the tutorial text.
			Action record = () =>
			{
				if (!steps.ContainsKey(GameAI.currentTutorialStep)) steps[GameAI.currentTutorialStep] = new HashSet<Obstacle.Type>();
				RowVO row = Character.shared.currentRow;
				if (row != null && row.leftRail != null)
					for (int l = 0; l < 3; l++)
					{
						Obstacle o = Play.Lane(row, l).obstacle;
						if (o != null && !o.inactive) steps[GameAI.currentTutorialStep].Add(o.type);
					}
				if (texts.Count == 0 || texts[texts.Count - 1] != p.Label("TutorialText")) texts.Add(p.Label("TutorialText"));
			};
			// past the collecting steps, a new player: goes right when the arrow shows it (unless missing it), jumps or dodges
			// as the arrow showed when the gap or obstacle comes, and leaves a lane that ends in a gap it was not told to jump
			bool heed = true;
			// told holds the key the up arrow last showed, until it is used.
			string told = null;
			Action player = () =>
			{
				Character c = Character.shared;
				GameObject arrowUp = NGUITutorial.instance.arrowUp;
				if (heed && NGUITutorial.instance.arrowRight.activeSelf && c.currentLane != RailPiece.PieceLane.Right) p.Key("RightArrow");
				// An arrow with positive x scale means jump; anything else means dodge.
				if (arrowUp.activeSelf) told = arrowUp.transform.localScale.x > 0 ? "UpArrow" : "DownArrow";
				RowVO next = Play.Next(c.currentRow);
				// Turns the lane into the 0 to 2 index that Play.Lane takes, as record's loop
				// uses.
				int lane = (int)c.currentLane - 1;
				if (next != null && next.leftRail != null && c.currentState == Character.State.Running)
				{
					// If the lane ahead is a gap and no jump was told, the player goes left when a
					// left lane exists and isn't a gap, otherwise right.
					RailPiece ahead = Play.Lane(next, lane);
					if (ahead.type == RailPiece.PieceType.RailEmpty && told != "UpArrow")
						p.Key(lane > 0 && Play.Lane(next, lane - 1).type != RailPiece.PieceType.RailEmpty ? "LeftArrow" : "RightArrow");
					else if (told != null && (ahead.type == RailPiece.PieceType.RailEmpty || ahead.obstacle != null && ahead.obstacle.shouldDodge)
						&& Vector3.Distance(c.transform.position, next.container.transform.position) < 3f)
					{
						// Presses the told key once the next row is within 3 units, then clears it
						// so it fires once.
						p.Key(told);
						told = null;
					}
				}
				record();
			};
			// The steps before 3 need only plain steering.
			Assert.True(p.Until(() => GameAI.currentTutorialStep == 3, 60, () => { p.Steer(); record(); }));
			Character first = Character.shared;
			Assert.True(p.Until(() => GameAI.currentTutorialStep == 6, 60, player));
			// a restart asked for in the pause screen and cancelled leaves the step
			p.Tap("PauseButton");
			p.Tap("PauseRestart");
			p.Tap("ConfirmNo");
			p.Tap("PauseContinue");
			Assert.Equal(6, GameAI.currentTutorialStep);
			// With heed off, the player ignores the right arrow at step 6. The wait ends when a
			// new Character object replaces the first, and the step must still be 6.
			heed = false;
			Assert.True(p.Until(() => !ReferenceEquals(first, Character.shared) && Character.shared, 30, player));
			Assert.Equal(6, GameAI.currentTutorialStep);
			heed = true;
			Character retry = Character.shared;
			Assert.True(p.Until(() => p.Label("TutorialText") == "Artık hazırsın, oyun başlasın!", 60, player));
			// The character must be the same one after the heeded retry, so there was no further
			// fall.
			Assert.Same(retry, Character.shared);
			Assert.Equal(new[] { 0, 1, 2, 3, 4, 5, 6 }, steps.Keys.OrderBy(s => s));
			Assert.Contains(Obstacle.Type.Tunnel, steps[4]);
			Assert.Equal(new[] { Obstacle.Type.Tree }, steps[5]);
			Assert.Equal(new[] { Obstacle.Type.Chicken }, steps[6]);
			Assert.Contains("Çarptın, daha dikkatli olmalısın.", texts);
			Assert.Contains("Yaşasın, bir kutu çikolatalı süt yaptın!", texts);
			Assert.Contains("Boşluklara dikkat! Zıpla!", texts);
			Assert.Contains("Tavuk geliyor! Sağa kaç!", texts);
			// After the last text, within 4 the game moves to IntroGameplay at step 0 with both
			// arrows hidden.
			Assert.True(p.Until(() => GameState.GetState() == GameState.State.IntroGameplay, 4, p.Steer));
			Assert.Equal(0, GameAI.currentTutorialStep);
			Assert.False(NGUITutorial.instance.arrowRight.activeSelf || NGUITutorial.instance.arrowUp.activeSelf);
		}
	}

	/// <summary>
	/// Compares the own score with the rival's: more is a win, fewer a loss, equal a tie.
	/// </summary>
	static string Outcome(int own, int rival) { return own > rival ? "Kazandın!" : own < rival ? "Kaybettin!" : "Berabere!"; }

	// The rival's duel opens; it is played, finished, and its result closed.
	static int PlayDuel(Play p, string rival, int rivalScore)
	{
		// Checks the rival's name and score, plays with steering for up to 120 until the result
		// shows, checks it against the own boxes, and closes back to the start screen.
		Assert.True(p.Until(() => Active("ChallengeStart"), 5));
		Assert.Equal(rival, p.Label("ChallengeStartName"));
		Assert.Equal(rivalScore + " kutu süt", p.Label("ChallengeStartScore"));
		Assert.True(p.Until(() => Active("ChallengeResult") && p.Label("ChallengeResultText") != "", 120, p.Steer));
		int own = CharacterBox.totalBoxAmount;
		Assert.Equal(Outcome(own, rivalScore), p.Label("ChallengeResultText"));
		p.Tap("ChallengeResultClose");
		Assert.True(p.Until(() => Active("Start"), 5));
		return own;
	}

	[Fact]
	public void DuelIsPlayedSentAcceptedFinishedAndBothSeeWhoWon()
	{
		using (Play p = new Play(seed: 3))
		{
			// Ayşe: an empty inbox, a duel from the result screen with her score, then one from the menu that she plays first
			p.StartWithoutTutorial();
			int boxes = RunToTheEnd(p);
			Die(p);
			p.Tap("ResultMenu"); p.Wait(1);
			p.Tap("MenuInbox"); p.Wait(1);
			Assert.Contains("MenuChallenge", p.Buttons);
			p.Tap("MenuClose"); p.Wait(1);
			p.Tap("ResultChallenge");
			Assert.True(p.Until(() => p.Label("NotificationText") == "Düello gönderildi", 2));
			p.Tap("NotificationContinue");
			p.Tap("ResultMenu");
			// MenuChallenge starts a second duel, which opens straight away and is played without
			// steering, then sent.
			p.Tap("MenuChallenge");
			// the notice shown while the last one still fades out stays until the duel opens
			Assert.True(p.Until(() => p.Scene == "gameplay" || !Active("Notification"), 3));
			Assert.Equal("gameplay", p.Scene);
			Assert.True(p.Until(() => Active("ChallengeStart"), 5));
			Assert.Equal("Mehmet", p.Label("ChallengeStartName"));
			Assert.True(p.Until(() => p.Label("NotificationText") == "Düello gönderildi", 90));
			p.Tap("NotificationContinue");
			Assert.True(p.Until(() => p.Scene == "gameplay" && Active("Start"), 5));
			p.Tap("StartMenu");
			Assert.True(p.Until(() => p.Buttons.Contains("MenuClose"), 2));
			p.Tap("MenuClose");

			// Mehmet: the sign-in opens the older duel, the inbox the other
			p.Run("player mehmet");
			// The second roster player plays the first duel against the result-screen score. The
			// second duel's rival score is 0, since that run had no steering.
			int first = PlayDuel(p, "Ayşe", boxes);
			p.Tap("StartMenu"); p.Wait(1);
			p.Tap("MenuInbox");
			int second = PlayDuel(p, "Ayşe", 0);

			// Ayşe signs in during a run: the first result pauses it, and closing it lets the run go on; the inbox shows the other
			p.Tap("StartButton");
			Assert.True(p.Until(() => p.Buttons.Contains("PauseButton"), 6));
			// Signing the first player back in mid-run brings the finished first duel. Its result
			// pauses the run and is scored from that player's side.
			p.Run("player ayse");
			Assert.True(p.Until(() => Active("ChallengeResult") && p.Label("ChallengeResultText") != "", 3));
			Assert.Equal(Outcome(boxes, first), p.Label("ChallengeResultText"));
			Assert.True(NGUIInfo.didPaused);
			p.Tap("ChallengeResultClose"); p.Wait(1);
			Assert.False(NGUIInfo.didPaused || Active("Pause"));
			Die(p);
			p.Tap("ResultMenu"); p.Wait(1);
			p.Tap("MenuInbox");
			Assert.True(p.Until(() => Active("ChallengeResult") && p.Label("ChallengeResultText") != "", 3));
			// The first player scored 0 in the second duel.
			Assert.Equal(Outcome(0, second), p.Label("ChallengeResultText"));
		}
	}

	[Fact]
	public void LeaderboardShowsTheReportedScores()
	{
		using (Play p = new Play(seed: 2))
		{
			p.StartWithoutTutorial();
			Die(p);
			p.Tap("ResultMenu"); p.Wait(1);
			p.Tap("MenuLeaderboard");
			// This unsteered seed-2 run ends with 0 boxes. The playtime board holds the total
			// seconds.
			Assert.Contains("Leaderboard LEADERBOARD_ID_TOTAL: Ayşe 0", p.Log);
			Assert.Contains("Leaderboard LEADERBOARD_ID_PLAYTIME: Ayşe " + StatsProxy.GetTotalTime(), p.Log);
		}
	}

	[Fact]
	public void AchievementProgressIsReportedAfterRunsAndDuelsAndKeptBetweenRuns()
	{
		string data;
		double first;
		using (Play p = new Play(seed: 2))
		{
			data = p.data;
			p.StartWithoutTutorial();
			Die(p);
			first = PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TIME_100");
			// Time progress is the total seconds over 60, so 90 s gives 1.5.
			Assert.Equal(StatsProxy.GetTotalTime() / 60.0, first, 3);
			Assert.True(File.Exists(Path.Combine(data, "achievement_helper.dat")));
		}
		using (Play p = new Play(seed: 2, data: data))
		{
			p.StartWithoutTutorial();
			Die(p);
			Assert.Equal(StatsProxy.GetTotalTime() / 60.0, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TIME_100"), 3);
			// The second session loads the first one's data, so the progress grows past the first
			// value.
			Assert.True(PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TIME_100") > first);
			p.Tap("ResultMenu"); p.Wait(1);
			p.Tap("MenuChallenge");
			// Duel goals read as percentages. One duel of 5 gives 20, and the opened duel makes
			// DUEL_20 5. A second duel gives 40, 10, and 4 for 2 of 50.
			Assert.Equal(20, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_DUEL_5"), 3);
			// the duel that opens counts once
			Assert.True(p.Until(() => Active("ChallengeStart"), 5));
			Assert.Equal(5, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_DUEL_20"), 3);
			// the second duel adds its step to every goal, those under 100 too
			Assert.True(p.Until(() => p.Label("NotificationText") == "Düello gönderildi", 90));
			p.Tap("NotificationContinue");
			Assert.True(p.Until(() => Active("Start"), 5));
			p.Tap("StartMenu"); p.Wait(1);
			p.Tap("MenuChallenge");
			Assert.Equal(40, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_DUEL_5"), 3);
			Assert.Equal(10, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_DUEL_20"), 3);
			Assert.Equal(4, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_DUEL_50"), 3);
		}
	}

	[Fact]
	public void AnalyticsEventsAreSent()
	{
		using (Play p = new Play(seed: 1))
		{
			p.StartWithoutTutorial();
			p.Key("UpArrow");
			Die(p);
			foreach (string e in new[] { "AppLaunched", "StartGame = 1", "Stats:Jump", "Stats:ChickenRan", "Obstacle:CollideChicken", "EndGame", "ScoreTotal = 0" })
				Assert.Contains("GA event: " + e, p.Log);
		}
	}

	[Fact]
	public void SoundPlaysThroughTheSoundControllerAndTheSwitchesSilenceIt()
	{
		using (Play p = new Play(seed: 2))
		{
			p.StartWithoutTutorial();
			AudioSource jump = p.Find<AudioSource>("jump"), music = p.Find<AudioSource>("gameMusic");
			// Volume 1 means gameMusicIn's 1.5 s fade has finished.
			Assert.True(music.isPlaying && music.volume == 1);
			p.Key("UpArrow");
			Assert.Equal(1, jump.plays);
			p.Wait(1);
			p.Tap("PauseButton");
			p.Tap("PauseSound");
			p.Tap("PauseMusic");
			p.Tap("PauseContinue");
			p.Key("UpArrow");
			// With sound off the jump never calls Play, so plays stays 1. Turning only sound back
			// on gives 2, while the music stays muted.
			Assert.Equal(1, jump.plays);
			Assert.True(jump.mute && music.mute);
			p.Tap("PauseButton");
			p.Tap("PauseSound");
			p.Tap("PauseContinue");
			p.Wait(1);
			p.Key("UpArrow");
			Assert.Equal(2, jump.plays);
			Die(p);
			// The jingle starts at the result even though music is off, but it stays muted.
			AudioSource jingle = p.Find<AudioSource>("jingleMusic");
			Assert.True(jingle.isPlaying && jingle.mute);
		}
	}

	[Fact]
	public void EnviromentPiecesMergeTheirChildMeshesAtStart()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			// For every active AutoMeshMerge, the mesh must have 3 × rowLength vertices and every
			// child must be deactivated.
			AutoMeshMerge[] merged = Host.allObjects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<AutoMeshMerge>()).Where(m => m != null).ToArray();
			Assert.NotEmpty(merged);
			foreach (AutoMeshMerge m in merged)
			{
				Enviroment env = m.GetComponent<Enviroment>();
				Assert.Equal(3 * env.rowLength, m.GetComponent<MeshFilter>().mesh.vertices.Length);
				foreach (Transform child in m.transform) Assert.False(child.gameObject.activeSelf);
			}
		}
	}

	[Fact]
	public void MilkBoxWearsItsFlavourAndCharacterMascotAndGroundAnimate()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			// The texture name is "body " plus the flavour in lower case, for example "body
			// banana", with " 23 Nisan" added on 23 April.
			string Expected() { return "body " + CharacterBox.type.ToString().ToLower() + (UiContainer.IsIn23Nisan() ? " 23 Nisan" : ""); }
			Assert.Equal(Expected(), CharacterBox.shared.milkBodyMaterial.mainTexture.name);
			Animation character = p.Find<Animation>("ViewNormal"), nazli = p.Find<Animation>("Nazli");
			Assert.Equal("idle", character.playing);
			p.Key("UpArrow");
			Assert.Equal("jump", character.playing);
			Assert.True(p.Until(() => CharacterBox.totalBoxAmount == 1, 40, p.Steer));
			// A full box plays "nazli win". Within 2 the body texture follows the new flavour.
			Assert.Equal("nazli win", nazli.playing);
			Assert.True(p.Until(() => Expected() == CharacterBox.shared.milkBodyMaterial.mainTexture.name, 2));
			// after the box change the jump keeps its speed, and the mascot goes back to winking
			Assert.True(p.Until(() => character.playing == "idle", 3));
			// jump_up keeps speed 1.6 after the change.
			Assert.Equal(1.6f, character["jump_up"].speed);
			Assert.True(p.Until(() => nazli.playing != "nazli win", 9, p.Steer));
			// RailMaterialMove must have scrolled both ground textures away from zero.
			Assert.NotEqual(0, p.Find<Character>("Character").GetComponent<RailMaterialMove>().ortaMaterial.mainTextureOffset.y);
			Assert.NotEqual(Vector2.zero, p.Find<Character>("Character").GetComponent<RailMaterialMove>().groundMaterial.mainTextureOffset);
		}
	}
}
