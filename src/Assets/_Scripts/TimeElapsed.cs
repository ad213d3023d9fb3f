/*
 * Static run clock that adds frame deltas and keeps the elapsed time as text. Every change goes
 * through updateText, so the minute, second and combined strings always match timeElapsed.
 * ConvertSecondsToString formats a separate value and does not touch this state.
 */
using UnityEngine;

public class TimeElapsed : ScriptableObject
{
	public static float timeElapsed = 0.0f;
	
	private static int timeElapsedInt = 0;
		
	public static string timeElapsedMinuteText = "0";
	public static string timeElapsedSecondText = "0";
	public static string timeElapsedText;
	
	public static void reset()
	{		
		timeElapsed = 0.0f;
		timeElapsedInt = 0;
		
		updateText();
	}
	
	public static void addTime(float delta)
	{		
		timeElapsed += delta;

		updateText();
	}
	
	private static void updateText()
	{
		// Whole seconds, so 125.7 s gives minutes "2" and seconds "5", which become "02:05".
		timeElapsedInt = (int)Mathf.Floor(timeElapsed);
		
		timeElapsedMinuteText = Mathf.Floor(timeElapsedInt / 60f).ToString();
		timeElapsedSecondText = (timeElapsedInt % 60).ToString();
		
		string timeElapsedSecondText_ = timeElapsedSecondText;
		if (timeElapsedSecondText_.Length == 1) timeElapsedSecondText_ = "0" + timeElapsedSecondText_;
		
		string timeElapsedMinuteText_ = timeElapsedMinuteText;
		// Only one-digit minutes are padded, so 100 minutes or more shows as is.
		if (timeElapsedMinuteText_.Length == 1) timeElapsedMinuteText_ = "0" + timeElapsedMinuteText_;
		
		timeElapsedText = timeElapsedMinuteText_ + ":" + timeElapsedSecondText_;
	}
	
	/// <summary>
	/// Does not pad. 45 gives "45sn" and 125 gives "2dk 5sn"; the minute part is left out only when
	/// it is "0".
	/// </summary>
	public static string ConvertSecondsToString(int seconds)
	{
		string timeElapsedMinuteText = Mathf.Floor(seconds / 60f).ToString();
		string timeElapsedSecondText = (seconds % 60).ToString();			
	
		if (timeElapsedMinuteText == "0")
			return timeElapsedSecondText + "sn";
		
		return timeElapsedMinuteText + "dk " + timeElapsedSecondText + "sn";
	}
}
