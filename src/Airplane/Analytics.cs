/*
 * Logs named events with optional properties through Amplitude, running Init on the first LogEvent
 * if it was never called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Airplane
{
	public class Analytics
	{
		private static bool isInited = false;

		public static void Init()
		{
			Amplitude.Instance.init ("YOUR_AMPLITUDE_API_KEY");
			isInited = true;
		}

		public static void LogEvent(string eventName, Dictionary<string, object> values = null)
		{
			if (!isInited)
			{
				Init ();
			}

			Amplitude.Instance.logEvent(eventName, values);
		}
	}
}
