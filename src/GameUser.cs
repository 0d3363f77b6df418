using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.PlugIn;

[Serializable]
public class GameUser
{
	[Serializable]
	public class Record
	{
		public string date;
		public float spendTim;
		public long score;
	}

	static GameUser instance;

	// The interrupted run: one entry per saved ball, and its score, time and ad counters.
	public List<int> dataDotsList = new List<int>();
	public long lastRecord;
	public bool lastFirstExtraBalls;
	public int lastGameExtraBallsTimes;
	public float lastTime;

	public string dateStr = "";
	public int keepPlayTims = 1;
	public bool isNoAds;
	public long bestRecord;
	public List<int> otherGamesClick = new List<int>();
	public int guideStep;
	public List<Record> records = new List<Record>();

	static string FilePath => utils.GetWritablePath() + "/user.json";

	public static GameUser Instance {
		get {
			if (instance == null) {
				instance = File.Exists(FilePath) ? JsonUtility.FromJson<GameUser>(File.ReadAllText(FilePath)) : new GameUser();
			}
			return instance;
		}
	}

	public static void Save()
	{
		Directory.CreateDirectory(utils.GetWritablePath());
		File.WriteAllText(FilePath, JsonUtility.ToJson(Instance));
	}

	public void ClearLastGameData()
	{
		dataDotsList.Clear();
		lastRecord = 0;
		lastFirstExtraBalls = false;
		lastGameExtraBallsTimes = 0;
		lastTime = 0f;
	}
}
