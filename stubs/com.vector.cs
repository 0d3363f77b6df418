// Stand-in for the maker's ad and native SDK (com.vector), which cannot run here.
// Not the SDK: it prints and keeps each call; 104 and 106 answer whether an interstitial / a video is ready.
using System;
using System.Collections.Generic;

namespace com.vector
{
	public static class VectorAds
	{
		public static bool adReady = true;
		public static List<string> calls = new List<string>();

		// 100/101 banner on/off, 104/106 interstitial/video ready?, 105/107 show it, 109 an event.
		public static string invokeAds(int code, string arg)
		{
			calls.Add(code + " " + arg);
			Console.WriteLine("[ads] " + code + " " + arg);
			return code == 104 || code == 106 ? (adReady ? "true" : "false") : "";
		}
	}

	public static class VectorNative
	{
		public static List<string> calls = new List<string>();

		// 123 schedules a local notification, 129 opens a store page, 130 asks leave to notify.
		public static string invokeNative(int code, string arg)
		{
			calls.Add(code + " " + arg);
			Console.WriteLine("[native] " + code + " " + arg);
			return "";
		}
	}
}
