/*
 * Tests the game's rules through fresh runs, each opened with `Play` and closed by its `Dispose`,
 * which fails the test if `Host.errors` holds anything. Most tests wait a second so the start
 * scene has loaded, then act on shared singletons such as `CharacterBox.shared` and
 * `RailModel.shared`, or build rows by hand through the track's generators. Private fields are
 * read or set through reflection where the rules live behind them. Since `Play` restores every
 * static to its first-start value, a second `using` block in one test begins from the same state
 * as a new test.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using GooglePlayGames;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using Xunit;

/// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	internal static Collectible Make(Collectible.Type type)
	{
		// The collectible comes from the rail model's pool, is hung on the newest middle piece and
		// is added to that piece's list, so code that walks a piece's collectibles finds it like
		// one the generator placed.
		Collectible c = RailModel.shared.requestCollectible(type).GetComponent<Collectible>();
		c.parentRailPiece = ((RailGenerator)Object.FindObjectOfType(typeof(RailGenerator))).lastMid;
		c.parentRailPiece.collectibles.Add(c);
		return c;
	}

	static int Fullness()
	{
		// The box keeps its fill count private, so the tests read it by reflection on the shared
		// box.
		return (int)typeof(CharacterBox).GetField("currentFulness", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(CharacterBox.shared);
	}

	/// <summary>
	/// Returns a fruit that is never the box's own, whichever of the three flavours the box wants.
	/// </summary>
	static Collectible.Type Other(Collectible.Type own) { return own == Collectible.Type.Strawberry ? Collectible.Type.Banana : Collectible.Type.Strawberry; }

	[Fact]
	public void RightFruitFillsWrongFruitEmptiesAndWarnsBonusFillsAQuarter()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			CharacterBox box = CharacterBox.shared;
			Collectible.Type own = CharacterBox.type, other = Other(own);
			// A fresh box is empty, so one right fruit makes the count 1.
			Assert.True(box.collect(Make(own)));
			Assert.Equal(1, Fullness());
			Assert.Equal(1.1f, p.Find<AudioSource>("getRightCollectible").pitch, 3);
			for (int i = 0; i < 3; i++) box.collect(Make(own));
			// After four right fruits the count is 4, and one wrong fruit brings it to 1, a loss
			// of three.
			Assert.True(box.collect(Make(other)));
			Assert.Equal(1, Fullness());
			Assert.Equal(1, NGUIInfo.instance.warning.alpha);
			box.collect(Make(other));
			// A second wrong fruit takes the count from 1 to 0; it stops at zero.
			Assert.Equal(0, Fullness());
			box.collect(Make(Collectible.GetBonusType(own)));
			// The own bonus adds a quarter of the limit, rounded by `Mathf.RoundToInt`.
			Assert.Equal(Mathf.RoundToInt(box.bottleLimit / 4f), Fullness());
			box.collect(Make(Collectible.GetBonusType(other)));
			Assert.Equal(0, Fullness());
			// The fill bar reaches the new value only after some frames, hence the wait before
			// reading it.
			p.Wait(0.6f);
			Assert.Equal(0, NGUIInfo.instance.barPercent);
		}
	}

	[Fact]
	public void FullBoxCountsForItsFlavourRaisesTheLimitAndPausesCollectingDuringTheChange()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			CharacterBox box = CharacterBox.shared;
			Collectible.Type own = CharacterBox.type;
			// Ten right fruits fill a fresh box, so its limit starts at ten.
			for (int i = 0; i < 10; i++) box.collect(Make(own));
			Assert.Equal(1, CharacterBox.totalBoxAmount);
			// Only the counter of the flavour that was filled goes up.
			Assert.Equal(1, own == Collectible.Type.Strawberry ? CharacterBox.strawberryBoxAmount : own == Collectible.Type.Banana ? CharacterBox.bananaBoxAmount : CharacterBox.chocolateBoxAmount);
			Assert.Equal(11, box.bottleLimit);
			Assert.Equal(0, Fullness());
			// While the box changes flavour, collecting is refused.
			Assert.False(box.collect(Make(own)));
			// Two seconds are enough for the change to finish and a new flavour to be chosen.
			p.Wait(2);
			Assert.NotEqual(own, CharacterBox.type);
			Assert.True(box.collect(Make(CharacterBox.type)));
			Assert.Equal(1, Fullness());
		}
	}

	[Fact]
	public void ClockFillsTheScreenWithTheRightFruit()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			Collectible.Type own = CharacterBox.type;
			Assert.True(CharacterBox.shared.collect(Make(Collectible.Type.Clock)));
			foreach (Collectible.Type t in new[] { Collectible.Type.Strawberry, Collectible.Type.Banana, Collectible.Type.Chocolate }.Where(t => t != own))
				Assert.Empty(RailModel.shared.getCollectiblesOnScreen(t));
			Assert.NotEmpty(RailModel.shared.getCollectiblesOnScreen(own));
			Vector3 at = Character.shared.transform.position;
			// Fruit counts as on screen within 40 plus one piece length of the character.
			Assert.All(RailModel.shared.getCollectiblesOnScreen(own), c => Assert.InRange(Vector3.Distance(c.transform.position, at), 0, 40 + Scenes.PieceLength));
		}
	}

	[Fact]
	public void ElectricAndTurtleExcludeEachOtherAndHeartAddsALife()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			Assert.True(CharacterBox.shared.collect(Make(Collectible.Type.Turtle)));
			Assert.False(CharacterBox.shared.collect(Make(Collectible.Type.Electric)));
			// The electric pickup was refused, so no invincibility was switched on.
			Assert.False(Character.shared.isInvincible);
			Assert.True(CharacterBox.shared.collect(Make(Collectible.Type.Heart)));
			Assert.True(CharacterBox.shared.collect(Make(Collectible.Type.Heart)));
			// Lives start at zero on a fresh start, so two hearts give exactly 2.
			Assert.Equal(2, CharacterBox.life);
		}
		// A fresh `Play` clears the turtle, so the opposite order can be checked alone.
		using (Play p = new Play())
		{
			p.Wait(1);
			Assert.True(CharacterBox.shared.collect(Make(Collectible.Type.Electric)));
			Assert.False(CharacterBox.shared.collect(Make(Collectible.Type.Turtle)));
		}
	}

	static RowVO PlaceAhead(Obstacle.Type type)
	{
		// Two rows ahead leaves the character time to reach it and react.
		RowVO row = Play.Next(Play.Next(Character.shared.currentRow));
		RailPiece piece = Character.shared.getRailPieceThatCharacterIsOn(row);
		// The obstacle goes into the character's current lane, so without a dodge it is hit.
		Obstacle o = RailModel.shared.RequestObstacle(type, Character.shared.currentLane);
		piece.obstacle = o;
		o.transform.parent = row.container.transform;
		// Parenting to the row's container and copying the piece's local position puts the
		// obstacle on that piece.
		o.transform.localPosition = piece.transform.localPosition;
		return row;
	}

	[Fact]
	public void TreesMustBeDodgedAndEachHitIsLogged()
	{
		using (Play p = new Play(seed: 3))
		{
			p.StartWithoutTutorial();
			// One life lets the first collision still end in the dead state, as the second tree
			// shows.
			CharacterBox.life = 1;
			RowVO row = PlaceAhead(Obstacle.Type.Tree);
			// Waits until the character is within 3 units of the tree's row, the same distance
			// `Steer` uses before jumping or ducking.
			Assert.True(p.Until(() => Play.Next(Character.shared.currentRow) == row && Vector3.Distance(Character.shared.transform.position, row.container.transform.position) < 3, 3));
			p.Key("DownArrow");
			Assert.True(p.Until(() => Character.shared.currentRow == Play.Next(row), 3));
			Assert.NotEqual(Character.State.Dead, Character.shared.currentState);
			// No collision event is logged when the tree is dodged.
			Assert.DoesNotContain("Obstacle:Collide", p.Log);

			PlaceAhead(Obstacle.Type.Tree);
			// No key is pressed this time, so the tree is hit.
			Assert.True(p.Until(() => Character.shared.currentState == Character.State.Dead, 3));
			Assert.Contains("GA event: Obstacle:CollideTree", p.Log);
		}
	}

	// The lane of the tunnel whose begin row is the row after the next, or -1.
	static int TunnelLane()
	{
		// A tunnel is a begin row whose middle piece carries `TunnelBegin`, followed by a row with
		// a `Tunnel` obstacle in one lane.
		RowVO begin = Play.Next(Play.Next(Character.shared.currentRow)), tunnel = Play.Next(begin);
		// Returns -1 when the track ends before the tunnel row or there is no begin marker.
		if (tunnel == null || tunnel.leftRail == null || begin.midRail.obstacle == null || begin.midRail.obstacle.type != Obstacle.Type.TunnelBegin) return -1;
		for (int l = 0; l < 3; l++) if (Play.Lane(tunnel, l).obstacle != null && Play.Lane(tunnel, l).obstacle.type == Obstacle.Type.Tunnel) return l;
		return -1;
	}

	[Fact]
	public void TunnelsAreDodgedThroughAndAHitWithALifeGoesOnAfterTheTunnel()
	{
		// lives -1: the tunnel is dodged
		foreach (int lives in new[] { -1, 1, 0 })
			using (Play p = new Play(seed: 9))
			{
				p.StartWithoutTutorial();
				// Lives of -1 and 0 both start with no life; -1 only picks the dodging branch
				// below.
				CharacterBox.life = System.Math.Max(lives, 0);
				int lane = -1;
				// Lets `Steer` drive for up to twenty seconds until a tunnel appears two rows
				// ahead, and records its lane.
				Assert.True(p.Until(() => (lane = TunnelLane()) >= 0, 20, p.Steer));
				while ((int)Character.shared.currentLane - 1 != lane) p.Key((int)Character.shared.currentLane - 1 < lane ? "RightArrow" : "LeftArrow");
				if (lives < 0)
				{
					// In the dodging case, `Steer` keeps driving until the character's row holds
					// the tunnel end in that lane, meaning the tunnel was passed.
					Assert.True(p.Until(() => Play.Lane(Character.shared.currentRow, lane).obstacle is ObstacleTunnelEnd, 4, p.Steer));
					Assert.DoesNotContain("Obstacle:Collide", p.Log);
					continue;
				}
				// Without steering the character stays in the lane and hits the tunnel.
				Assert.True(p.Until(() => Character.shared.currentState == Character.State.Dead, 4));
				Assert.Contains("GA event: Obstacle:CollideTunnel", p.Log);
				// With no life left, the run ends and the result scene loads.
				if (lives == 0) { Assert.True(p.Until(() => p.Scene == "result", 8)); continue; }
				// With a life, the character runs again after the hit.
				Assert.True(p.Until(() => Character.shared.currentState == Character.State.Running, 4));
				p.Wait(1.5f);
				Assert.Equal(Character.State.Running, Character.shared.currentState);
				// Counting pieces of the log split at the event name shows that the tunnel was hit
				// once, not again after the restart.
				Assert.Equal(1, p.Log.Split("CollideTunnel").Length - 1);
			}
	}

	[Fact]
	public void TemplateBitsChooseEachPieceAndObstacleType()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			RailGenerator generator = p.Find<RailGenerator>("Track");
			// Each key is the low template value and the rail piece type it must give.
			var rails = new Dictionary<int, RailPiece.PieceType> {
				{ 0, RailPiece.PieceType.RailEmpty }, { 1, RailPiece.PieceType.RailStraightMiddle }, { 2, RailPiece.PieceType.RailStraightLeft },
				{ 3, RailPiece.PieceType.RailStraightRight }, { 4, RailPiece.PieceType.RailTurnLeft }, { 5, RailPiece.PieceType.RailTurnRight },
				{ 6, RailPiece.PieceType.RailLeftBegin }, { 7, RailPiece.PieceType.RailMidBegin }, { 8, RailPiece.PieceType.RailRightBegin },
				{ 9, RailPiece.PieceType.RailStraightMiddle } };
			foreach (var r in rails)
			{
				RailPiece last = generator.lastMid;
				// The same ID goes to all three lanes, so the left rail's type reflects the key
				// alone.
				generator.buildRowConnectedToPiece(last, (TemplateModel.ID)r.Key, (TemplateModel.ID)r.Key, (TemplateModel.ID)r.Key);
				RowVO row = generator.lastRow;
				Assert.Same(row, last.connectsToRow);
				// A new row starts where the last middle piece's last waypoint ends.
				Assert.Equal(last.lastWaypoint.position, row.container.transform.position);
				Assert.Equal(r.Value, row.leftRail.type);
				// Only template value 9 sets `fireEvent` on the middle piece, though its shape
				// matches value 1.
				Assert.Equal(r.Key == 9, row.midRail.fireEvent);
			}
			// The obstacle keys are 1, 2, 3, 4, 5 and 9 times 4096, so they leave the low rail
			// bits free.
			var obstacles = new Dictionary<int, Obstacle.Type> {
				{ 4096, Obstacle.Type.Tree }, { 8192, Obstacle.Type.Chicken }, { 12288, Obstacle.Type.Tunnel },
				{ 16384, Obstacle.Type.TunnelEnd }, { 20480, Obstacle.Type.TunnelBegin }, { 36864, Obstacle.Type.Empty } };
			foreach (var o in obstacles)
			{
				// The outer lanes get straight-left and straight-right with the obstacle bits; the
				// middle is straight with the same bits.
				generator.buildRowConnectedToPiece(generator.lastMid, (TemplateModel.ID)(2 | o.Key), (TemplateModel.ID)(1 | o.Key), (TemplateModel.ID)(3 | o.Key));
				RowVO row = generator.lastRow;
				Assert.Equal(o.Value, row.leftRail.obstacle.type);
				Assert.Equal(o.Value, row.rightRail.obstacle.type);
				// The middle piece keeps its straight type whatever obstacle bits are added.
				Assert.Equal(RailPiece.PieceType.RailStraightMiddle, row.midRail.type);
				// A tree on the right rail is mirrored by a negative x scale.
				if (o.Value == Obstacle.Type.Tree) Assert.Equal(-1, row.rightRail.obstacle.transform.localScale.x);
			}
			generator.buildRowConnectedToPiece(generator.lastMid, (TemplateModel.ID)2, (TemplateModel.ID)1, (TemplateModel.ID)3);
			// Without obstacle bits no obstacle is placed.
			Assert.Null(generator.lastRow.midRail.obstacle);
		}
	}

	static TemplateModel.ID[] PlayTemplate(RailTemplatePlayer player, string template)
	{
		// The template player keeps its current template and row private, so they are set by
		// reflection to the named template and row 0.
		FieldInfo current = typeof(RailTemplatePlayer).GetField("currentTemplate", BindingFlags.Instance | BindingFlags.NonPublic);
		current.SetValue(player, typeof(RailTemplatePlayer).GetField(template, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(player));
		typeof(RailTemplatePlayer).GetField("currentTemplateRow", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(player, 0);
		// Reading `nextTemplateRow` gives the first row's IDs and, as the next test shows,
		// refreshes the overview.
		return player.nextTemplateRow;
	}

	[Fact]
	public void TemplateOverviewFindsTheTurnsOfEachSide()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			RailTemplatePlayer player = p.Find<RailTemplatePlayer>("RailTemplatePlayer");
			PlayTemplate(player, "turn_7");
			// The template has six rows, a right turn at row 1 and a left turn at row 3.
			Assert.Equal(6, player.templateOverview.rowCount);
			Assert.Equal(new[] { 3 }, player.templateOverview.leftTurnsAt);
			Assert.Equal(new[] { 1 }, player.templateOverview.rightTurnsAt);
			Assert.Equal(0, player.templateOverview.currentRow);
			PlayTemplate(player, "turn_3");
			Assert.Equal(new[] { 1 }, player.templateOverview.leftTurnsAt);
			Assert.Equal(new[] { 1 }, player.templateOverview.rightTurnsAt);
			// The filler template yields straight-left, straight-middle and straight-right, and
			// has no turns.
			Assert.Equal(new TemplateModel.ID[] { (TemplateModel.ID)2, (TemplateModel.ID)1, (TemplateModel.ID)3 }, PlayTemplate(player, "filler"));
			Assert.Empty(player.templateOverview.leftTurnsAt);
		}
	}

	[Fact]
	public void CollectiblesArePlacedByCountKindAndPosition()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			RailGenerator generator = p.Find<RailGenerator>("Track");
			CollectibleGenerator collectibles = p.Find<CollectibleGenerator>("Track");
			Collectible.Type own = CharacterBox.type;
			generator.buildRowConnectedToPiece(generator.lastMid, (TemplateModel.ID)2, (TemplateModel.ID)1, (TemplateModel.ID)3);
			RowVO row = generator.lastRow;
			// Each lane combines its rail bits with collectible bits; the asserts below show what
			// each combination yields.
			collectibles.buildCollectibleRow(row, new[] { (TemplateModel.ID)(2 | 64 | 256), (TemplateModel.ID)(1 | 16 | 512), (TemplateModel.ID)(3 | 80 | 1024) });
			Assert.Equal(new[] { own }, row.leftRail.collectibles.Select(c => c.type));
			// One collectible on a piece sits a quarter of the piece's length along it.
			Assert.Equal(Scenes.PieceLength / 4, row.leftRail.collectibles[0].transform.localPosition.z, 3);
			Assert.Equal(new[] { Collectible.Type.Strawberry, Collectible.Type.Strawberry }, row.midRail.collectibles.Select(c => c.type));
			// With two collectibles, the second sits three quarters of the way along.
			Assert.Equal(Scenes.PieceLength * 3 / 4, row.midRail.collectibles[1].transform.localPosition.z, 3);
			Assert.Equal(2, row.rightRail.collectibles.Count);
			Assert.All(row.rightRail.collectibles, c => Assert.NotEqual(own, c.type));
			// On the right lane only the first collectible shows its arrow.
			Assert.True(row.rightRail.collectibles[0].arrow.activeSelf);
			Assert.False(row.rightRail.collectibles[1].arrow.activeSelf);

			generator.buildRowConnectedToPiece(generator.lastMid, (TemplateModel.ID)4, 0, 0);
			row = generator.lastRow;
			collectibles.buildCollectibleRow(row, new TemplateModel.ID[] { (TemplateModel.ID)(4 | 48 | 768), 0, 0 });
			// Ten chocolates are placed in this lane.
			Assert.Equal(10, row.leftRail.collectibles.Count(c => c.type == Collectible.Type.Chocolate));
			Assert.Empty(row.midRail.collectibles);

			var bonuses = new HashSet<Collectible.Type>();
			// Twelve rows of three lanes give enough draws to see every bonus kind that can come
			// from these bits.
			for (int i = 0; i < 12; i++)
			{
				generator.buildRowConnectedToPiece(generator.lastMid, (TemplateModel.ID)2, (TemplateModel.ID)1, (TemplateModel.ID)3);
				collectibles.buildCollectibleRow(generator.lastRow, new[] { (TemplateModel.ID)(2 | 96 | 256), (TemplateModel.ID)(1 | 96 | 256), (TemplateModel.ID)(3 | 96 | 256) });
				foreach (RailPiece piece in new[] { generator.lastRow.leftRail, generator.lastRow.midRail, generator.lastRow.rightRail })
					bonuses.Add(piece.collectibles.Single().type);
			}
			// Only these three kinds appear as bonuses.
			Assert.Equal(new[] { Collectible.Type.Electric, Collectible.Type.Heart, Collectible.Type.Magnet }, bonuses.OrderBy(t => t));
		}
	}

	[Fact]
	public void GameStateKeepsTheChosenModeButEachNewStartBeginsWithItsIntro()
	{
		string data;
		using (Play p = new Play())
		{
			data = p.data;
			Assert.Equal(GameState.State.IntroTutorial, GameState.GetState());
			// The chosen mode is saved in the data folder that the next start reuses.
			GameState.StateTutorial();
			Assert.Equal(GameState.State.Tutorial, GameState.GetState());
		}
		using (Play p = new Play(data: data))
		{
			// Having chosen the tutorial still starts with the tutorial intro.
			Assert.Equal(GameState.State.IntroTutorial, GameState.GetState());
			GameState.StateGameplay();
			Assert.Equal(GameState.State.Gameplay, GameState.GetState());
		}
		using (Play p = new Play(data: data))
		{
			// After gameplay was chosen, the next start opens on the gameplay intro.
			Assert.Equal(GameState.State.IntroGameplay, GameState.GetState());
			GameState.StateChallenge();
			Assert.Equal(GameState.State.Challenge, GameState.GetState());
			GameState.StateIntroGameplay();
			Assert.Equal(GameState.State.IntroGameplay, GameState.GetState());
		}
	}

	[Fact]
	public void StatsAddUpTotalsAndKeepTheRunWithTheMostBoxesAsBest()
	{
		using (Play p = new Play())
		{
			StatsProxy.SaveStats(5, 100, 2, 1, 2);
			StatsProxy.SaveStats(3, 50, 3, 0, 0);
			// Totals are sums over both runs: 5 and 3 boxes give 8, 100 and 50 seconds give 150.
			Assert.Equal(new[] { 8, 150, 5, 1, 2 }, new[] { StatsProxy.GetTotalBox(), StatsProxy.GetTotalTime(), StatsProxy.GetTotalStrawberry(), StatsProxy.GetTotalChocolate(), StatsProxy.GetTotalBanana() });
			StatsProxy.SaveStats(5, 10, 5, 0, 0);
			// The third run ties at 5 boxes, so the earlier best of 5 boxes in 100 seconds is
			// kept.
			Assert.Equal(new[] { 5, 100, 2, 1, 2 }, new[] { StatsProxy.GetBestBox(), StatsProxy.GetBestTime(), StatsProxy.GetBestStrawberry(), StatsProxy.GetBestChocolate(), StatsProxy.GetBestBanana() });
			StatsProxy.SaveStats(6, 20, 6, 0, 0);
			// Six boxes beat five, so every best value comes from that run, including its lower
			// time.
			Assert.Equal(new[] { 6, 20, 6, 0, 0 }, new[] { StatsProxy.GetBestBox(), StatsProxy.GetBestTime(), StatsProxy.GetBestStrawberry(), StatsProxy.GetBestChocolate(), StatsProxy.GetBestBanana() });
		}
	}

	[Fact]
	public void TimeTextsShowMinutesAndSeconds()
	{
		TimeElapsed.reset();
		Assert.Equal("00:00", TimeElapsed.timeElapsedText);
		TimeElapsed.addTime(75.5f);
		// 75.5 seconds shows as one minute and fifteen seconds; the half second is dropped.
		Assert.Equal("01:15", TimeElapsed.timeElapsedText);
		Assert.Equal("1", TimeElapsed.timeElapsedMinuteText);
		Assert.Equal("15", TimeElapsed.timeElapsedSecondText);
		TimeElapsed.addTime(600);
		// Time adds up: 75.5 plus 600 is 675.5, shown as 11:15.
		Assert.Equal("11:15", TimeElapsed.timeElapsedText);
		Assert.Equal("59sn", TimeElapsed.ConvertSecondsToString(59));
		Assert.Equal("1dk 0sn", TimeElapsed.ConvertSecondsToString(60));
		// Minutes are not wrapped into hours: 3725 seconds is 62 minutes and 5 seconds.
		Assert.Equal("62dk 5sn", TimeElapsed.ConvertSecondsToString(3725));
	}

	[Fact]
	public void ChallengeObjectShowsEachSideFromItsPlayer()
	{
		ChallengeObject c = new ChallengeObject();
		c.p1Name = "Ayşe";
		c.p2Name = "Mehmet";
		c.challengeScore = new ChallengeScore { participantId1 = "p_ayse", score1 = 3, participantId2 = "p_mehmet", score2 = 5 };
		c.clientParticipant = ChallengeObject.ClientParticipant.P1;
		// As P1 the client side reads the first name, score and id.
		Assert.Equal(new object[] { "Ayşe", "Mehmet", 3, 5, "p_ayse", "p_mehmet" }, new object[] { c.clientName, c.opponentName, c.clientScore, c.opponentScore, c.clientId, c.opponentId });
		c.clientParticipant = ChallengeObject.ClientParticipant.P2;
		Assert.Equal(new object[] { "Mehmet", "Ayşe", 5, 3, "p_mehmet", "p_ayse" }, new object[] { c.clientName, c.opponentName, c.clientScore, c.opponentScore, c.clientId, c.opponentId });
		// As P2, writing the client score goes into the second score slot.
		c.clientScore = 7;
		Assert.Equal(7, c.challengeScore.score2);
		c.clientParticipant = ChallengeObject.ClientParticipant.None;
		// With no participant, names and ids are null and scores zero.
		Assert.Equal(new object[] { null, null, 0, 0, null, null }, new object[] { c.clientName, c.opponentName, c.clientScore, c.opponentScore, c.clientId, c.opponentId });
	}

	[Fact]
	public void MatchesAreRoutedByDataAndTurn()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			// Sends a challenge with a score of 4 and waits for the notification label.
			PlatformServiceHelper.Challenge(4);
			Assert.True(p.Until(() => p.Label("NotificationText") == "Düello gönderildi", 2));
			// Once the challenge is sent, no challenge object is kept.
			Assert.Null(PlatformServiceHelper.challengeObject);
			Character before = Character.shared;
			PlatformServiceHelper.ShowChallenges();
			p.Wait(1);
			Assert.Equal(ChallengeObject.State.IPlayedAndWaitingOther, PlatformServiceHelper.challengeObject.state);
			// Looking at one's own waiting challenge does not start a new run, so the character is
			// the same.
			Assert.Same(before, Character.shared);

			// After switching to the other participant, the same match arrives as a turn to play.
			p.Run("player mehmet");
			p.Wait(1);
			ChallengeObject c = PlatformServiceHelper.challengeObject;
			Assert.Equal(ChallengeObject.State.OtherPlayedAndIShouldPlay, c.state);
			Assert.Equal(ChallengeObject.ClientParticipant.P2, c.clientParticipant);
			Assert.Equal(4, c.opponentScore);
			Assert.Equal(GameState.State.Challenge, GameState.GetState());
			// Taking that turn starts a challenge run, so a new character exists.
			Assert.NotSame(before, Character.shared);
		}
	}

	[Fact]
	public void ChallengeDataOfAnotherTypeIsRefused()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			TurnBasedMatch match = null;
			PlayGamesPlatform.Instance.TurnBased.CreateWithInvitationScreen(1, 1, 0, (ok, m) => match = m);
			MemoryStream data = new MemoryStream();
			// The match data is a serialized `System.Version`, not challenge data.
			new BinaryFormatter().Serialize(data, new System.Version(1, 0));
			PlayGamesPlatform.Instance.TurnBased.TakeTurn(match, data.ToArray(), "p_mehmet", ok => { });
			p.Run("player mehmet");
			p.Wait(1);
			// Exactly one error is recorded, a `SerializationException`; it is cleared so
			// `Dispose` does not fail.
			Assert.IsType<SerializationException>(Host.errors.Single());
			Host.errors.Clear();
		}
	}

	[Fact]
	public void AchievementsAddProgressUpToTheGoalAndKeepItInTheSaveFile()
	{
		string data;
		using (Play p = new Play())
		{
			data = p.data;
			AchievementHelper.Report("total", PlatformServiceHelper.mainAmounts, 50);
			// Progress is the amount as a share of each goal: 50 is 50 % of 100, 20 % of 250 and
			// 10 % of 500.
			Assert.Equal(new double[] { 50, 20, 10 }, new[] { "100", "250", "500" }.Select(n => PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_" + n)));
			AchievementHelper.Report("total", PlatformServiceHelper.mainAmounts, 60);
			AchievementHelper.Report("total", PlatformServiceHelper.mainAmounts, 60);
			// The 100 goal reads 110 because 50 plus the first 60 passed it and the second 60 was
			// not added; the others read 170 as 68 and 34 percent.
			Assert.Equal(new double[] { 110, 68, 34 }, new[] { "100", "250", "500" }.Select(n => System.Math.Round(PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_" + n))));
			PlayGamesPlatform.Reset();
			PlayGamesPlatform.Activate();
			AchievementHelper.Report("total", PlatformServiceHelper.mainAmounts, 60);
			// After the platform is reset and activated, a report of 60 leaves the 250 goal at 0.
			Assert.Equal(0, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_250"));
		}
		using (Play p = new Play(data: data))
		{
			AchievementHelper.Report("total", PlatformServiceHelper.mainAmounts, 0);
			Assert.Equal(0, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_100"));
			// On a new start with the same data folder, a report of 0 brings the 250 goal back to
			// 68, while the 100 goal reads 0.
			Assert.Equal(68, PlayGamesPlatform.Instance.Progress("ACHIEVEMENT_ID_TOTAL_250"), 3);
		}
	}

	[Fact]
	public void PowerupIconsLineUpCentredAndCloseGapsWhenOneHides()
	{
		using (Play p = new Play())
		{
			p.Wait(1);
			NGUIPowerupController c = NGUIPowerupController.instance;
			c.Show(NGUIPowerupController.Type.Electric);
			p.Wait(1);
			// A single icon is centred at x = 0.
			Assert.Equal(0, c.iconElectric.transform.localPosition.x, 3);
			c.Show(NGUIPowerupController.Type.Magnet);
			// Showing the same icon twice adds no third slot.
			c.Show(NGUIPowerupController.Type.Magnet);
			p.Wait(1);
			// Two icons sit 40 units either side of the centre.
			Assert.Equal(-40, c.iconElectric.transform.localPosition.x, 3);
			Assert.Equal(40, c.iconMagnet.transform.localPosition.x, 3);
			c.Hide(NGUIPowerupController.Type.Electric);
			p.Wait(1);
			Assert.False(c.iconElectric.gameObject.activeSelf);
			// Hiding one icon moves the remaining one back to the centre.
			Assert.Equal(0, c.iconMagnet.transform.localPosition.x, 3);
			c.UpdateLife(2);
			Assert.Equal("2", c.iconHeart.text.text);
			p.Wait(1);
			// The heart icon joins the line, so with the magnet the two sit at -40 and 40.
			Assert.Equal(40, c.iconHeart.transform.localPosition.x, 3);
			c.UpdateLife(0);
			p.Wait(1);
			Assert.False(c.iconHeart.gameObject.activeSelf);
			// a life lost and won back at once: the icon shows again
			c.UpdateLife(1);
			p.Wait(1);
			c.UpdateLife(0);
			// Lives go 1, 0, 1 within one frame; the icon must end up shown.
			c.UpdateLife(1);
			p.Wait(1);
			Assert.True(c.iconHeart.gameObject.activeSelf);
		}
	}
}
