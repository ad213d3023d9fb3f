// Plain stand-in for Google Play Games (sign-in, leaderboards, achievements and turn-based matches). Nothing is
// sent anywhere: a roster of stand-in players, scores and matches live in memory for the run, and the start can
// sign in another roster player to play the other side of a duel. Matches are always seen from the signed-in player.
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.Multiplayer;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
	public class PlayGamesUserProfile
	{
		public string AvatarURL { get; internal set; } = "";
	}

	public class PlayGamesPlatform : ISocialPlatform
	{
		/// The stand-in players: id and display name.
		public static readonly string[][] Roster = { new[] { "ayse", "Ayşe" }, new[] { "mehmet", "Mehmet" } };

		internal class LocalUser : ILocalUser
		{
			public string id = Roster[0][0];
			public bool authenticated { get; internal set; }
			public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
		}

		static PlayGamesPlatform instance = new PlayGamesPlatform();

		internal readonly LocalUser user = new LocalUser();
		internal readonly TurnBasedClient client = new TurnBasedClient();
		internal PlayGamesClientConfiguration configuration;
		readonly Dictionary<string, Dictionary<string, long>> boards = new Dictionary<string, Dictionary<string, long>>();
		readonly Dictionary<string, double> progress = new Dictionary<string, double>();

		public static PlayGamesPlatform Instance { get { return instance; } }
		public ITurnBasedMultiplayerClient TurnBased { get { return client; } }
		public ILocalUser localUser { get { return user; } }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { instance.configuration = configuration; }

		public static PlayGamesPlatform Activate()
		{
			Social.Active = instance;
			return instance;
		}

		/// For the start: a new run of the program, nobody signed in and nothing kept.
		public static void Reset() { instance = new PlayGamesPlatform(); }

		/// For the start: signs in another roster player and hands them the matches that wait on them.
		public static void SignIn(string playerId)
		{
			instance.user.id = playerId;
			instance.user.authenticated = true;
			instance.client.DeliverWaiting(playerId, instance.configuration);
		}

		internal static string DisplayName(string playerId) { return Roster.First(p => p[0] == playerId)[1]; }

		public void ReportScore(long score, string board, Action<bool> callback)
		{
			if (!user.authenticated) { callback(false); return; }
			if (!boards.ContainsKey(board)) boards[board] = new Dictionary<string, long>();
			long best;
			if (!boards[board].TryGetValue(user.id, out best) || score > best) boards[board][user.id] = score;
			callback(true);
		}

		public void ReportProgress(string achievementID, double progress, Action<bool> callback)
		{
			this.progress[user.id + "/" + achievementID] = progress;
			if (callback != null) callback(user.authenticated);
		}

		/// The achievement progress reported by the signed-in player.
		public double Progress(string achievementID)
		{
			double p;
			return progress.TryGetValue(user.id + "/" + achievementID, out p) ? p : 0;
		}

		public void ShowLeaderboardUI()
		{
			foreach (KeyValuePair<string, Dictionary<string, long>> board in boards)
			{
				Debug.Log("Leaderboard " + board.Key + ": " + string.Join(", ", board.Value.OrderByDescending(s => s.Value).Select(s => DisplayName(s.Key) + " " + s.Value)));
			}
		}
	}
}

namespace GooglePlayGames.BasicApi
{
	public delegate void InvitationReceivedDelegate(Invitation invitation, bool shouldAutoAccept);
	public delegate void MatchDelegate(TurnBasedMatch match, bool shouldAutoLaunch);

	public struct PlayGamesClientConfiguration
	{
		internal InvitationReceivedDelegate invitationDelegate;
		internal MatchDelegate matchDelegate;

		public class Builder
		{
			PlayGamesClientConfiguration configuration;

			public Builder WithInvitationDelegate(InvitationReceivedDelegate invitationDelegate) { configuration.invitationDelegate = invitationDelegate; return this; }
			public Builder WithMatchDelegate(MatchDelegate matchDelegate) { configuration.matchDelegate = matchDelegate; return this; }
			public PlayGamesClientConfiguration Build() { return configuration; }
		}
	}
}

namespace GooglePlayGames.BasicApi.Multiplayer
{
	public class Invitation { }

	public class Player : PlayGamesUserProfile { }

	public class Participant
	{
		public string DisplayName { get; internal set; }
		public string ParticipantId { get; internal set; }
		public Player Player { get; internal set; }
	}

	public class MatchOutcome
	{
		public enum ParticipantResult { Unset, None, Win, Loss, Tie }

		public readonly Dictionary<string, ParticipantResult> results = new Dictionary<string, ParticipantResult>();

		public void SetParticipantResult(string participantId, ParticipantResult result, uint placement) { results[participantId] = result; }
	}

	public class TurnBasedMatch
	{
		public enum MatchStatus { Active, AutoMatching, Cancelled, Complete, Expired, Unknown, Deleted }
		public enum MatchTurnStatus { Complete, Invited, MyTurn, TheirTurn, Unknown }

		public string MatchId { get; internal set; }
		public byte[] Data { get; internal set; }
		public List<Participant> Participants { get; internal set; }
		public string SelfParticipantId { get; internal set; }
		public MatchStatus Status { get; internal set; }
		public MatchTurnStatus TurnStatus { get; internal set; }
	}

	public interface ITurnBasedMultiplayerClient
	{
		void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, Action<bool, TurnBasedMatch> callback);
		void AcceptFromInbox(Action<bool, TurnBasedMatch> callback);
		void TakeTurn(TurnBasedMatch match, byte[] data, string pendingParticipantId, Action<bool> callback);
		void Finish(TurnBasedMatch match, byte[] data, MatchOutcome outcome, Action<bool> callback);
	}

	class TurnBasedClient : ITurnBasedMultiplayerClient
	{
		class Record
		{
			public string id;
			public string[] players;
			public byte[] data;
			public string pending;
			public TurnBasedMatch.MatchStatus status = TurnBasedMatch.MatchStatus.Active;
			public int version, updated;
			public readonly Dictionary<string, int> seen = new Dictionary<string, int>();
		}

		readonly List<Record> records = new List<Record>();
		int clock;

		static string Self { get { return ((PlayGamesPlatform.LocalUser)PlayGamesPlatform.Instance.localUser).id; } }
		static string Participant(string playerId) { return "p_" + playerId; }

		Record Touch(Record r)
		{
			r.version++;
			r.updated = ++clock;
			r.seen[Self] = r.version;
			return r;
		}

		TurnBasedMatch View(Record r, string self)
		{
			TurnBasedMatch m = new TurnBasedMatch();
			m.MatchId = r.id;
			m.Data = r.data == null ? null : (byte[])r.data.Clone();
			m.Participants = r.players.Select(p => new Participant { DisplayName = PlayGamesPlatform.DisplayName(p), ParticipantId = Participant(p), Player = new Player() }).ToList();
			m.SelfParticipantId = Participant(self);
			m.Status = r.status;
			if (r.status == TurnBasedMatch.MatchStatus.Complete) m.TurnStatus = TurnBasedMatch.MatchTurnStatus.Complete;
			else m.TurnStatus = r.pending == Participant(self) ? TurnBasedMatch.MatchTurnStatus.MyTurn : TurnBasedMatch.MatchTurnStatus.TheirTurn;
			r.seen[self] = r.version;
			return m;
		}

		public void CreateWithInvitationScreen(uint minOpponents, uint maxOpponents, uint variant, Action<bool, TurnBasedMatch> callback)
		{
			if (!PlayGamesPlatform.Instance.localUser.authenticated) { callback(false, null); return; }
			Record r = new Record();
			r.id = "match" + (records.Count + 1);
			r.players = new[] { Self, PlayGamesPlatform.Roster.First(p => p[0] != Self)[0] };
			r.pending = Participant(Self);
			records.Add(Touch(r));
			callback(true, View(r, Self));
		}

		// The invited player sees a match once its creator has taken the first turn.
		static bool Visible(Record r, string player) { return r.players[0] == player || r.players.Contains(player) && r.version > 1; }

		// Whether the match changed since the player last saw it.
		static bool Changed(Record r, string player)
		{
			int seenVersion;
			return !r.seen.TryGetValue(player, out seenVersion) || seenVersion != r.version;
		}

		// A match waits on a player when it is their turn, or when it has finished since they last saw it.
		static bool Waits(Record r, string player)
		{
			return Visible(r, player) && (r.status == TurnBasedMatch.MatchStatus.Complete ? Changed(r, player) : r.pending == Participant(player));
		}

		/// The oldest match that waits on the signed-in player; when none waits, the one updated last.
		public void AcceptFromInbox(Action<bool, TurnBasedMatch> callback)
		{
			Record match = records.FirstOrDefault(r => Waits(r, Self)) ?? records.Where(r => Visible(r, Self)).OrderBy(r => r.updated).LastOrDefault();
			if (match == null) callback(false, null);
			else callback(true, View(match, Self));
		}

		public void TakeTurn(TurnBasedMatch match, byte[] data, string pendingParticipantId, Action<bool> callback)
		{
			Record r = records.First(x => x.id == match.MatchId);
			if (r.status != TurnBasedMatch.MatchStatus.Active || r.pending != Participant(Self)) { callback(false); return; }
			r.data = data;
			r.pending = pendingParticipantId;
			Touch(r);
			callback(true);
		}

		public void Finish(TurnBasedMatch match, byte[] data, MatchOutcome outcome, Action<bool> callback)
		{
			Record r = records.First(x => x.id == match.MatchId);
			r.data = data;
			r.status = TurnBasedMatch.MatchStatus.Complete;
			Touch(r);
			callback(true);
		}

		// One notice for what waits on the player and changed since they saw it: an invitation for a match new to them,
		// else the match itself.
		internal void DeliverWaiting(string player, PlayGamesClientConfiguration configuration)
		{
			Record r = records.FirstOrDefault(x => Waits(x, player) && Changed(x, player));
			if (r == null) return;
			if (!r.seen.ContainsKey(player)) configuration.invitationDelegate(new Invitation(), false);
			else configuration.matchDelegate(View(r, player), true);
		}
	}
}
