/*
 * Stores the game's current flow stage in PlayerPrefs under the key "gameState" and keeps its
 * GameObject alive across scene loads. The State* setters write a stage. GetState reads it back
 * and returns IntroTutorial when nothing is stored yet.
 */
using UnityEngine;

public class GameState : MonoBehaviour
{
	public enum State : int
	{
		IntroTutorial = 1,
		Tutorial,
		IntroGameplay,
		Challenge,
		Gameplay = 6,
	}

	public static bool shouldStartWithMenu = false;
	static bool didChangedInThisSession = false;

#region Unity Methods

	void Awake()
	{
		DontDestroyOnLoad (gameObject);
	}

#endregion

#region Static Methods

	public static void StateIntroTutorial()
	{
		didChangedInThisSession = false;
		
		PlayerPrefs.SetInt ("gameState", (int)State.IntroTutorial);
	}
	
	public static void StateIntroGameplay()
	{
		didChangedInThisSession = false;
		
		PlayerPrefs.SetInt ("gameState", (int)State.IntroGameplay);
	}
	
	public static void StateTutorial()
	{
		didChangedInThisSession = true;
		
		PlayerPrefs.SetInt ("gameState", (int)State.Tutorial);
	}
	
	public static void StateGameplay()
	{
		didChangedInThisSession = true;
		
		PlayerPrefs.SetInt ("gameState", (int)State.Gameplay);
	}

	public static void StateChallenge()
	{
		didChangedInThisSession = true;
		
		PlayerPrefs.SetInt ("gameState", (int)State.Challenge);
	}
	
	public static State GetState()
	{
		if(!PlayerPrefs.HasKey("gameState"))
		{
			return State.IntroTutorial;
		}
		else
		{
			State internalState = (State)PlayerPrefs.GetInt("gameState");
			// The static flag starts false on each launch, so a stored Tutorial or Gameplay from
			// an earlier run reads as its intro stage until StateTutorial or StateGameplay is
			// called again in this run.
			if(internalState == State.Tutorial && !didChangedInThisSession)
			{
				return State.IntroTutorial;
			}
			else if(internalState == State.Gameplay && !didChangedInThisSession)
			{
				return State.IntroGameplay;
			}
			else
			{
				return internalState;
			}
		}
	}
#endregion 
}
