/*
 * Keeps a persisted progress percentage for each tiered achievement and forwards progress to the
 * platform's Social API. Awake either seeds the list and writes it to the save file on first run,
 * or loads the saved list. The list lives in a static field, so Report only works after an
 * instance has run Awake. Report turns a key name plus thresholds into local identifiers, adds
 * progress to each match, sends it under the platform identifier and saves the whole model again.
 */
using UnityEngine;
using GooglePlayGames;
using System;

/// <summary>
/// Achievement helper.
/// </summary>
public class AchievementHelper : MonoBehaviour 
{
	/// <summary>
	/// Root object serialized to and from the save file by TBModelGeneric.
	/// </summary>
	[Serializable]
	internal class AchievementModel : TBModel
	{
		public Achievement[] achievements;
	}
	
	/// <summary>
	/// One achievement entry: the local identifier is what Report builds and searches for, and the
	/// platform identifier is what is sent to Social.ReportProgress.
	/// </summary>
	[Serializable]
	internal class Achievement
	{
		public string identifier;
		public string androidIdentifier;
		/// <summary>
		/// Accumulated progress in percent, starting at 0 and raised by Report.
		/// </summary>
		public float percent;
		
		public Achievement(string identifier, string androidIdentifier)
		{
			this.identifier = identifier;
			this.androidIdentifier = androidIdentifier;
			this.percent = 0.0f;
		}
	}
	
	const string SAVEFILE = "achievement_helper.dat";
	
	/// <summary>
	/// Shared by every static method here; it stays null until some instance's Awake has seeded or
	/// loaded it.
	/// </summary>
	static AchievementModel m_achievements;
		
	void Awake()
	{
		// First run: each local identifier is a key prefix followed by its threshold, which is the
		// form Report rebuilds from its two arguments.
		if (!TBModelGeneric<AchievementModel>.IsGenerated(SAVEFILE))
		{
			m_achievements = new AchievementModel();
			m_achievements.achievements = new Achievement[]{new Achievement("total100", 	"ACHIEVEMENT_ID_TOTAL_100"),
														    new Achievement("total250",     "ACHIEVEMENT_ID_TOTAL_250"),
															new Achievement("total500",     "ACHIEVEMENT_ID_TOTAL_500"),
														    
															new Achievement("time100",      "ACHIEVEMENT_ID_TIME_100"),
															new Achievement("time250",      "ACHIEVEMENT_ID_TIME_250"),
															new Achievement("time500",      "ACHIEVEMENT_ID_TIME_500"),
														    
															new Achievement("strawberry100","ACHIEVEMENT_ID_STRAWBERRY_100"),
															new Achievement("strawberry250","ACHIEVEMENT_ID_STRAWBERRY_250"),
															new Achievement("strawberry500","ACHIEVEMENT_ID_STRAWBERRY_500"),
														    
															new Achievement("chocolate100", "ACHIEVEMENT_ID_CHOCOLATE_100"),
															new Achievement("chocolate250", "ACHIEVEMENT_ID_CHOCOLATE_250"),
															new Achievement("chocolate500", "ACHIEVEMENT_ID_CHOCOLATE_500"),
														    
															new Achievement("banana100",    "ACHIEVEMENT_ID_BANANA_100"),
															new Achievement("banana250",    "ACHIEVEMENT_ID_BANANA_250"),
															new Achievement("banana500",    "ACHIEVEMENT_ID_BANANA_500"),
														    
															new Achievement("duel1",        "ACHIEVEMENT_ID_DUEL_1"),
															new Achievement("duel5",        "ACHIEVEMENT_ID_DUEL_5"),
															new Achievement("duel20",       "ACHIEVEMENT_ID_DUEL_20"),
															new Achievement("duel50",       "ACHIEVEMENT_ID_DUEL_50"),
													 		new Achievement("duel100",      "ACHIEVEMENT_ID_DUEL_100")};
			
			TBModelGeneric<AchievementModel>.Save(m_achievements, SAVEFILE);
		}
		
		else
		{		
			// Later runs load the saved list, so earlier progress carries over.
			m_achievements = TBModelGeneric<AchievementModel>.Update(SAVEFILE);
		}
	}
	
	public static void Authenticated()
	{
			
	}
	
	/// <summary>
	/// For each threshold, adds the given amount as a share of that threshold. With keyName
	/// "total", keyAmount {100, 250, 500} and added 10, total100 gains 10%, total250 gains 4% and
	/// total500 gains 2%.
	/// </summary>
	public static void Report(string keyName, int[] keyAmount, float added)
	{
		// Without an authenticated user nothing is added or saved, so progress made while signed
		// out is not counted.
		if (!Social.localUser.authenticated) return;
		
		for (int i = 0; i < keyAmount.Length; ++i)
		{
			int keyAmount_ = keyAmount[i];
			string keyName_ = keyName + keyAmount_.ToString();
			Achievement achievement = GetAchievementWithId(keyName_);

			// Entries already at 100 or more are skipped, so they get no further increase or
			// report.
			if (achievement.percent < 100)
			{
				achievement.percent += (added / keyAmount_) * 100.0f;
				Social.ReportProgress(achievement.androidIdentifier, achievement.percent, null);
			}
		}
		
		// Saves once after the loop rather than once per entry.
		TBModelGeneric<AchievementModel>.Save(m_achievements, SAVEFILE);
	}
	
	private static Achievement GetAchievementWithAndroidId(string androidId)
	{		
		foreach(Achievement achievement in m_achievements.achievements)
		{
			if (achievement.androidIdentifier == androidId)
				return achievement;
		}
		
		return null;
	}
	
	/// <summary>
	/// Linear search that returns the first entry whose local identifier matches, or null when none
	/// does.
	/// </summary>
	private static Achievement GetAchievementWithId(string id)
	{		
		foreach(Achievement achievement in m_achievements.achievements)
		{
			if (achievement.identifier == id)
				return achievement;
		}
		
		return null;
	}
}
