/*
 * Connects the game to Google Play Games for sign-in, leaderboard and achievement reporting, and a
 * one-opponent turn-based score duel. Start activates the platform and stores the component in
 * instance, which the static methods use for coroutines and turn calls. Created or received
 * matches pass through MatchRespondHandler or MatchHandler to c_MatchRespond. It runs
 * PrepareChallengeAndroid to build the static challengeObject, then AndroidChallengeRouter picks a
 * scene or screen from its state. After a run, SaveScoreToLeaderboard reports scores. For a
 * pending duel it either sends the first turn or finishes the match with an outcome.
 */
using UnityEngine;
using System.Collections;
using GooglePlayGames.BasicApi;
using GooglePlayGames;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using GooglePlayGames.BasicApi.Multiplayer;
using System;

/// <summary>
/// This is the duel data carried inside the match, turned into bytes with BinaryFormatter, so it
/// must stay serializable. Slot 1 holds whoever was the local player when the match still had no
/// data, and slot 2 the other player.
/// </summary>
[System.Serializable]
public class ChallengeScore
{
	[SerializeField]
	public string participantId1;
	[SerializeField]
	public int score1;
	[SerializeField]
	public string participantId2;
	[SerializeField]
	public int score2;
}

/// <summary>
/// Local view of one duel, rebuilt from a TurnBasedMatch. clientParticipant says which slot of
/// challengeScore, and which of the p1/p2 names and images, belongs to the local player. The client
/// and opponent properties read through it; with None they yield null or 0, and the setter does
/// nothing.
/// </summary>
public class ChallengeObject
{
	/// <summary>
	/// Set by PrepareChallengeAndroid. The two Initted states are for a match without data, without
	/// or with a score from Challenge; the others come from the match's status and turn.
	/// </summary>
	public enum State
	{
		Initted = 0,
		InittedAndPlayed,
		IPlayedAndWaitingOther,
		OtherPlayedAndIShouldPlay,
		BothPlayed,
		Canceled,
	}
	
	public enum ClientParticipant
	{
		P1 = 0,
		P2,
		None
	}

	public TurnBasedMatch match;
	public ChallengeScore challengeScore;
	
	public string p1Name;
	public Texture2D p1Image;
	
	public string p2Name;
	public Texture2D p2Image;
	
	public State state;
	
	/// <summary>
	/// Defaults to P1, which matches a match without data, since the local player is put in slot 1
	/// there.
	/// </summary>
	public ClientParticipant clientParticipant;
	
	public string clientName
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return p1Name;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return p2Name;
			}
			return null;
		}
	}
	
	public string opponentName
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return p2Name;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return p1Name;
			}
			return null;
		}
	}
	
	public Texture2D clientImage
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return p1Image;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return p2Image;
			}
			return null;
		}
	}
	
	public Texture2D opponentImage
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return p2Image;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return p1Image;
			}
			return null;
		}
	}
	
	public int clientScore
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return challengeScore.score1;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return challengeScore.score2;
			}
			return 0;
		}
		set
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				challengeScore.score1 = value;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				challengeScore.score2 = value;
			}
		}
	}
		
	public int opponentScore
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return challengeScore.score2;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return challengeScore.score1;
			}
			return 0;
		}
	}
	
	public string clientId
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return challengeScore.participantId1;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return challengeScore.participantId2;
			}
			return null;
		}
	}
	
	public string opponentId
	{
		get
		{
			if(clientParticipant == ClientParticipant.P1)
			{
				return challengeScore.participantId2;
			}
			else if(clientParticipant == ClientParticipant.P2)
			{
				return challengeScore.participantId1;
			}
			return null;
		}
	}
}

public class Score
{
	public int score;
	
	public Score(int score)
	{
		this.score = score;
	}
}

public class PlatformServiceHelper : MonoBehaviour
{
	/// <summary>
	/// Amount lists passed to AchievementHelper.Report: mainAmounts for the score and time reports,
	/// duelAmounts for the duel reports.
	/// </summary>
	public static readonly int[] mainAmounts = new int[]
		{
			100, 250, 500,
		};
		
	public static readonly int[] duelAmounts = new int[]
		{
			1, 5, 20, 50, 100
		};

#region DATA
	public NGUIChallengeResult nguiChallengeResult;
	/// <summary>
	/// Static, so it outlives scene loads; null means SaveScoreToLeaderboard treats the run as
	/// having no duel.
	/// </summary>
	public static ChallengeObject challengeObject;
	
	/// <summary>
	/// Set by Challenge, or to null by ChallengeWithoutScore, and read when the next data-less
	/// match is prepared.
	/// </summary>
	static Score m_score;
	
	public static PlatformServiceHelper instance;
#endregion 	

#region Unity Methods

	void Start()
	{
		// InitializeInstance must come before Activate; the delegates receive invitations and
		// matches that arrive while the app runs.
		PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.Builder()
        .WithInvitationDelegate(InvitationHandler)
        .WithMatchDelegate(MatchHandler)
        .Build();
		
		PlayGamesPlatform.InitializeInstance(config);
		PlayGamesPlatform.Activate();

		// Set before sign-in, since the static match handlers start coroutines through instance.
		instance = this;

        AndroidAuthenticate((bool success) =>
        {
            Debug.Log("Authentication : " + success);
            AchievementHelper.Authenticated();
        });
	}

#endregion 	

#region Get Scores Methods

	public static void ShowLeaderboard()
    {
        AndroidAuthenticate((bool success) =>
        {
            Social.ShowLeaderboardUI ();
        });
	}

	/// <summary>
	/// Reports the achievements, then the five leaderboard scores one after another, each
	/// ReportScore starting in the previous callback whatever its success. The duel is handled only
	/// after the last one. For the time achievement playtime is divided by 60, so 150 gives 2.5.
	/// </summary>
	public static void SaveScoreToLeaderboard(int total, int strawberry, int chocolate, int banana, int playtime, Action<bool> callback)
	{
        AchievementHelper.Report("total", mainAmounts, total);
        AchievementHelper.Report("time", mainAmounts, (float)playtime / 60);
        AchievementHelper.Report("strawberry", mainAmounts, strawberry);
        AchievementHelper.Report("chocolate", mainAmounts, chocolate);
        AchievementHelper.Report("banana", mainAmounts, banana);

        Social.ReportScore(total, "LEADERBOARD_ID_TOTAL", (bool success) =>
        {
            Social.ReportScore(strawberry, "LEADERBOARD_ID_STRAWBERRY", (bool s2) =>
            {
                Social.ReportScore(chocolate, "LEADERBOARD_ID_CHOCOLATE", (bool s3) =>
                {
                    Social.ReportScore(banana, "LEADERBOARD_ID_BANANA", (bool s4) =>
                    {
                        Social.ReportScore(playtime, "LEADERBOARD_ID_PLAYTIME", (bool s5) =>
                        {
                            // If the state is Initted, this run was the player's first play: the
                            // score is sent as a turn and callback gets false. If it is
                            // OtherPlayedAndIShouldPlay, the opponent has played, so the match is
                            // finished and the result screen shown. Any other state, or no duel,
                            // gives callback true.
                            if (challengeObject != null)
                            {
                                Debug.Log("-->>>" + challengeObject.state);
                                // total becomes the local slot's score before it is serialized
                                // into the turn or the final match data.
                                challengeObject.clientScore = total;
                                if (challengeObject.state == ChallengeObject.State.Initted)
                                {
                                    instance.SendChallenge(() =>
                                    {
                                        instance.SendChallengeCloseHandler();
                                    });

                                    callback(false);
                                }
                                else if (challengeObject.state == ChallengeObject.State.OtherPlayedAndIShouldPlay)
                                {
                                    instance.FinishChallenge(() =>
                                    {
                                        instance.FinishChallengeCloseHandler();
                                    });
                                }
                                else
                                {
                                    callback(true);
                                }
                            }
                            else
                            {
                                callback(true);
                            }
                        });
                    });
                });
            });
        });
    }
    #endregion

    #region Challenge Methods

    public static void ShowChallenges()
    {
        AndroidAuthenticate((bool success) =>
        {
            PlayGamesPlatform.Instance.TurnBased.AcceptFromInbox(MatchRespondHandler);
        });
	}

	/// <summary>
	/// Disables the menu buttons and shows a notification, which MatchRespondHandler or
	/// SendChallenge later clear. The score is kept in m_score, so the new match starts as
	/// InittedAndPlayed with it in slot 1.
	/// </summary>
	public static void Challenge(int score)
	{
        AndroidAuthenticate((bool success) =>
        {
            if (success)
            {
                NGUIMenu.instance.DisableButtons();

                NGUINotification.instance.Show("Düello hazırlanıyor...");

                m_score = new Score(score);

                // Invitation screen for exactly one opponent, with minimum and maximum both 1, and
                // variant 0.
                PlayGamesPlatform.Instance.TurnBased.CreateWithInvitationScreen(1, 1, 0, MatchRespondHandler);
            }
        });

        // These run at once and do not wait for sign-in.
        GAHelper.ChallengedFriend();
        AchievementHelper.Report("duel", duelAmounts, 1);
	}

    /// <summary>
    /// Like Challenge but with no score, so the new match starts as Initted and the player plays
    /// first. Here the callback runs whatever the sign-in result.
    /// </summary>
    public static void ChallengeWithoutScore()
    {
        AndroidAuthenticate((bool success) =>
        {
            NGUIMenu.instance.DisableButtons();

            NGUINotification.instance.Show("Düello hazırlanıyor...");

            m_score = null;

            PlayGamesPlatform.Instance.TurnBased.CreateWithInvitationScreen(1, 1, 0, MatchRespondHandler);
        });
        AchievementHelper.Report("duel", duelAmounts, 1);
    }
	
#endregion 

#region Authentication

    /// <summary>
    /// Signs in only when needed. A user already signed in gets callback(true) at once; otherwise
    /// the platform's result is passed on.
    /// </summary>
    public static void AndroidAuthenticate(Action<bool> callback)
    {
		if(!Social.localUser.authenticated)
		{
			Social.localUser.Authenticate ((bool success) => {
				callback(success);
			});
		}
		else
		{
			callback(true);
		}
	}
#endregion 

#region Callbacks

    /// <summary>
    /// Any incoming invitation just opens the inbox; the invitation argument itself is not read.
    /// </summary>
    public static void InvitationHandler(Invitation invitation, bool shouldAutoAccept)
    {
		PlayGamesPlatform.Instance.TurnBased.AcceptFromInbox(MatchRespondHandler);
	}
	
	/// <summary>
	/// With shouldAutoLaunch set, the match is processed at once; otherwise the inbox opens so the
	/// player can choose.
	/// </summary>
	public static void MatchHandler(TurnBasedMatch match, bool shouldAutoLaunch)
    {
		if(shouldAutoLaunch)
		{
			instance.StartCoroutine("c_MatchRespond", match);
		}
		else
		{
            PlayGamesPlatform.Instance.TurnBased.AcceptFromInbox(MatchRespondHandler);
		}
	}
	
	/// <summary>
	/// On failure, this undoes what Challenge set up: the menu buttons come back and the
	/// notification is hidden.
	/// </summary>
	public static void MatchRespondHandler(bool success, TurnBasedMatch match)
    {
		if(success)
		{
			instance.StartCoroutine("c_MatchRespond", match);
		}
		else
		{
			NGUIMenu.instance.EnableButtons();
			
			NGUINotification.instance.Hide(null);
		}
	}
	
	/// <summary>
	/// Coroutines are started by name, so the strings must match the method names. yield return
	/// StartCoroutine holds the router until PrepareChallengeAndroid has finished, avatar downloads
	/// included.
	/// </summary>
	IEnumerator c_MatchRespond(TurnBasedMatch match)
    {
		yield return new WaitForSeconds(0.4f);
		
		yield return StartCoroutine("PrepareChallengeAndroid", match);
		
		AndroidChallengeRouter();
    }
    
    
#endregion 

#region Challenge Methods

    /// <summary>
    /// With match data, the decoded ChallengeScore sets the client slot by comparing participantId1
    /// with SelfParticipantId, and the state comes from status and turn. An Active match in another
    /// turn status, or a status not listed, keeps the default Initted. Without data, the local
    /// player goes to slot 1, and m_score chooses between Initted and InittedAndPlayed.
    /// </summary>
    IEnumerator PrepareChallengeAndroid(TurnBasedMatch match)
    {
		challengeObject = new ChallengeObject();
		challengeObject.match = match;
        
        Participant p1;
        Participant p2;

		Participant clientP;
		
		if(match.Data != null)
		{
			challengeObject.challengeScore = ((ChallengeScore)ByteArrayToObject(match.Data));

             if (challengeObject.challengeScore.participantId1 == match.SelfParticipantId)
			{
				challengeObject.clientParticipant = ChallengeObject.ClientParticipant.P1;
			}
			else
			{
				challengeObject.clientParticipant = ChallengeObject.ClientParticipant.P2;
			}
			
			p1 = GetParticipantWithId(challengeObject.challengeScore.participantId1, match);
			p2 = GetParticipantWithId(challengeObject.challengeScore.participantId2, match);
			
			if(match.Status == TurnBasedMatch.MatchStatus.Active)
			{
				if(match.TurnStatus == TurnBasedMatch.MatchTurnStatus.MyTurn)
				{
					challengeObject.state = ChallengeObject.State.OtherPlayedAndIShouldPlay;
				}
				else if(match.TurnStatus == TurnBasedMatch.MatchTurnStatus.TheirTurn)
				{
					challengeObject.state = ChallengeObject.State.IPlayedAndWaitingOther;
				}
			}
			else if(match.Status == TurnBasedMatch.MatchStatus.Complete)
			{
				challengeObject.state = ChallengeObject.State.BothPlayed;
			}
			else if(match.Status == TurnBasedMatch.MatchStatus.Cancelled ||
			        match.Status == TurnBasedMatch.MatchStatus.Deleted ||
			        match.Status == TurnBasedMatch.MatchStatus.Expired   ||
			        match.Status == TurnBasedMatch.MatchStatus.Unknown   )
			{
				challengeObject.state = ChallengeObject.State.Canceled;
			}
		}
		else
		{
			
			clientP = GetParticipantWithId(match.SelfParticipantId, match);
			// Only indexes 0 and 1 are read, matching the one-opponent matches created above;
			// whichever is self becomes p1.
			if(match.Participants[0] == clientP)
			{
				p1 = match.Participants[0];
				p2 = match.Participants[1];
			}
			else
			{
				p1 = match.Participants[1];
				p2 = match.Participants[0];
			}
				
			challengeObject.challengeScore = new ChallengeScore();
			challengeObject.challengeScore.participantId1 = p1.ParticipantId;
			challengeObject.challengeScore.participantId2 = p2.ParticipantId;
			
			if(m_score == null)
			{
				challengeObject.state = ChallengeObject.State.Initted;
			}
			else
			{
				challengeObject.state = ChallengeObject.State.InittedAndPlayed;
				challengeObject.challengeScore.score1 = m_score.score;
			}
		}
		 
		challengeObject.p1Name = p1.DisplayName;
		challengeObject.p2Name = p2.DisplayName;
		 
		 
		 
		 string p1AvatarUrl = p1.Player.AvatarURL;
		 string p2AvatarUrl = p2.Player.AvatarURL;
		 
		Debug.Log(p1AvatarUrl+"    "+p2AvatarUrl);

		 // Avatars download one after the other; a null or empty URL leaves that image null.
		 if(p1AvatarUrl != null && p1AvatarUrl != string.Empty)
		 {
			WWW www = new WWW(p1AvatarUrl);
			yield return www;
		 	challengeObject.p1Image = www.texture;
		 }
		 
		 if(p2AvatarUrl != null && p2AvatarUrl != string.Empty)
		 {
			WWW www = new WWW(p2AvatarUrl);
			yield return www;
			challengeObject.p2Image = www.texture;
		 }
		 
		 Debug.Log("end fetching PrepareChallengeAndroid");
		 Debug.Log("&& "+challengeObject.state);
	}
	
	/// <summary>
	/// Linear search by participant id; returns null when none matches.
	/// </summary>
	static Participant GetParticipantWithId(string id, TurnBasedMatch match)
	{
		for(int i = 0; i < match.Participants.Count; i++)
		{
			Participant p = match.Participants[i];
			
			if(p.ParticipantId == id)
			{
				return p;
			}
		}
		
		return null;
	}
	
	/// <summary>
	/// null in gives null out; otherwise it returns the BinaryFormatter bytes of the object graph.
	/// </summary>
	static byte[] ObjectToByteArray(object obj)
	{
	    if(obj == null)
	        return null;

	    BinaryFormatter binForm = new BinaryFormatter();
	    MemoryStream memStream = new MemoryStream();
	    binForm.Serialize(memStream, obj);
	
	    return memStream.ToArray();
	}
	
	/// <summary>
	/// The stream is rewound to 0 after writing, because Deserialize reads from the current
	/// position.
	/// </summary>
	static object ByteArrayToObject(byte[] arrBytes)
	{
	    MemoryStream memStream = new MemoryStream();
	    BinaryFormatter binForm = new BinaryFormatter();
	    binForm.Binder = new ChallengeScoreBinder();
	    memStream.Write(arrBytes, 0, arrBytes.Length);
	    memStream.Seek(0, SeekOrigin.Begin);
	    return binForm.Deserialize(memStream);
	}
	
	/// <summary>
	/// Resolves only the ChallengeScore type name; any other type named in the data throws
	/// SerializationException, so such match data fails to decode.
	/// </summary>
	sealed class ChallengeScoreBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			if(typeName == typeof(ChallengeScore).FullName)
			{
				return typeof(ChallengeScore);
			}
			throw new SerializationException("Unexpected type in challenge data: " + typeName);
		}
	}
	
	/// <summary>
	/// Initted fades into gameplay in Challenge state, so the player plays first. InittedAndPlayed
	/// already has the score in slot 1, so it is sent at once. OtherPlayedAndIShouldPlay opens
	/// gameplay to answer, and BothPlayed shows the result. IPlayedAndWaitingOther and Canceled
	/// have no case, so nothing happens for them.
	/// </summary>
	void AndroidChallengeRouter()
	{
		
		switch(challengeObject.state)
		{
			case ChallengeObject.State.Initted:
				NGUIFader.instance.Show((AbstractGoTween tween) => {
					
					GameState.StateChallenge();
					Application.LoadLevel("gameplay");
				});
				
				break;
				
			case ChallengeObject.State.InittedAndPlayed:
				
				SendChallenge(()=>{
					NGUINotification.instance.Hide(null);
				});
				
				break;
				
			case ChallengeObject.State.OtherPlayedAndIShouldPlay:
			
				GameState.StateChallenge();
				Application.LoadLevel("gameplay");
                AchievementHelper.Report("duel", duelAmounts, 1);
                break;
                
            case ChallengeObject.State.BothPlayed:
			
				ChallengeResult();
				break;
		}
	}
	
	/// <summary>
	/// Sends the serialized score as this player's turn and hands the turn to the opponent id.
	/// Success or not, a message is shown with callback and challengeObject is cleared, so a later
	/// SaveScoreToLeaderboard sees no duel.
	/// </summary>
	void SendChallenge(Action callback)
	{
		NGUINotification.instance.Show("Düello gönderiliyor...");
		
		Debug.Log("SendChallenge:taking turn, my id:"+challengeObject.clientId+", opponent id:"+challengeObject.opponentId);
		
		PlayGamesPlatform.Instance.TurnBased.TakeTurn(challengeObject.match, ObjectToByteArray(challengeObject.challengeScore), challengeObject.opponentId, (bool s) => {
			
			if(s)
			{
				Debug.Log("MatchStartHandler:turn data sent successfuly");
				
				NGUINotification.instance.Show("Düello gönderildi", callback);
				challengeObject = null;
			}
			else
			{
				Debug.Log("MatchStartHandler:turn data failed to send");
				
				NGUINotification.instance.Show("Düello gönderilemedi", callback);
				challengeObject = null;
			}
		});
	}
	
	public void SendChallengeCloseHandler()
	{
		NGUIFader.instance.Show(FaderCompleteHandler);
	}
	
	/// <summary>
	/// Sets IntroGameplay before loading, so GetState reports it when the gameplay scene loads.
	/// </summary>
	public void FaderCompleteHandler(AbstractGoTween tween)
	{
		GameState.StateIntroGameplay();
		Application.LoadLevel("gameplay");
	}
	
	/// <summary>
	/// Ends the duel with placings from the two slot scores. For example, client 120 and opponent
	/// 90 give the client Win with placing 1 and the opponent Loss with placing 2; equal scores
	/// give both Tie with placing 1. On success the notification is hidden with callback; on
	/// failure a message is shown and SendChallengeCloseHandler fades back to gameplay.
	/// </summary>
	void FinishChallenge(Action callback)
	{
		NGUINotification.instance.Show("Düello sonucu gönderiliyor...");
		
		challengeObject.state = ChallengeObject.State.BothPlayed;
		
		MatchOutcome outcome = new MatchOutcome();
		 
		 if(challengeObject.clientScore > challengeObject.opponentScore)
		 {
			outcome.SetParticipantResult(challengeObject.clientId, MatchOutcome.ParticipantResult.Win, 1);
		 	outcome.SetParticipantResult(challengeObject.opponentId, MatchOutcome.ParticipantResult.Loss, 2);
			Debug.Log("client wins");
		 }
		 else if(challengeObject.clientScore < challengeObject.opponentScore)
		 {
			outcome.SetParticipantResult(challengeObject.clientId, MatchOutcome.ParticipantResult.Loss, 2);
		 	outcome.SetParticipantResult(challengeObject.opponentId, MatchOutcome.ParticipantResult.Win, 1);
			Debug.Log("opponent wins");
		 }
		 else
		 {
			 outcome.SetParticipantResult(challengeObject.clientId, MatchOutcome.ParticipantResult.Tie, 1);
		 	outcome.SetParticipantResult(challengeObject.opponentId, MatchOutcome.ParticipantResult.Tie, 1);
			Debug.Log("its a tie");
		 }
		
		 
		 
		 PlayGamesPlatform.Instance.TurnBased.Finish(challengeObject.match, ObjectToByteArray(challengeObject.challengeScore), outcome, (bool success) => {
			 
			if(success)
			{
				Debug.Log("FinalizeChallenge: match finalized");
				NGUINotification.instance.Hide(callback);
			}
			else
			{
				Debug.Log("FinalizeChallenge: match couldnt finalized");
				NGUINotification.instance.Show("Düello sonucu gönderilemedi", SendChallengeCloseHandler);
			}
		 });
	}
	
	/// <summary>
	/// Relies on challengeObject still being set, which FinishChallenge leaves in place. Closing
	/// the result screen fades into gameplay at its intro stage.
	/// </summary>
	public void FinishChallengeCloseHandler()
	{
		NGUIChallengeResult.instance.Show(challengeObject, 
		() => {
			NGUIFader.instance.Show((AbstractGoTween tween) => {
				
				GameState.StateIntroGameplay();
				Application.LoadLevel("gameplay");
			});
		});
	}
	
	
	static void ChallengeResult()
	{
		NGUIChallengeResult.instance.Show(challengeObject, null);
	}
#endregion 
}
