/*
 * Keeps lifetime totals and best-run values for boxes, time and three flavour counts in
 * PlayerPrefs. Start seeds every key with 0 when it is absent. SaveStats adds each finished run to
 * the totals and may replace the best set, and the static getters read the stored values.
 */
using UnityEngine;

public class StatsProxy : MonoBehaviour
{
	const string TOTAL_BOX 		= "TOTAL_BOX";
	const string TOTAL_TIME 	= "TOTAL_TIME";
	
	const string TOTAL_STRAWBERRY	= "TOTAL_STRAWBERRY";
	const string TOTAL_CHOCOLATE	= "TOTAL_CHOCOLATE";
	const string TOTAL_BANANA 	    = "TOTAL_BANANA";
	
	const string BEST_BOX 		= "BEST_BOX";
	const string BEST_TIME 		= "BEST_TIME";
	
	const string BEST_STRAWBERRY	= "BEST_STRAWBERRY";
	const string BEST_CHOCOLATE		= "BEST_CHOCOLATE";
	const string BEST_BANANA 	    = "BEST_BANANA";

#region Unity Methods	
	void Start()
	{
		// Each missing key is written as 0, so the first SaveStats adds to zero and compares
		// against zero.
		if(!PlayerPrefs.HasKey(TOTAL_BOX))
		{
			PlayerPrefs.SetInt(TOTAL_BOX, 0);
		}
		
		if(!PlayerPrefs.HasKey(TOTAL_TIME))
		{
			PlayerPrefs.SetInt(TOTAL_TIME, 0);
		}
		
		if(!PlayerPrefs.HasKey(TOTAL_STRAWBERRY))
		{
			PlayerPrefs.SetInt(TOTAL_STRAWBERRY, 0);
		}
		
		if(!PlayerPrefs.HasKey(TOTAL_CHOCOLATE))
		{
			PlayerPrefs.SetInt(TOTAL_CHOCOLATE, 0);
		}
		
		if(!PlayerPrefs.HasKey(TOTAL_BANANA))
		{
			PlayerPrefs.SetInt(TOTAL_BANANA, 0);
		}
		
		if(!PlayerPrefs.HasKey(BEST_BOX))
		{
			PlayerPrefs.SetInt(BEST_BOX, 0);
		}
		
		if(!PlayerPrefs.HasKey(BEST_TIME))
		{
			PlayerPrefs.SetInt(BEST_TIME, 0);
		}
		
		if(!PlayerPrefs.HasKey(BEST_STRAWBERRY))
		{
			PlayerPrefs.SetInt(BEST_STRAWBERRY, 0);
		}
		
		if(!PlayerPrefs.HasKey(BEST_CHOCOLATE))
		{
			PlayerPrefs.SetInt(BEST_CHOCOLATE, 0);
		}
		
		if(!PlayerPrefs.HasKey(BEST_BANANA))
		{
			PlayerPrefs.SetInt(BEST_BANANA, 0);
		}
	}
#endregion 

#region Save Stats Method

	/// <summary>
	/// Totals always accumulate. The best values are replaced together, and only when boxCount
	/// strictly beats BEST_BOX, so they all describe the same run. For example, with a stored best
	/// of 12 boxes, a run of 12 leaves the bests untouched. A run of 15 boxes in 90 seconds stores
	/// 15 and 90 plus that run's three flavour counts.
	/// </summary>
	public static void SaveStats(int boxCount, int seconds, int strawberry, int chocolate, int banana)
	{
		PlayerPrefs.SetInt(TOTAL_BOX, PlayerPrefs.GetInt(TOTAL_BOX)+boxCount);
		PlayerPrefs.SetInt(TOTAL_TIME, PlayerPrefs.GetInt(TOTAL_TIME)+seconds);
		
		PlayerPrefs.SetInt(TOTAL_STRAWBERRY, PlayerPrefs.GetInt(TOTAL_STRAWBERRY)+strawberry);
		PlayerPrefs.SetInt(TOTAL_CHOCOLATE, PlayerPrefs.GetInt(TOTAL_CHOCOLATE)+chocolate);
		PlayerPrefs.SetInt(TOTAL_BANANA, PlayerPrefs.GetInt(TOTAL_BANANA)+banana);
		
		if(boxCount > PlayerPrefs.GetInt(BEST_BOX))
		{
			PlayerPrefs.SetInt(BEST_BOX, boxCount);
			PlayerPrefs.SetInt(BEST_TIME, seconds);
			
			PlayerPrefs.SetInt(BEST_STRAWBERRY, strawberry);
			PlayerPrefs.SetInt(BEST_CHOCOLATE, chocolate);
			PlayerPrefs.SetInt(BEST_BANANA, banana);
		}
	}
#endregion 
	
#region Public Getters
	
	//totals
	public static int GetTotalBox()
	{
		// Each getter returns PlayerPrefs.GetInt's default of 0 for a key that was never written.
		return PlayerPrefs.GetInt(TOTAL_BOX);
	}
	
	public static int GetTotalTime()
	{
		return PlayerPrefs.GetInt(TOTAL_TIME);
	}
	
	public static int GetTotalStrawberry()
	{
		return PlayerPrefs.GetInt(TOTAL_STRAWBERRY);
	}
	
	public static int GetTotalChocolate()
	{
		return PlayerPrefs.GetInt(TOTAL_CHOCOLATE);
	}
		
	public static int GetTotalBanana()
	{
		return PlayerPrefs.GetInt(TOTAL_BANANA);
	}
	
	//bests
	public static int GetBestBox()
	{
		return PlayerPrefs.GetInt(BEST_BOX);
	}
	
	public static int GetBestTime()
	{
		return PlayerPrefs.GetInt(BEST_TIME);
	}
	
	public static int GetBestStrawberry()
	{
		return PlayerPrefs.GetInt(BEST_STRAWBERRY);
	}
	
	public static int GetBestChocolate()
	{
		return PlayerPrefs.GetInt(BEST_CHOCOLATE);
	}
		
	public static int GetBestBanana()
	{
		return PlayerPrefs.GetInt(BEST_BANANA);
	}
	
#endregion 
}
