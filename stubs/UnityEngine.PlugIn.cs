// Stand-in for the maker's plug-in library (UnityEngine.PlugIn), which cannot run here.
// The config is a real key=value file; PauseShow and PurchaseShow only print, and buy nothing.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine.PlugIn
{
	public static class utils
	{
		public static string GetWritablePath() => Application.persistentDataPath;
	}

	public static class Storage
	{
		static string FilePath => utils.GetWritablePath() + "/config.txt";

		public static string ReadConfig(string key, string defaultValue)
		{
			string line = File.Exists(FilePath) ? File.ReadLines(FilePath).FirstOrDefault(l => l.StartsWith(key + "=")) : null;
			return line == null ? defaultValue : line.Substring(key.Length + 1);
		}

		public static void WriteConfig(string key, string value)
		{
			Directory.CreateDirectory(utils.GetWritablePath());
			string[] lines = File.Exists(FilePath) ? File.ReadAllLines(FilePath).Where(l => !l.StartsWith(key + "=")).ToArray() : new string[0];
			File.WriteAllLines(FilePath, lines.Append(key + "=" + value));
		}
	}

	public static class Utils
	{
		public static bool isNetworkConnected() => Application.internetReachability != NetworkReachability.NotReachable;
		public static void PauseShow() => Console.WriteLine("[plug-in] PauseShow");
		public static void PurchaseShow() => Console.WriteLine("[plug-in] PurchaseShow");
	}
}
