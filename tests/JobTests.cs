using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using Xunit;

/// One test for each job in shared/JOBS.md, through the scenes as player/ builds them.
public class JobTests
{
	static bool Active(string name) { return Host.allObjects.Any(go => go.name == name && go.activeInHierarchy); }

	static void Die(Play p)
	{
		Assert.True(p.Until(() => p.Scene == "result" && p.Buttons.Contains("ResultRestart"), 120));
	}

	[Fact]
	public void StartShowsTheTutorialStartScreenThenTheMenuAfterMenuFromPause()
	{
		using (Play p = new Play())
		{
			p.Wait(2);
			Assert.Equal("gameplay", p.Scene);
			Assert.True(Active("Start"));
			Assert.Equal(new[] { "StartButton", "StartMenu" }, p.Buttons);
			Assert.Equal(GameState.State.IntroTutorial, GameState.GetState());
			Assert.Equal(1, GameAI.currentTutorialStep);
			Assert.True(p.Find<AudioSource>("gameMusic").isPlaying);
			Assert.True(p.Find<UISprite>("FaderSprite").color.a < 1);
			Assert.True(RailModel.shared.rowModel.instancesOnStage.Count >= 15);
			Assert.Equal(Character.shared.transform, Camera.main.transform.parent);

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
			Assert.True(p.Until(() => NGUIInfo.instance.topAnchorY == 0, 3));
			Assert.False(ControlsBase.disableCharacterControls);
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
			bool turned = false;
			Assert.True(p.Until(() => turned && Character.shared.currentRow.midRail.type != RailPiece.PieceType.RailEmpty, 45, () =>
			{
				p.Steer();
				RailPiece on = Character.shared.getRailPieceThatCharacterIsOn(Character.shared.currentRow);
				turned |= on.type == RailPiece.PieceType.RailTurnLeft || on.type == RailPiece.PieceType.RailTurnRight;
			}));
			Assert.True(Character.shared.currentRow.rowID > firstRow + 10);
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
			p.Run("swipe 200 0"); p.Wait(0.3f);
			Assert.Equal(RailPiece.PieceLane.Right, Character.shared.currentLane);
			p.Run("swipe 0 200");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
		}
		using (Play p = new Play(controls: "tilt"))
		{
			p.StartWithoutTutorial();
			p.Run("tilt -0.35"); p.Wait(0.5f);
			Assert.Equal(RailPiece.PieceLane.Left, Character.shared.currentLane);
			p.Run("swipe 0 200");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
		}
		using (Play p = new Play(controls: "mouse"))
		{
			p.StartWithoutTutorial();
			p.Run("mouse 640 500"); p.Wait(0.5f);
			Assert.Equal(RailPiece.PieceLane.Right, Character.shared.currentLane);
			p.Key("UpArrow");
			Assert.Equal(Character.State.Jumping, Character.shared.currentState);
		}
	}

	[Fact]
	public void FullBoxCountsChangesFlavourAndTheFruitAheadAndCarriesOutInputGivenDuringTheChange()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			Collectible.Type first = CharacterBox.type;
			Assert.True(p.Until(() => CharacterBox.totalBoxAmount == 1, 40, p.Steer));
			Assert.Equal(1, first == Collectible.Type.Strawberry ? CharacterBox.strawberryBoxAmount : first == Collectible.Type.Banana ? CharacterBox.bananaBoxAmount : CharacterBox.chocolateBoxAmount);
			Assert.Equal("1", p.Label("BoxCountLabel"));
			Assert.True(ControlsBase.isControlsLocked);
			RailPiece.PieceLane lane = Character.shared.currentLane;
			p.Key(lane == RailPiece.PieceLane.Left ? "RightArrow" : "LeftArrow");
			Assert.Equal(lane, Character.shared.currentLane);
			Assert.True(p.Until(() => !ControlsBase.isControlsLocked, 3));
			p.Wait(0.3f);
			Assert.NotEqual(lane, Character.shared.currentLane);
			Assert.NotEqual(first, CharacterBox.type);
			Vector3 at = Character.shared.transform.position;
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
			CharacterBox box = CharacterBox.shared;
			Collectible Take(Collectible.Type type)
			{
				Collectible c = RailModel.shared.requestCollectible(type).GetComponent<Collectible>();
				c.parentRailPiece = Character.shared.currentRow.midRail;
				c.parentRailPiece.collectibles.Add(c);
				Assert.True(box.collect(c));
				c.clear();
				return c;
			}
			float speed = Character.shared.speed;
			Take(Collectible.Type.Heart);
			Assert.Equal(1, CharacterBox.life);
			Assert.Equal("1", p.Label("HeartCount"));
			Take(Collectible.Type.Electric);
			Assert.True(Character.shared.isInvincible);
			Assert.True(Character.shared.speed > speed);
			Take(Collectible.Type.Magnet);
			Collectible near = RailModel.shared.requestCollectible(CharacterBox.type).GetComponent<Collectible>();
			near.parentRailPiece = Play.Next(Character.shared.currentRow).midRail;
			near.parentRailPiece.collectibles.Add(near);
			near.transform.position = Character.shared.characterView.transform.position + Vector3.forward * 4;
			p.Wait(0.1f);
			Assert.True(near.isPulled);
			Assert.True(Active("IconHeart") && Active("IconElectric") && Active("IconMagnet"));
			Assert.True(p.Until(() => !Active("IconElectric") && !Character.shared.isInvincible, 8, p.Steer));
			Assert.True(p.Until(() => !Active("IconMagnet"), 3, p.Steer));
			speed = Character.shared.speed;
			Take(Collectible.Type.Turtle);
			Assert.True(Character.shared.speed < speed);
			Assert.True(p.Until(() => !Active("IconTurtle") && Character.shared.speed >= speed, 8, p.Steer));
		}
	}

	[Fact]
	public void HitsEndTheRunOrWithALifeContinueFromTheNextSafeRow()
	{
		using (Play p = new Play(seed: 1))
		{
			p.StartWithoutTutorial();
			CharacterBox.life = 1;
			Assert.True(p.Until(() => Character.shared.currentState == Character.State.Dead, 60));
			RowVO deadOn = Character.shared.currentRow;
			Assert.True(p.Until(() => Character.shared.currentState == Character.State.Running, 4));
			Assert.Equal(0, CharacterBox.life);
			Assert.NotEqual(RailPiece.PieceType.RailEmpty, Character.shared.getRailPieceThatCharacterIsOn(Character.shared.currentRow).type);
			Assert.NotSame(deadOn, Character.shared.currentRow);
			Die(p);
			Assert.Contains("GA event: Obstacle:CollideChicken", p.Log);
		}
	}
}
