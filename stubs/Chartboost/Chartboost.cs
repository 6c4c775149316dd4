// Stand-in for the Chartboost ads SDK: no ad is shown; each call is logged and kept for the host.
using System.Collections.Generic;
using UnityEngine;

namespace ChartboostSDK
{
	public sealed class CBLocation
	{
		readonly string _name;

		CBLocation(string name) { _name = name; }

		public static readonly CBLocation Default = new CBLocation("Default");
		public static readonly CBLocation Startup = new CBLocation("Startup");
		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");
		public static readonly CBLocation GameOver = new CBLocation("Game Over");

		public override string ToString() { return _name; }
	}

	public static class Chartboost
	{
		static readonly List<string> _asked = new List<string>();

		static Chartboost() { Host.resetting += _asked.Clear; }

		// Host-facing: what was asked for, oldest first ("interstitial: Startup", "more apps: Default").
		public static IList<string> asked { get { return _asked.AsReadOnly(); } }

		public static void showInterstitial(CBLocation location) { Ask("interstitial: " + location); }
		public static void showMoreApps(CBLocation location) { Ask("more apps: " + location); }

		static void Ask(string what)
		{
			_asked.Add(what);
			Debug.Log("Chartboost: " + what + " (nothing is shown)");
		}
	}
}
