// Stand-in for the analytics services: each event is recorded as a console log line.
using UnityEngine;

public class FlurryHelper
{
}

public static class FlurryLogSender
{
	public static void LogRecord(string record, bool timed)
	{
		Debug.Log("[analytics] flurry " + record + (timed ? " (timed)" : ""));
	}
}

public class DWATTHelper
{
	public static void logEvent(string eventName, string key, string value)
	{
		Debug.Log("[analytics] event " + eventName + " " + key + "=" + value);
	}

	public static void endStageEvent(bool cleared)
	{
		Debug.Log("[analytics] stage end " + (cleared ? "cleared" : "not cleared"));
	}
}
