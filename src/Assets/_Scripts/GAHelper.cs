/*
 * Sends game analytics design events through the GA API for launches, runs, scores, challenges and
 * obstacle hits. Awake keeps the first instance alive across scene loads and destroys any later
 * duplicate before AppLaunch runs, so AppLaunch fires once per process from Awake. Every other
 * method is static and stateless apart from the run counter, and each sends its event straight
 * away.
 */
using UnityEngine;

public class GAHelper : MonoBehaviour
{
	/// <summary>
	/// Counts StartGame calls in this process and is sent with each StartGame event, so the third
	/// start sends 3.
	/// </summary>
	private static int runCount;
	private static GAHelper instance;
	
	private void Awake()
	{
		// A duplicate returns right after destroying itself, so only the first instance persists
		// and sends the launch event.
		if (instance != null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
		
		AppLaunch();
	}
		
	public static void Call(string category, string action, string label, string v = "0")
	{
	}
	
	public static void AppLaunch()
	{
		GA.API.Design.NewEvent("AppLaunched");
		
		// Test to see if we receieve error warnings or not.
		GA.API.Debugging.SubmitError("TEST EVENT", "Testing android, if you see this message, then GA works perfectly with Google Game Services plugin.", LogType.Warning);
	}
	
	public static void StartGame()
	{
		++runCount;
		GA.API.Design.NewEvent("StartGame", runCount);
	}
	
	public static void EndGame()
	{
		GA.API.Design.NewEvent("EndGame");
		
		// Run length comes from the shared TimeElapsed clock at the moment of the call.
		GA.API.Design.NewEvent("SingleGameplayDuration:CompletedRun", TimeElapsed.timeElapsed);
	}
	
	public static void ResetGame()
	{
		GA.API.Design.NewEvent("ResetGame");
		
		GA.API.Design.NewEvent("SingleGameplayDuration:ResettedRun", TimeElapsed.timeElapsed);
	}
	
	public static void ScoreTotal()
	{
		// The score events read the static CharacterBox counters when called, so they report
		// whatever values those counters hold at that moment.
		GA.API.Design.NewEvent("ScoreTotal", CharacterBox.totalBoxAmount);
	}
	
	public static void ScoreChocolate()
	{
		GA.API.Design.NewEvent("ScoreChocolate", CharacterBox.chocolateBoxAmount);
	}
	
	public static void ScoreBanana()
	{
		GA.API.Design.NewEvent("ScoreBanana", CharacterBox.bananaBoxAmount);
	}
	
	public static void ScoreStrawberry()
	{
		GA.API.Design.NewEvent("ScoreStrawberry", CharacterBox.strawberryBoxAmount);
	}
	
	public static void ChallengedFriend()
	{
		GA.API.Design.NewEvent("Challenge:Sent");
	}
	
	public static void ChallengeAccepted()
	{
		GA.API.Design.NewEvent("Challenge:Accepted");
	}
	
	public static void ChallengeSucceeded()
	{
		GA.API.Design.NewEvent("Challenge:Succeded");
	}
	
	public static void ChickenRun()
	{
		GA.API.Design.NewEvent("Stats:ChickenRan");
	}
	
	public static void BoxJump()
	{
		GA.API.Design.NewEvent("Stats:Jump");
	}
	
	public static void CollideTunnel()
	{
		GA.API.Design.NewEvent("Obstacle:CollideTunnel");
	}
	
	public static void CollideTree()
	{
		GA.API.Design.NewEvent("Obstacle:CollideTree");
	}
	
	public static void CollideChicken()
	{
		GA.API.Design.NewEvent("Obstacle:CollideChicken");
	}	
}
