// Plain stand-in for the GameAnalytics service (GA): every event is written to the log instead of being sent.
using UnityEngine;

public class GA
{
	public static GA_API API { get; private set; } = new GA_API();

	public class GA_API
	{
		public GA_Design Design = new GA_Design();
		public GA_Debug Debugging = new GA_Debug();
	}
}

public class GA_Design
{
	public void NewEvent(string eventName) { Debug.Log("GA event: " + eventName); }
	public void NewEvent(string eventName, float eventValue) { Debug.Log("GA event: " + eventName + " = " + eventValue); }
}

public class GA_Debug
{
	public void SubmitError(string eventName, string message, LogType type) { Debug.Log("GA error (" + type + "): " + eventName + ": " + message); }
}
