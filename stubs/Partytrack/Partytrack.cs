// Stand-in for the Partytrack install-tracking SDK: records the start and the events and logs them; nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class Partytrack
{
	private static readonly List<int> events = new List<int>();

	public static int appId { get; private set; }

	public static bool started { get; private set; }

	public static IList<int> sentEvents { get { return events.AsReadOnly(); } }

	public static void start(int appId, string appKey)
	{
		Partytrack.appId = appId;
		started = true;
		Debug.Log("Partytrack.start " + appId);
	}

	public static void sendEvent(int eventId)
	{
		events.Add(eventId);
		Debug.Log("Partytrack.sendEvent " + eventId);
	}
}
