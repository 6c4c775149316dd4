// Stand-in for the Apsalar analytics SDK: no event is sent; each one is logged and kept for the host.
using System.Collections.Generic;
using UnityEngine;

public static class Apsalar
{
	static readonly List<string> _sent = new List<string>();

	static Apsalar() { Host.resetting += _sent.Clear; }

	// Host-facing: the events, oldest first.
	public static IList<string> sent { get { return _sent.AsReadOnly(); } }

	public static void SendEvent(string eventName)
	{
		_sent.Add(eventName);
		Debug.Log("Apsalar: event " + eventName + " (nothing is sent)");
	}
}
