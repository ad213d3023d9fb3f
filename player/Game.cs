// The start's frame loop and typed commands: turns each command into input for the engine stand-in and runs frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// Turns typed lines into input and frames for the scripts, and reports the results as text. The
/// constructor fixes the culture and the seed, gives Host Scenes.Build as its scene builder and
/// loads level 0. Run then parses each line in Command, which sets Input fields, presses or taps
/// through UICamera, messages every object or signs in a player. Of the commands, only wait, swipe
/// and drag call Frames themselves. Show, Screens and Buttons read the live objects back as text,
/// and Ahead and Lane code the rows in front of the character.
/// </summary>
public class Game
{
	/// <summary>
	/// Each entry is a command with its argument slots; the list is only printed, in help messages.
	/// </summary>
	public static readonly string[] Commands = { "wait S", "key K", "swipe DX DY", "tilt X", "mouse X Y", "tap NAME", "drag NAME DY", "pause", "resume", "player ID", "show", "quit" };

	public Game(string controls = "keyboard", int? seed = null)
	{
		// Invariant culture here also makes the float.Parse calls in Command that pass no culture
		// read a dot as the decimal point.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		if (seed.HasValue) UnityEngine.Random.InitState(seed.Value);
		Scenes.controls = controls;
		Application.levels = new[] { "gameplay", "result" };
		Host.sceneBuilder = Scenes.Build;
		Application.LoadLevel(0);
		Frames(2);
	}

	public void Frames(int count)
	{
		for (int i = 0; i < count; i++) Host.RunFrame();
	}

	/// <summary>
	/// Seconds become whole frames by rounding: with a target rate of 60, wait 0.25 runs 15 frames
	/// and wait 0.001 runs none.
	/// </summary>
	public void Wait(float seconds) { Frames(Mathf.RoundToInt(seconds * Application.targetFrameRate)); }

	static GameObject Find(string name)
	{
		// Only objects with a BoxCollider count, and with duplicate names the first in
		// Host.allObjects wins; null makes tap or drag report failure.
		return Host.allObjects.FirstOrDefault(go => go.name == name && go.GetComponent<BoxCollider>() != null);
	}

	// A touch that starts mid-screen and moves by (dx, dy) over a few frames, then lifts.
	void Swipe(float dx, float dy)
	{
		Vector2 start = new Vector2(Screen.width / 2f, Screen.height / 2f);
		// Six touch samples step from the screen centre to the end point in fifths, one per frame;
		// for example, swipe 100 0 gives x offsets 0, 20, 40, 60, 80 and 100.
		for (int i = 0; i <= 5; i++)
		{
			Input.touches = new[] { new Touch { position = start + new Vector2(dx, dy) * (i / 5f) } };
			Frames(1);
		}
		// One more frame with no touches ends the touch, for seven frames in all.
		Input.touches = new Touch[0];
		Frames(1);
	}

	string Drag(GameObject target, float dy)
	{
		if (target == null || !UICamera.CanTouch(target)) return "can't be dragged now";
		Vector3 start = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
		Input.mousePosition = start;
		Input.mouseButtonDown = true;
		// The press comes after the button-down flag and before the first move, and the release
		// after the tenth frame, so the pointer ends dy above the centre.
		UICamera.Press(target, true);
		for (int i = 1; i <= 10; i++)
		{
			Input.mousePosition = start + new Vector3(0, dy * i / 10f, 0);
			Frames(1);
		}
		UICamera.Press(target, false);
		Input.mouseButtonDown = false;
		return null;
	}

	/// Carries out one command; returns what it prints, or null at quit.
	public string Run(string line)
	{
		// Only parse errors are caught: a missing word throws IndexOutOfRangeException, a bad key
		// name ArgumentException and a bad number FormatException, while anything else propagates.
		try
		{
			return Command(line);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			return "can't read \"" + line.Trim() + "\"; commands: " + string.Join(", ", Commands);
		}
	}

	string Command(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return "";
		switch (w[0])
		{
			case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); return "";
			case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true)); return "";
			case "swipe": Swipe(float.Parse(w[1]), float.Parse(w[2])); return "";
			case "tilt": Input.gyro.gravity = new Vector3(float.Parse(w[1]), 0, 0); return "";
			case "mouse": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); return "";
			case "tap":
				GameObject button = Find(w[1]);
				return button != null && UICamera.Tap(button) ? "" : w[1] + " can't be tapped now";
			// Drag's own text is never printed; any non-null result becomes a message that names
			// the object.
			case "drag": return Drag(Find(w[1]), float.Parse(w[2])) == null ? "" : w[1] + " can't be dragged now";
			case "pause":
			case "resume":
				foreach (GameObject go in Host.allObjects) go.SendMessage("OnApplicationPause", w[0] == "pause");
				return "";
			case "player":
				// The name must match the first column of a Roster entry; otherwise nothing
				// changes and the known names are listed.
				if (!PlayGamesPlatform.Roster.Any(r => r[0] == w[1])) return "no such player; players: " + string.Join(", ", PlayGamesPlatform.Roster.Select(r => r[0]));
				PlayGamesPlatform.SignIn(w[1]);
				return "";
			case "show": return Show();
			case "quit": return null;
			default: return "unknown command; commands: " + string.Join(", ", Commands);
		}
	}

	public static string Screens()
	{
		GameObject ui = Host.allObjects.FirstOrDefault(go => go.name == "UI Root");
		List<string> names = new List<string>();
		if (ui != null) foreach (Transform t in ui.transform) if (t.gameObject.activeSelf) names.Add(t.name);
		return string.Join(", ", names);
	}

	public static IEnumerable<string> Buttons()
	{
		return Host.allObjects.Where(go => go.GetComponent<UIButtonMessage>() != null && UICamera.CanTouch(go)).Select(go => go.name);
	}

	// Each lane of the rows ahead: its rail (= straight, _ gap, ( ) turns), obstacle (T tree, U tunnel, C chicken)
	// and fruit (s b c, capitals for bonuses, * for a clock or power-up).
	static string Ahead(RowVO row, int count)
	{
		List<string> rows = new List<string>();
		// The walk follows each middle rail's connectsToRow link and stops after count rows, or
		// earlier at a null row or at a row without a middle rail.
		for (int i = 0; i < count && row != null && row.midRail != null; i++, row = row.midRail.connectsToRow)
		{
			rows.Add("[" + string.Join(" ", new[] { row.leftRail, row.midRail, row.rightRail }.Select(Lane)) + "]");
		}
		return string.Join(" ", rows);
	}

	static string Lane(RailPiece piece)
	{
		string s = piece.type == RailPiece.PieceType.RailEmpty ? "_" : piece.type == RailPiece.PieceType.RailTurnLeft ? "(" : piece.type == RailPiece.PieceType.RailTurnRight ? ")" : "=";
		// Inactive obstacles add no letter, and the index is clamped, so any type value of 3 or
		// more prints U.
		if (piece.obstacle != null && !piece.obstacle.inactive) s += "TCUU"[Math.Min((int)piece.obstacle.type, 3)];
		// Type values are shifted down by one and clamped at index 10, so every value of 11 or
		// more prints *.
		foreach (Collectible c in piece.collectibles) s += "sbcSBC*****"[Math.Min((int)c.type - 1, 10)];
		return s;
	}

	public static string Show()
	{
		StringBuilder s = new StringBuilder();
		s.AppendLine("scene: " + Application.loadedLevelName + "   state: " + GameState.GetState());
		s.AppendLine("screens: " + Screens());
		foreach (GameObject go in Host.allObjects)
		{
			UILabel label = go.GetComponent<UILabel>();
			if (label != null && go.activeInHierarchy && label.text != "") s.AppendLine("  " + go.name + ": " + label.text);
		}
		s.AppendLine("buttons: " + string.Join(", ", Buttons()));
		Character c = Character.shared;
		if (c)
		{
			// currentFulness is non-public, so the box's fill count is read through reflection.
			FieldInfo fullness = typeof(CharacterBox).GetField("currentFulness", BindingFlags.Instance | BindingFlags.NonPublic);
			CharacterBox box = CharacterBox.shared;
			s.AppendLine(string.Format("run: {0}, lane {1}, speed {2:F3}, lives {3}, box {4} {5}/{6}, boxes {7} (strawberry {8}, banana {9}, chocolate {10}), time {11}",
				c.currentState, c.currentLane, c.speed, CharacterBox.life, CharacterBox.type, fullness.GetValue(box), box.bottleLimit,
				CharacterBox.totalBoxAmount, CharacterBox.strawberryBoxAmount, CharacterBox.bananaBoxAmount, CharacterBox.chocolateBoxAmount, TimeElapsed.timeElapsedText));
			s.AppendLine("ahead: " + Ahead(c.currentRow, 4));
		}
		return s.ToString().TrimEnd();
	}
}
