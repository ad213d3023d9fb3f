using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// A fresh start of the program, as player/ runs it, in a data folder of its own (or a given one, for a second run).
public class Play : IDisposable
{
	public readonly Game game;
	public readonly string data;
	// the statics as a fresh start of the program has them
	static Dictionary<FieldInfo, object> initial;

	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;

	public Play(int seed = 1, string controls = "keyboard", string data = null)
	{
		// Set first, so everything printed while the game starts ends up in Log.
		Console.SetOut(log);
		this.data = data ?? Directory.CreateTempSubdirectory("run").FullName;
		// Set before the Game exists, so it loads and saves in this folder. Passing an earlier
		// run's folder gives a second start with that run's files.
		Environment.SetEnvironmentVariable(Application.DataPathVariable, this.data);
		Host.Reset();
		// Taken once, before the first Game of the process, so every later run can restore the
		// statics a fresh start has. Because statics are shared, the tests run one at a time.
		if (initial == null)
		{
			initial = new Dictionary<FieldInfo, object>();
			// Constants and readonly fields are left out, since they can't be written back. Open
			// generic types are skipped, because their statics can't be read. Only the field
			// values are kept; objects they refer to are not cloned.
			foreach (Assembly a in new[] { typeof(Host).Assembly, typeof(GameAI).Assembly })
				foreach (Type t in a.GetTypes().Where(t => !t.IsGenericTypeDefinition))
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) initial[f] = f.GetValue(null);
		}
		// Must run before the Game is made, or the game would start with the previous test's
		// statics.
		foreach (KeyValuePair<FieldInfo, object> f in initial) f.Key.SetValue(null, f.Value);
		GooglePlayGames.PlayGamesPlatform.Reset();
		game = new Game(controls, seed);
	}

	public void Dispose()
	{
		// Restored before the assert, so a failing check still gives the console back. Any error
		// Host collected fails the test here, so a test that expects one must clear Host.errors.
		Console.SetOut(console);
		Assert.Empty(Host.errors);
	}

	/// What the program printed: Debug.Log lines, analytics events, the leaderboard.
	public string Log { get { return log.ToString(); } }

	public string Scene { get { return Application.loadedLevelName; } }
	public string Run(string command) { return game.Run(command); }
	public void Wait(float seconds) { game.Wait(seconds); }
	/// <summary>
	/// A non-empty reply means the tap failed, so the test stops here.
	/// </summary>
	public void Tap(string button) { Assert.Equal("", game.Run("tap " + button)); }
	/// <summary>
	/// One frame after each key, so the game sees it before the next.
	/// </summary>
	public void Key(string key) { game.Run("key " + key); game.Frames(1); }
	public IEnumerable<string> Buttons { get { return Game.Buttons(); } }

	public string Label(string name)
	{
		return Host.allObjects.First(go => go.name == name && go.GetComponent<UILabel>() != null).GetComponent<UILabel>().text;
	}

	public T Find<T>(string name) where T : Component { return Host.allObjects.First(go => go.name == name).GetComponent<T>(); }

	/// Runs frames until the condition holds or the time is up; tells whether it holds.
	public bool Until(Func<bool> condition, float seconds, Action eachFrame = null)
	{
		// Counts 60 frames a second: 10 seconds is at most 600 frames.
		for (int i = 0; i < seconds * 60 && !condition(); i++)
		{
			if (eachFrame != null) eachFrame();
			game.Frames(1);
		}
		return condition();
	}

	/// Starts a run from the start screen, switching the tutorial off in the settings if it is on.
	public void StartWithoutTutorial()
	{
		Wait(1);
		if (GameState.GetState() == GameState.State.IntroTutorial)
		{
			Tap("StartMenu"); Wait(1);
			Tap("MenuSettings"); Wait(1);
			Tap("SettingsTutorial"); Wait(0.5f);
			Tap("SettingsClose"); Wait(1);
			Tap("MenuClose"); Wait(1);
		}
		Tap("StartButton");
		Assert.True(Until(() => Scene == "gameplay" && Character.shared && ControlsBase.disableCharacterControls == false && Character.shared.speed > 0, 10));
	}

	public static RowVO Next(RowVO row) { return row == null || row.midRail == null ? null : row.midRail.connectsToRow; }

	public static RailPiece Lane(RowVO row, int lane) { return lane == 0 ? row.leftRail : lane == 1 ? row.midRail : row.rightRail; }

	/// A player at the keyboard: keeps to the rails, jumps gaps, dodges trees and tunnels, goes round chickens,
	/// takes turns and prefers the lane with the box's fruit.
	public void Steer()
	{
		Character c = Character.shared;
		if (!c || c.currentRow == null || c.currentState == Character.State.Dead || ControlsBase.disableCharacterControls) return;
		RowVO next = Next(c.currentRow);
		if (next == null || next.leftRail == null) return;
		// Shifted by one to match Lane: 0 left, 1 mid, 2 right.
		int lane = (int)c.currentLane - 1;
		float toNext = Vector3.Distance(c.transform.position, next.container.transform.position);

		int best = lane;
		float bestScore = float.MinValue;
		for (int l = 0; l < 3; l++)
		{
			// Half a point per lane of distance: moving two lanes costs 1, as much as one plain
			// collectible gains.
			float score = -Math.Abs(l - lane) * 0.5f;
			for (RowVO r = next; r != null && r.leftRail != null && r != Next(Next(next)); r = Next(r))
			{
				RailPiece p = Lane(r, l);
				// A gap is avoided only when the lane is empty in both coming rows; a single empty
				// piece can be jumped.
				if (p.type == RailPiece.PieceType.RailEmpty && (r == next ? Next(r) != null && Lane(Next(r), l).type == RailPiece.PieceType.RailEmpty : false)) score -= 100;
				if (p.type == RailPiece.PieceType.RailTurnLeft || p.type == RailPiece.PieceType.RailTurnRight) score += 50;
				if (p.obstacle != null && p.obstacle.type == Obstacle.Type.Chicken) score -= 100;
				foreach (Collectible col in p.collectibles)
					score += col.type == CharacterBox.type || col.type == CharacterBox.bonusType ? 3 : col.type > Collectible.Type.None || col.type == Collectible.Type.Clock ? 1 : -3;
			}
			// Strictly greater, so on a tie the lower lane wins.
			if (score > bestScore) { bestScore = score; best = l; }
		}
		// One step per call; returning leaves the jump or dodge for a later frame.
		if (best < lane) { Key("LeftArrow"); return; }
		if (best > lane) { Key("RightArrow"); return; }

		RailPiece ahead = Lane(next, lane);
		if (c.currentState == Character.State.Running && toNext < 3f)
		{
			if (ahead.type == RailPiece.PieceType.RailEmpty && (ahead.obstacle == null || !ahead.obstacle.shouldDodge)) Key("UpArrow");
			else if (ahead.obstacle != null && ahead.obstacle.shouldDodge) Key("DownArrow");
		}
	}
}
