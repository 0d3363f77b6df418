using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using com.vector;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Each test builds the start's scene from a fresh save folder and drives it as the start does.
// The engine stand-in is static, so all tests stand in this one class and run one at a time.
public class GameTests : IDisposable
{
	string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

	public GameTests()
	{
		Directory.CreateDirectory(folder);
		Directory.SetCurrentDirectory(folder);
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		CultureInfo.CurrentUICulture = new CultureInfo("en-US");
		Application.platform = RuntimePlatform.LinuxPlayer;
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		VectorAds.adReady = true;
		NewScene();
	}

	public void Dispose()
	{
		Directory.SetCurrentDirectory(Path.GetTempPath());
		Directory.Delete(folder, true);
	}

	// The app started again: the save is read anew from its folder.
	static void NewScene()
	{
		typeof(GameUser).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		VectorAds.calls.Clear();
		VectorNative.calls.Clear();
		Program.LoadScene();
	}

	static void Send(string name, string method, string arg = null) => GameObject.Find(name).SendMessage(method, arg);
	static bool Shown(string name) => GameObject.Find(name).activeInHierarchy;
	static string Label(string name) => GameObject.Find(name).GetComponent<Text>()?.text ?? GameObject.Find(name).GetComponent<TextMeshProUGUI>().text;
	static GameSingle Board => (GameSingle)Game.main;
	static GameUser User => GameUser.Instance;
	static VectorAdsInstance Ads => UIManager.selfInstance.VAinstance;

	static void Frame() => Engine.Run(Engine.step);

	// Online, so that the extra-balls offer goes through the ad.
	static void ShowGameVideoAd()
	{
		Send("GamePanel", "OnTouchStart");
		Engine.Run(30.1f);
		Send("GamePanel", "OnGameVideo");
	}

	[Fact]
	public void LogoAndBestLabelFollowTheLanguage()
	{
		Assert.Equal("logoEN", GameObject.Find("logoGo").GetComponent<Image>().sprite.name);
		User.bestRecord = 1200;
		GameUser.Save();
		CultureInfo.CurrentUICulture = new CultureInfo("zh-CN");
		NewScene();
		Assert.Equal("logoCN", GameObject.Find("logoGo").GetComponent<Image>().sprite.name);
		Assert.Equal("最高: 1,200", Label("labBest"));
	}

	[Fact]
	public void HomeScreenShowsTheMenu()
	{
		Assert.All(new[] { "logoGo", "labBest", "dailyGo", "guideGo", "bottomGo", "settingGo", "skinGo", "recordsGo", "howToPlayGo" }, name => Assert.True(Shown(name)));
		Assert.All(new[] { "pauseGo", "labNow", "timeGo", "gameVideoGo", "startVideoGo", "ResumePanel" }, name => Assert.False(Shown(name)));
	}

	[Fact]
	public void TouchStartsTheRun()
	{
		Send("GamePanel", "OnTouchStart");
		Assert.False(Shown("bottomGo") || Shown("guideGo") || Shown("logoGo"));
		Assert.True(Shown("labNow") && Shown("timeGo") && Shown("pauseGo"));
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Assert.True(Board.touchBase.touchStarted);
	}

	[Fact]
	public void ScoreEasesInStepsRoundedTowardZeroThenSnaps()
	{
		Send("GamePanel", "OnTouchStart");
		Send("GamePanel", "AddScore", "259");
		Frame();
		Assert.Equal("25", Label("labNow"));
		Engine.Run(1f);
		Send("GamePanel", "AddScore", "19");
		Frame();
		Assert.Equal("278", Label("labNow"));
	}

	[Fact]
	public void ClockCountsRealSeconds()
	{
		Send("GamePanel", "OnTouchStart");
		Engine.Run(75.4f);
		Assert.Equal("01:15", Label("labCostTim"));
	}

	[Fact]
	public void TimeShowsTwoDigitMinutesOnlyBelowTenMinutes()
	{
		foreach (var (seconds, text) in new[] { (599.9f, "09:59"), (725f, "12:05") }) {
			User.dataDotsList.Add(0);
			User.lastTime = seconds;
			GameUser.Save();
			NewScene();
			Assert.Equal(text, Label("labCostTim"));
		}
	}

	[Fact]
	public void PauseSavesTheRunAndOpensThePanelAfterTheScreenshot()
	{
		Send("GamePanel", "OnTouchStart");
		Send("GamePanel", "AddScore", "300");
		Send("GamePanel", "OnPause");
		Assert.Equal(300, User.lastRecord);
		Assert.Single(User.dataDotsList);
		Assert.Equal(0f, Time.timeScale);
		Engine.Run(0.1f);
		Assert.False(Shown("PausePanel"));
		Assert.True(File.Exists("data/share.png"));
		Engine.Run(0.15f);
		Assert.True(Shown("PausePanel"));
	}

	[Fact]
	public void ResumeGoesOnWithTheRun()
	{
		Send("GamePanel", "OnTouchStart");
		Engine.Run(75.4f);
		Send("GamePanel", "OnPause");
		Engine.Run(0.3f);
		GameObject.Find("PausePanel").SetActive(false);
		Send("GamePanel", "OnResume", "true");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Engine.Run(1f);
		Assert.Equal("01:16", Label("labCostTim"));

		Send("GamePanel", "OnPause");
		Send("GamePanel", "OnResume", "false");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void InterruptedRunIsPickedUpRevivedAndRestarted()
	{
		Send("GamePanel", "OnDailyAdd");
		Send("GamePanel", "OnTouchStart");
		Send("GamePanel", "AddScore", "500");
		Engine.Run(75.4f);
		Send("GamePanel", "OnApplicationPause", "true");
		NewScene();
		Assert.True(Shown("ResumePanel"));
		Assert.Equal("500", Label("labNow"));
		Assert.Equal("01:15", Label("labCostTim"));
		Send("GamePanel", "OnTouchStart");
		Assert.Equal(Game.PLAYSTATUS.STOP, Board.status);

		Send("GamePanel", "OnRevive");
		Assert.False(Shown("ResumePanel"));
		Assert.Equal(2, Board.controlBalls);

		Send("GamePanel", "OnRestart");
		Assert.Empty(User.dataDotsList);
		Assert.Equal(0, User.lastRecord);
		Assert.True(Shown("logoGo"));
	}

	[Fact]
	public void DailyBonusAddsBallsAndRaisesTheStreak()
	{
		Assert.Equal("+1", Label("labDailyAdd"));
		Send("GamePanel", "OnDailyAdd");
		Assert.False(Shown("dailyGo"));
		Assert.Equal(2, Board.controlBalls);
		Assert.Contains("\"keepPlayTims\":2", File.ReadAllText("data/user.json"));
	}

	[Fact]
	public void DailyBonusIsCappedAtThreeAndOncePerUtcDay()
	{
		User.keepPlayTims = 5;
		User.dateStr = DateTime.UtcNow.AddDays(-1).ToString("D");
		GameUser.Save();
		NewScene();
		Assert.Equal("+3", Label("labDailyAdd"));
		User.dateStr = DateTime.UtcNow.ToString("D");
		GameUser.Save();
		NewScene();
		Assert.False(Shown("dailyGo"));
	}

	[Fact]
	public void StartVideoGivesBallsOnlineAfterTheAdAndOfflineAtOnce()
	{
		Send("GamePanel", "OnDailyAdd");
		Assert.True(Shown("startVideoGo"));
		Send("GamePanel", "OnStartVideo");
		Assert.Contains("107 ", VectorAds.calls);
		Assert.Equal(2, Board.controlBalls);
		Ads.OnCallBack(1, "true");
		Assert.Equal(7, Board.controlBalls);
		Assert.True(User.lastFirstExtraBalls);

		Send("GamePanel", "OnRestart");
		Application.internetReachability = NetworkReachability.NotReachable;
		Send("GamePanel", "OnStartVideo");
		Assert.Equal(6, Board.controlBalls);
	}

	[Fact]
	public void ExtraBallsOfferShowsAfterItsTimeAndStopsAtItsCount()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Send("GamePanel", "OnTouchStart");
		for (int i = 0; i < Ads.adData.gameBallsTimes; i++) {
			Engine.Run(29f);
			Assert.False(Shown("gameVideoGo"));
			Engine.Run(1.1f);
			Assert.True(Shown("gameVideoGo"));
			Assert.Equal("101 ", VectorAds.calls.Last());
			Send("GamePanel", "OnGameVideo");
		}
		Assert.Equal(7, Board.controlBalls);
		Engine.Run(31f);
		Assert.False(Shown("gameVideoGo"));
	}

	[Fact]
	public void ExtraBallsOfferHidesAfterThirtySecondsAndCountsAgain()
	{
		Send("GamePanel", "OnTouchStart");
		Engine.Run(30.1f);
		Engine.Run(30f);
		Assert.False(Shown("gameVideoGo"));
		Assert.Equal("100 ", VectorAds.calls.Last());
		Engine.Run(29f);
		Assert.False(Shown("gameVideoGo"));
		Engine.Run(1.1f);
		Assert.True(Shown("gameVideoGo"));
	}

	[Fact]
	public void GameVideoAdCallbackResumesPlayAndGivesBalls()
	{
		ShowGameVideoAd();
		Assert.Equal(Game.PLAYSTATUS.STOP, Board.status);
		Assert.Equal(0f, Time.timeScale);
		Ads.OnCallBack(0, "");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Assert.Equal(4, Board.controlBalls);
		Assert.Null(Ads.mCallBack);

		// No ad ready when tapped: play goes on without balls.
		Engine.Run(30.1f);
		VectorAds.adReady = false;
		Send("GamePanel", "OnGameVideo");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal(4, Board.controlBalls);
	}

	[Fact]
	public void OtherAdCallbacksGrantNothingAndEndTheAd()
	{
		Send("GamePanel", "OnDailyAdd");
		foreach (var (type, msg) in new[] { (1, "false"), (2, "true") }) {
			Send("GamePanel", "OnRestart");
			Send("GamePanel", "OnStartVideo");
			Ads.OnCallBack(type, msg);
			Assert.Equal(1, Board.controlBalls);
			Assert.Null(Ads.mCallBack);
		}
		ShowGameVideoAd();
		Ads.OnCallBack(0, "");
		Assert.Equal(1 + Ads.adData.gameVideoBalls, Board.controlBalls);
	}

	[Fact]
	public void OffersAreKeptBackAtTheBallLimitAndWithNoAdReady()
	{
		void NoOffers()
		{
			Engine.Run(2f);
			Assert.False(Shown("startVideoGo"));
			Send("GamePanel", "OnTouchStart");
			Engine.Run(31f);
			Assert.False(Shown("gameVideoGo"));
		}

		Board.controlBalls = Board.AllBallLimit - 4;
		Send("GamePanel", "OnDailyAdd");
		NoOffers();
		VectorAds.adReady = false;
		Send("GamePanel", "OnRestart");
		NoOffers();
	}

	[Fact]
	public void SisterGameOpensItsStorePageOnce()
	{
		Frame();
		Assert.True(Shown("otherGamesGo0"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		Send("GamePanel", "OnOtherGames");
		Assert.Contains("129 1400184811", VectorNative.calls);
		Assert.False(Shown("otherGamesGo0"));
		Send("GamePanel", "OnRestart");
		Engine.Run(1f);
		Assert.False(Shown("otherGamesGo0"));
	}

	[Fact]
	public void FastModeSpeedsTimeButNotTheClock()
	{
		Send("GamePanel", "OnTouchStart");
		Send("GamePanel", "OnFast");
		Assert.Equal(5f, Time.timeScale);
		Engine.Run(2f);
		Assert.Equal("00:02", Label("labCostTim"));
		Send("GamePanel", "OnStopFast");
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void PanelsOpenOverTheGamePanelAndCloseBackToIt()
	{
		foreach (var (button, panel) in new[] { ("OnSetting", "SettingPanel"), ("OnSkin", "SkinsPanel"), ("OnRecords", "HistoryPanel"), ("OnHowToPlay", "HowToPlayPanel") }) {
			Send("GamePanel", button);
			Assert.True(Shown(panel));
			Send("GamePanel", "OnTouchStart");
			Assert.Equal(Game.PLAYSTATUS.STOP, Board.status);
			Send(panel, "OnClose");
			Assert.False(Shown(panel));
		}
		Send("GamePanel", "OnCheat");
		Assert.True(Shown("CheatPanel"));
		Send("GamePanel", "OnTouchStart");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
	}

	[Fact]
	public void BackKeyPausesTheRun()
	{
		Send("GamePanel", "OnTouchStart");
		Engine.Run(Engine.step, KeyCode.Escape);
		Assert.Equal(Game.PLAYSTATUS.STOP, Board.status);
		Engine.Run(0.3f);
		Assert.True(Shown("PausePanel"));
	}

	[Fact]
	public void FinishedRunsAreRecordedAndListedBestFirst()
	{
		foreach (string score in new[] { "300", "1200" }) {
			Send("GamePanel", "OnTouchStart");
			Send("GamePanel", "AddScore", score);
			Engine.Run(2f);
			Send("GamePanel", "GameFinish");
			Engine.Run(1f);
			Assert.True(Shown("PassPanel"));
			Send("PassPanel", "OnNewGame");
		}
		Assert.Equal("Best: 1,200", Label("labBest"));
		Send("GamePanel", "OnRecords");
		HistoryItem[] rows = UIManager.selfInstance.historyPanel.items;
		Assert.Equal(new[] { "1", "1,200", "00:02" }, new[] { rows[0].labIndex.text, rows[0].labScore.text, rows[0].labSpendTim.text });
		Assert.Equal(DateTime.Now.ToString("yyyy-MM-dd"), rows[1].labDate.text);
		Assert.Equal("300", rows[1].labScore.text);
		Assert.False(rows[2].gameObject.activeSelf);
		NewScene();
		Assert.False(Shown("ResumePanel"));
	}

	[Fact]
	public void FirstEntrySchedulesTheDailyReminder()
	{
		Engine.Run(0.5f);
		Assert.Contains(VectorNative.calls, call => call.StartsWith("123 ") && call.Contains("Today +2 balls!"));
		Application.platform = RuntimePlatform.IPhonePlayer;
		NewScene();
		Engine.Run(0.5f);
		Assert.Equal(new[] { "130 " }, VectorNative.calls);
		UIManager.selfInstance.VNinstance.OnCallBack(4, "true");
		Assert.StartsWith("123 ", VectorNative.calls.Last());
	}

	[Fact]
	public void ReminderAfterALongStreakIsAGenericMessage()
	{
		User.keepPlayTims = 4;
		GameUser.Save();
		NewScene();
		Engine.Run(0.5f);
		Assert.DoesNotContain("Today", VectorNative.calls.Single());
	}

	[Fact]
	public void IosRefusalIsStoredAndNotAskedAgain()
	{
		Application.platform = RuntimePlatform.IPhonePlayer;
		NewScene();
		Engine.Run(0.5f);
		UIManager.selfInstance.VNinstance.OnCallBack(4, "false");
		NewScene();
		Engine.Run(0.5f);
		Assert.Empty(VectorNative.calls);
	}

	[Fact]
	public void InterstitialShowsOnEntryAfterTheGuideAndOnReturnToForeground()
	{
		Engine.Run(0.5f);
		Assert.DoesNotContain("105 ", VectorAds.calls);
		Send("UIManager", "OnApplicationPause", "false");
		Assert.Contains("105 ", VectorAds.calls);
		NewScene();
		Engine.Run(0.5f);
		Assert.Contains("105 ", VectorAds.calls);
	}

	[Fact]
	public void AndroidSkipsTheForegroundAdAndOnePauseAfterAnInGameAd()
	{
		Application.platform = RuntimePlatform.Android;
		NewScene();
		Ads.adData.ngsCount = 0;
		ShowGameVideoAd();
		Ads.OnCallBack(0, "");
		VectorAds.calls.Clear();
		Send("UIManager", "OnApplicationPause", "false");
		Assert.DoesNotContain("105 ", VectorAds.calls);
		Send("GamePanel", "OnApplicationPause", "true");
		Assert.Equal(Game.PLAYSTATUS.RUN, Board.status);
		Send("GamePanel", "OnApplicationPause", "true");
		Assert.Equal(Game.PLAYSTATUS.STOP, Board.status);
	}
}
