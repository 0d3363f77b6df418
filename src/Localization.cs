using System.Collections.Generic;
using UnityEngine;

public static class Localization
{
	// Each key's text in English, then Chinese.
	static Dictionary<string, string[]> table = new Dictionary<string, string[]> {
		{ "txtBest", new[] { "Best", "最高" } },
		{ "txtToday", new[] { "Today", "今日" } },
		{ "txtBalls", new[] { "balls", "球" } },
		{ "txtNotification0", new[] { "Your balls are waiting for you!", "你的球在等你!" } },
		{ "txtNotification1", new[] { "Come back and beat your best!", "回来打破你的纪录!" } },
		{ "txtNotification2", new[] { "A new day, a new record!", "新的一天, 新的纪录!" } },
	};

	public static string getCurFlag()
	{
		return Application.systemLanguage == SystemLanguage.Chinese ? "China" : "English";
	}

	public static string getLocalString(string key)
	{
		return table[key][getCurFlag() == "China" ? 1 : 0];
	}
}
