// Stand-in of the GameAnalytics SDK: logs the events it is sent.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
	public static class GameAnalytics
	{
		public static void NewDesignEvent(string eventName, float eventValue)
		{
			// Only logs the event; the real SDK sends it on to GameAnalytics.
			Debug.Log("GameAnalytics: design event \"" + eventName + "\" " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01)
		{
			Debug.Log("GameAnalytics: progression event " + progressionStatus + " \"" + progression01 + "\"");
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			Debug.Log("GameAnalytics: progression event " + progressionStatus + " \"" + progression01 + "\" score " + score);
		}
	}
}
