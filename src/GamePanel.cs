/*
 * Drives the main game screen: it shows menu widgets before play and play widgets after the first
 * touch, tracks the running score and elapsed time, and offers extra balls from a daily bonus, a
 * start video and an in-game video. OnEnable restores a saved run from GameUser when one exists.
 * OnTouchStart or OnResume(false) then call GameStart, which hands control to Game.main. Update
 * advances the clock, eases the shown score toward targetScore and decides when reward buttons
 * appear. Ad rewards arrive later through OnAdsCallback, which grants balls, saves and
 * unsubscribes. The isEnd flag gates most button handlers so only one overlay or transition runs
 * at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.PlugIn;
using com.vector;

public class GamePanel : BasePanel
{
	/// <summary>
	/// Start assigns one of these two sprites to both logos, choosing logoCN when Localization
	/// reports the "China" flag.
	/// </summary>
	public Sprite logoEN;
	public Sprite logoCN;
	public GameObject phoneGo;
	public GameObject logoSmallGo;
	public GameObject logoGo;
	public GameObject settingGo;
	public GameObject pauseGo;
	public GameObject timeGo;
	public GameObject fastGo;
	public GameObject dailyGo;
	public GameObject startVideoGo;
	/// <summary>
	/// Only the entry at otherGameIndex is ever switched on by Update or GameStart.
	/// </summary>
	public GameObject[] otherGamesGo;
	public GameObject gameVideoGo;
	public GameObject howToPlayGo;
	public GameObject skinGo;
	public GameObject recordsGo;
	public TextMeshProUGUI labNow;
	public Text labBest;
	public TextMeshProUGUI labCostTim;
	public Text labDailyAdd;
	public Text labStartVideo;
	public Text labGameVideo;
	public GameObject bottomGo;
	public GameObject guideGo;

	/// <summary>
	/// nowScore is the displayed value, and targetScore is the real total; AddScore moves only the
	/// target, and Update closes the gap a little each frame.
	/// </summary>
	internal long nowScore, targetScore;
	/// <summary>
	/// Elapsed play seconds, counted in Update with unscaled time only while status is RUN, so fast
	/// mode does not speed the clock and a pause stops it.
	/// </summary>
	internal float costTim;

	/// <summary>
	/// Remembers the chosen speed (1 or 5) so OnResume can restore it after OnPause or OnGameVideo
	/// froze time at 0.
	/// </summary>
	float cacheTimeScale = 1f;

	/// <summary>
	/// Daily bonus size, capped at 3 in OnEnable and zeroed once claimed.
	/// </summary>
	int dailyAddNum;
	/// <summary>
	/// isStartVideo is true only while a start-video ad is pending its callback.
	/// </summary>
	bool firstIn = true, isStartVideo;
	internal bool isRunStartVideo;
	
	/// <summary>
	/// Seconds accumulated toward the once-per-second start-video recheck in Update.
	/// </summary>
	float checkStartVideoCount;

	/// <summary>
	/// -1 means no promo has been picked yet, -2 means promos stay hidden, and 0 or more is an
	/// index into otherGamesGo.
	/// </summary>
	int otherGameIndex = -1;

	bool isGameVideo;
	/// <summary>
	/// countGameVideo is the seconds of scaled play time since the in-game video button was last
	/// hidden, and shakeGameVideo is how long it has been visible.
	/// </summary>
	float countGameVideo;
	float shakeGameVideo;
	internal int gameVideoTimes;
	
	/// <summary>
	/// Set when an in-game video ad returns, so that the next application pause on Android skips
	/// OnPause once.
	/// </summary>
	bool androidNoPauseThisTime;

	protected new void Start()
    {
		// Locale decides the logo once per panel instance, so it is not repeated in OnEnable.
		base.Start();

		if (Localization.getCurFlag() == "China") {
			logoGo.GetComponent<Image>().sprite = logoCN;
			logoSmallGo.GetComponent<Image>().sprite = logoCN;
		}
		else {
			logoGo.GetComponent<Image>().sprite = logoEN;
			logoSmallGo.GetComponent<Image>().sprite = logoEN;
		}
	}

	protected new void OnEnable()
	{
		// Each entry into the panel starts at normal speed, which clears any fast mode left from
		// the last run.
		cacheTimeScale = 1f;
		Time.timeScale = cacheTimeScale;
		
		logoSmallGo.SetActive(false);

		// Every widget is switched on before base.OnEnable runs; the video and promo buttons are
		// hidden right after it, and the later steps hide whatever does not apply.
		logoGo.SetActive(true);
		settingGo.gameObject.SetActive(true);
		pauseGo.gameObject.SetActive(false);
		howToPlayGo.gameObject.SetActive(true);
		timeGo.SetActive(true);
		labBest.gameObject.SetActive(true);
		labNow.gameObject.SetActive(false);
		
		bottomGo.SetActive(true);
		guideGo.SetActive(true);
		dailyGo.SetActive(true);
		startVideoGo.SetActive(true);
		foreach(GameObject other in otherGamesGo) {
			other.SetActive(true);
		}
		gameVideoGo.SetActive(true);
		skinGo.SetActive(true);
		recordsGo.SetActive(true);

		isStartVideo = false;
		isGameVideo = false;
		countGameVideo = 0f;

		base.OnEnable();

		gameVideoGo.SetActive(false);
		foreach(GameObject other in otherGamesGo) {
			other.SetActive(false);
		}

        UIManager.selfInstance.VAinstance.SwitchBanner(true);

        // GameInit must run before gsm.controlBalls and AllBallLimit are read for the start-video
        // check below.
        Game.main.GameInit();

		GameSingle gsm = Game.main as GameSingle;

		// Subscribed on every enable and removed in OnDisable, so the handler is never attached
		// twice.
		UIManager.selfInstance.kbl.onBackKeyEvent += OnBackKeyEvent;

		GameUser gu = GameUser.Instance;

		// A saved run exists, so the score, time and reward counters come back from GameUser, and
		// isEnd locks the buttons until resumePanel's choice calls OnRevive or OnRestart.
		if (gu.dataDotsList.Count > 0) {
			logoGo.SetActive(false);
			dailyGo.SetActive(false);
			labBest.gameObject.SetActive(false);
			labNow.gameObject.SetActive(true);
			
			targetScore = gu.lastRecord;
			nowScore = targetScore;
			labNow.text = targetScore.ToString("N0");

			isRunStartVideo = gu.lastFirstExtraBalls;

			gameVideoTimes = gu.lastGameExtraBallsTimes;

			costTim = gu.lastTime;
			labCostTim.text = TimeText(costTim);
			timeGo.SetActive(true);

			isEnd = true;
			UIManager.selfInstance.resumePanel.gameObject.SetActive(true);
        }
        else {
			nowScore = 0;
			targetScore = 0;
			costTim = 0f;
			isRunStartVideo = false;
			gameVideoTimes = 0;

			timeGo.SetActive(false);
		}

		// Any difference from the stored date string, first launch included, offers the bonus; for
		// example, keepPlayTims 5 gives "+3" because of the cap.
		string toDayDate = DateTime.UtcNow.ToString("D");
		if (gu.dateStr != toDayDate) {
			dailyAddNum = gu.keepPlayTims;
            dailyAddNum = dailyAddNum >= 3 ? 3 : dailyAddNum;
			labDailyAdd.text = "+" + dailyAddNum;
		}
		else {
			dailyGo.SetActive(false);
		}

		labStartVideo.text = "+" + UIManager.selfInstance.VAinstance.adData.startVideoBalls;
		labGameVideo.text = "+" + UIManager.selfInstance.VAinstance.adData.gameVideoBalls;

		// The start video stays hidden if this run already used it, the daily bonus is still
		// showing, or its balls would pass the limit; for example, 10 video balls plus 95 balls
		// against a limit of 100 gives 105, so it is hidden.
		if (gu.lastFirstExtraBalls || dailyGo.activeSelf
			|| UIManager.selfInstance.VAinstance.adData.startVideoBalls + gsm.controlBalls > gsm.AllBallLimit) {
			startVideoGo.SetActive(false);
		}
		else {
			// If none of those blocks apply, the button is shown for no-ads users or when either
			// ad query returns "true".
			if (gu.isNoAds
				|| VectorAds.invokeAds(106, "") == "true"
				|| VectorAds.invokeAds(104, "") == "true")
			{
				startVideoGo.SetActive(true);
			}
			else {
				startVideoGo.SetActive(false);
			}
		}

		if (gu.bestRecord > 0)
        {
			labBest.text = Localization.getLocalString("txtBest") + ": " + gu.bestRecord.ToString("N0");
		}
        else
        {
			// With no best record yet, the label is blanked so no "Best: 0" shows.
			labBest.text = "";
        }
		fastGo.SetActive(false);
	}

    protected new void OnDisable()
    {
		base.OnDisable();
		UIManager.selfInstance.noAdsThisTime = false;
		UIManager.selfInstance.kbl.onBackKeyEvent -= OnBackKeyEvent;
	}

	private void OnBackKeyEvent()
	{
		OnPause();
	}
	
	/// <summary>
	/// Switches to the in-play layout, reloads score and counters from the saved run (or zero), and
	/// starts Game.main. OnResume(false) uses it too, so play after an in-game video resumes from
	/// the save written before the ad.
	/// </summary>
	void GameStart()
	{
		bottomGo.SetActive(false);
		guideGo.SetActive(false);
		labNow.gameObject.SetActive(true);
		labBest.gameObject.SetActive(false);
		logoGo.gameObject.SetActive(false);
		settingGo.gameObject.SetActive(false);
		timeGo.SetActive(true);
		pauseGo.gameObject.SetActive(true);
		howToPlayGo.gameObject.SetActive(false);
		dailyGo.gameObject.SetActive(false);
		startVideoGo.gameObject.SetActive(false);
		// The index may be -1 or -2 here, and only a real index can be hidden.
		if (otherGameIndex >= 0) {
			otherGamesGo[otherGameIndex].SetActive(false);
		}
		skinGo.gameObject.SetActive(false);
		recordsGo.SetActive(false);

		checkStartVideoCount = 0f;

		GameUser gu = GameUser.Instance;
        if (gu.dataDotsList.Count > 0)
        {
			nowScore = gu.lastRecord;

			isRunStartVideo = gu.lastFirstExtraBalls;

			gameVideoTimes = gu.lastGameExtraBallsTimes;
        }
        else
        {
			nowScore = 0;
			isRunStartVideo = false;
			gameVideoTimes = 0;
		}

		targetScore = nowScore;
		labNow.text = targetScore.ToString("N0");

		// The time is taken from gu.lastTime even when there is no saved run.
		costTim = gu.lastTime;
		labCostTim.text = TimeText(costTim);

		Game.main.GameStart();
	}

	/// <summary>
	/// Formats seconds as minutes:seconds, zero-padding minutes only below 10; 65 gives "01:05",
	/// and 754.3 gives "12:34".
	/// </summary>
	internal static string TimeText(float costTim)
	{
		return ((int)(costTim / 60)).ToString(costTim / 60 >= 10 ? "" : "D2") + ":" + ((int)(costTim % 60)).ToString("D2");
	}

	/// <summary>
	/// Only the target moves, and Update animates nowScore toward it.
	/// </summary>
	internal void AddScore(long addNum)
	{
		targetScore += addNum;
	}

	/// <summary>
	/// Locks input and resets speed, then opens the pass panel after 0.5 s. CancelInvoke keeps a
	/// second call from scheduling the switch twice.
	/// </summary>
	internal void GameFinish()
	{
		isEnd = true;

		cacheTimeScale = 1f;
		Time.timeScale = 1f;

		CancelInvoke("ToPassPanel");
		Invoke("ToPassPanel", 0.5f);
	}

	void ToPassPanel()
	{
		// The lock is released before switching, so the panel is usable when it is shown again.
		isEnd = false;
		NextPanel(UIManager.selfInstance.passPanel.gameObject);
	}

	public override void OnBackPanel()
	{
		base.OnBackPanel();

		isEnd = false;
	}

	public void OnPause()
	{
		// Pausing is allowed only during active play and when no other transition holds the lock.
		if (isEnd || Game.main.status != Game.PLAYSTATUS.RUN)
			return;

        isEnd = true;

        // The save comes before freezing time and stopping the game, so the paused state is what
        // gets stored.
        Game.main.SaveGame();

        Time.timeScale = 0f;
		AudioSystem.PlayOneShotEffect("btn");

		Game.main.status = Game.PLAYSTATUS.STOP;

		VectorAds.invokeAds(109, "pause");

		// Restarting the coroutine by name keeps a second pause from running two screenshot
		// sequences.
		StopCoroutine("GoToPausePanel");
		StartCoroutine("GoToPausePanel");

		
		Utils.PauseShow();
    }

	/// <summary>
	/// Takes a screenshot with the small logo visible, then opens the pause panel. Realtime waits
	/// are needed because timeScale is 0, and the second wait lets the capture finish before the
	/// logo is hidden.
	/// </summary>
	IEnumerator GoToPausePanel()
    {
		yield return new WaitForSecondsRealtime(0.1f);
		string filePath = utils.GetWritablePath() + "/share.png";
		logoSmallGo.SetActive(true);

		// Mobile passes the bare file name to CaptureScreenshot, and other platforms pass the full
		// path after making sure the directory exists.
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
		{
			if (System.IO.File.Exists(filePath))
			{
				System.IO.File.Delete(filePath);
			}
			ScreenCapture.CaptureScreenshot("share.png"); //屏幕截图
		}
		else
		{
			if (!System.IO.Directory.Exists(utils.GetWritablePath()))//目录不存在
			{
				System.IO.Directory.CreateDirectory(utils.GetWritablePath());//则创建此目录
			}

			if (System.IO.File.Exists(filePath))//若已存在该情景
			{
				System.IO.File.Delete(filePath);//则删除已存在的情景
			}
			ScreenCapture.CaptureScreenshot(filePath); //则进行截屏
		}

		yield return new WaitForSecondsRealtime(0.1f);

		logoSmallGo.SetActive(false);

		UIManager.selfInstance.pausePanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Like OnSkin, OnRecords and OnHowToPlay, this sets the lock and records this panel as
	/// prePanel before opening the overlay.
	/// </summary>
	public void OnSetting()
	{
		if (isEnd)
			return;

		AudioSystem.PlayOneShotEffect("btn");

		isEnd = true;

		UIManager.selfInstance.prePanel = this;
		UIManager.selfInstance.settingPanel.gameObject.SetActive(true);
	}

	public void OnSkin()
	{
		if (isEnd)
			return;
		AudioSystem.PlayOneShotEffect("btn");

		isEnd = true;
		UIManager.selfInstance.prePanel = this;
		UIManager.selfInstance.skinsPanel.gameObject.SetActive(true);
	}

	public void OnRecords()
	{
		if (isEnd)
			return;
		AudioSystem.PlayOneShotEffect("btn");

		isEnd = true;
		UIManager.selfInstance.prePanel = this;
		UIManager.selfInstance.historyPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// Claims the daily bonus: it stamps today's date so the button will not return today, extends
	/// the streak, adds the balls and saves. The start video was held back while this button
	/// showed, so it may now appear if its balls fit under the limit.
	/// </summary>
	public void OnDailyAdd()
	{
		if (isEnd)
			return;

		VectorAds.invokeAds(109, "daily_add");

		AudioSystem.PlayOneShotEffect("btn");

		dailyGo.SetActive(false);

		string toDayDate = DateTime.UtcNow.ToString("D");

		GameUser gu = GameUser.Instance;

		gu.dateStr = toDayDate;
		gu.keepPlayTims++;

		Game.main.ForceAddDot(dailyAddNum);
		Game.main.SaveGame();

		dailyAddNum = 0;

		if (VectorAds.invokeAds(106, "") == "true"
				|| VectorAds.invokeAds(104, "") == "true"
				|| gu.isNoAds)
		{
			GameSingle gsm = Game.main as GameSingle;
			
			if (UIManager.selfInstance.VAinstance.adData.startVideoBalls + gsm.controlBalls < gsm.AllBallLimit)
			{
				startVideoGo.SetActive(true);
			}
		}
	}
	
	/// <summary>
	/// Hides the button and grants the start-video balls. Offline, they are added at once; online,
	/// isStartVideo is set and OnAdsCallback is subscribed to grant them after the ad.
	/// </summary>
	public void OnStartVideo()
	{
		if (isEnd)
			return;

		VectorAds.invokeAds(109, "start_add");

		AudioSystem.PlayOneShotEffect("btn");

		startVideoGo.SetActive(false);

		// Without a network connection the balls are granted at once after PurchaseShow. The ad
		// branches grant them only in OnAdsCallback.
		if (!Utils.isNetworkConnected())
		{

			Utils.PurchaseShow();
			Game.main.ForceAddDot(UIManager.selfInstance.VAinstance.adData.startVideoBalls);
			isRunStartVideo = true;
			Game.main.SaveGame();

		}
		else
		{
			if (VectorAds.invokeAds(106, "") == "true")
			{
				isStartVideo = true;
				VectorAds.invokeAds(107, "");
				VectorAds.invokeAds(109, "av");
				UIManager.selfInstance.VAinstance.ResetNgsCount();
				UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;

				if (Application.platform == RuntimePlatform.Android)
				{
					// noAdsThisTime is cleared again in OnDisable.
					UIManager.selfInstance.noAdsThisTime = true;
				}
			}
			else if (VectorAds.invokeAds(104, "") == "true")
			{
				isStartVideo = true;
				VectorAds.invokeAds(105, "");
				UIManager.selfInstance.VAinstance.ResetNgsCount();
				VectorAds.invokeAds(109, "ngs");
				UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;

				if (Application.platform == RuntimePlatform.Android)
				{
					UIManager.selfInstance.noAdsThisTime = true;
				}
			}
		}
	}

	/// <summary>
	/// Shows the in-game video button unless the saved count has reached gameBallsTimes or no ad
	/// can be shown to a user without no-ads; the banner is toggled opposite to the button.
	/// </summary>
	public void ActiveGameVideo()
    {
		if (GameUser.Instance.lastGameExtraBallsTimes >= UIManager.selfInstance.VAinstance.adData.gameBallsTimes
			|| (!(GameUser.Instance.isNoAds || VectorAds.invokeAds(106, "") == "true" || VectorAds.invokeAds(104, "") == "true")))
        {
			countGameVideo = 0f;
			gameVideoGo.SetActive(false);
			UIManager.selfInstance.VAinstance.SwitchBanner(true);
        }
        else
        {
			gameVideoGo.SetActive(true);
			UIManager.selfInstance.VAinstance.SwitchBanner(false);
        }
    }

	/// <summary>
	/// Sends the store request for the chosen promo by platform, then records the index in
	/// otherGamesClick and sets -2 so Update never shows a promo again.
	/// </summary>
	public void OnOtherGames()
    {
		if (isEnd)
			return;

		AudioSystem.PlayOneShotEffect("btn");

		switch (otherGameIndex)
        {
			case 0:
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					VectorNative.invokeNative(129, "1400184811");
				}
				else{
					VectorNative.invokeNative(129, "game.free.ballz.brick.block.snake.bounce.balls.cup");
				}
				VectorAds.invokeAds(109, "otherGame0");
				break;
			case 1:
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					VectorNative.invokeNative(129, "1400922813");
				}
				else{
					VectorNative.invokeNative(129, "game.topfree.twisty.snake.road.driver.drift.race");
				}
				VectorAds.invokeAds(109, "otherGame1");
				break;
			case 2:
				if(Application.platform == RuntimePlatform.IPhonePlayer){
					VectorNative.invokeNative(129, "1411839733");
				}
				else{
					VectorNative.invokeNative(129, "game.free.rise.hole.up.io.love.balls.toss.up");
				}
				VectorAds.invokeAds(109, "otherGame2");
				break;
			default:
				break;
		}

		GameUser.Instance.otherGamesClick.Add(otherGameIndex);
		otherGamesGo[otherGameIndex].SetActive(false);
		otherGameIndex = -2;
	}

	/// <summary>
	/// Grants in-game video balls. Offline, it grants them at once. Online, it saves, freezes the
	/// game and tries the ad queries in an order set by adData.gameAv, and play restarts later in
	/// OnAdsCallback.
	/// </summary>
	public void OnGameVideo()
    {
		if (isEnd)
			return;

		VectorAds.invokeAds(109, "game_add");

		AudioSystem.PlayOneShotEffect("btn");

		gameVideoGo.SetActive(false);
		countGameVideo = 0f;

		if (!Utils.isNetworkConnected())
		{

			Utils.PurchaseShow();
			Game.main.ForceAddDot(UIManager.selfInstance.VAinstance.adData.gameVideoBalls);
			gameVideoTimes++;
			Game.main.SaveGame();
			UIManager.selfInstance.VAinstance.SwitchBanner(true);

		}
		else
		{
			isEnd = true;
			Game.main.SaveGame();

			Time.timeScale = 0f;
			Game.main.status = Game.PLAYSTATUS.STOP;
			
			if (UIManager.selfInstance.VAinstance.adData.gameAv)
			{
				if (VectorAds.invokeAds(106, "") == "true")
				{
					isGameVideo = true;
					VectorAds.invokeAds(107, "");
					VectorAds.invokeAds(109, "av");
					UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;
					UIManager.selfInstance.VAinstance.ResetNgsCount();

					if (Application.platform == RuntimePlatform.Android)
					{
						UIManager.selfInstance.noAdsThisTime = true;
					}
				}
				else if (VectorAds.invokeAds(104, "") == "true")
				{
					isGameVideo = true;
					VectorAds.invokeAds(105, "");
					VectorAds.invokeAds(109, "ngs");
					UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;
					UIManager.selfInstance.VAinstance.ResetNgsCount();

					if (Application.platform == RuntimePlatform.Android)
					{
						UIManager.selfInstance.noAdsThisTime = true;
					}
				}
			}
			else if (VectorAds.invokeAds(104, "") == "true")
			{
				isGameVideo = true;
				VectorAds.invokeAds(105, "");
				VectorAds.invokeAds(109, "ngs");
				UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;
				UIManager.selfInstance.VAinstance.ResetNgsCount();

				if (Application.platform == RuntimePlatform.Android)
				{
					UIManager.selfInstance.noAdsThisTime = true;
				}
			}
			else if (VectorAds.invokeAds(106, "") == "true")
			{
				isGameVideo = true;
				VectorAds.invokeAds(107, "");
				VectorAds.invokeAds(109, "av");
				UIManager.selfInstance.VAinstance.mCallBack += OnAdsCallback;
				UIManager.selfInstance.VAinstance.ResetNgsCount();

				if (Application.platform == RuntimePlatform.Android)
				{
					UIManager.selfInstance.noAdsThisTime = true;
				}
			}

			// No ad could be shown, so no callback will restart play.
			if (!isGameVideo)
			{
				OnResume(false);
			}
		}
	}
	/// <summary>
	/// Type 0, or type 1 with "true", counts as a finished ad and grants the reward; any other
	/// result grants nothing but still unsubscribes.
	/// </summary>
	public void OnAdsCallback(int type, string msg)
	{
		bool finish = false;
		if ((type == 1 && msg == "true") || type == 0)
		{
			finish = true;
		}

		if (isGameVideo)
		{
			// An in-game video always restarts play, finished or not, and GameStart runs here
			// before the balls are added below.
			OnResume(false);

			androidNoPauseThisTime = true;
        }

		if (finish)
		{
			if (isStartVideo)
			{
				Game.main.ForceAddDot(UIManager.selfInstance.VAinstance.adData.startVideoBalls);
				isStartVideo = false;
				isRunStartVideo = true;
			}
			else if (isGameVideo)
			{
				countGameVideo = 0f;
				Game.main.ForceAddDot(UIManager.selfInstance.VAinstance.adData.gameVideoBalls);
				isGameVideo = false;
				gameVideoTimes++;
				UIManager.selfInstance.VAinstance.SwitchBanner(true);
			}

			Game.main.SaveGame();

		
		}
		
		// The handler is always removed, so repeated ads never stack duplicate callbacks, and the
		// ad is over, so a later ad's reward is not taken for this one's.
		UIManager.selfInstance.VAinstance.mCallBack -= OnAdsCallback;
		isStartVideo = false;
		isGameVideo = false;
	}
    /// <summary>
    /// true only sets the status back to RUN; false rebuilds the run through GameStart from the
    /// saved data.
    /// </summary>
    public void OnResume(bool isResume)
    {
        isEnd = false;

        Time.timeScale = cacheTimeScale;

        if (isResume)
		{
			Game.main.status = Game.PLAYSTATUS.RUN;
		}
		else{
			GameStart();
		}
    }

    /// <summary>
    /// Clears the saved run, then disables and re-enables the panel so OnDisable and OnEnable
    /// rebuild the menu with no run to restore.
    /// </summary>
    public void OnRestart()
    {
        isEnd = false;

		cacheTimeScale = 1f;
        Time.timeScale = 1;

		costTim = 0f;

		nowScore = 0;
		targetScore = 0;

		isRunStartVideo = false;
		gameVideoTimes = 0;
		GameUser.Instance.ClearLastGameData();
		GameUser.Save();

		gameObject.SetActive(false);
		gameObject.SetActive(true);
	}

	public void OnHowToPlay()
    {
		if (isEnd)
			return;

		AudioSystem.PlayOneShotEffect("btn");

        isEnd = true;
        UIManager.selfInstance.prePanel = this;
        UIManager.selfInstance.howToPlayPanel.gameObject.SetActive(true);
    }

	public void OnFast()
	{
		if (isEnd)
			return;

		fastGo.SetActive(false);

		// Stored in cacheTimeScale as well, so a pause and resume keep fast mode.
		cacheTimeScale = 5f;
		Time.timeScale = 5f;
	}

	public void OnStopFast()
    {
		fastGo.SetActive(false);

		cacheTimeScale = 1f;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Continues the saved run shown by OnEnable and removes the resume overlay that kept isEnd
	/// set.
	/// </summary>
	public void OnRevive()
    {
		GameSingle gsm = Game.main as GameSingle;
		gsm.GameRevive();
		gameObject.SetActive(true);
        isEnd = false;
        UIManager.selfInstance.resumePanel.gameObject.SetActive(false);
    }

	public void OnCheat()
    {
		UIManager.selfInstance.cheatPanel.gameObject.SetActive(true);
	}

	/// <summary>
	/// The first touch on the menu starts play and passes the touch on, so it is not lost.
	/// </summary>
	public void OnTouchStart()
    {
		if (isEnd)
			return;

		GameStart();

		Game.main.touchBase.touchStarted = true;
	}

	/// <summary>
	/// Pauses when the app goes to the background during play. On Android, the one pause that
	/// follows a game-video ad is skipped, and the flag is cleared either way.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		if (pauseStatus && Game.main.status == Game.PLAYSTATUS.RUN) {
			if(Application.platform == RuntimePlatform.Android) {
				if(!androidNoPauseThisTime) {
					OnPause();
				}
				androidNoPauseThisTime = false;
			}
			else {
				OnPause();
			}
		}
	}

	/// <summary>
	/// Asks about notifications once per panel instance, except on iPhone after a stored refusal.
	/// The first visit only advances guideStep, and later visits may show a busy ad.
	/// </summary>
	public override void OnAfterAnimIn()
    {
		if(firstIn) {
			firstIn = false;
			if(Application.platform == RuntimePlatform.IPhonePlayer) {
				if(Storage.ReadConfig("refusenotification", "false") == "false") {
					RequestLocalNotice();
				}
			}
			else {
				RequestLocalNotice();
			}
		}
		
		var gu = GameUser.Instance;
		if (gu.guideStep >= 1)
        {
			if (UIManager.selfInstance.VAinstance.adData.busyAd)
			{
				UIManager.selfInstance.VAinstance.ShowNGS(false);
			}
		}
		else
        {
			gu.guideStep++;
			GameUser.Save();
        }
    }
	
	/// <summary>
	/// iPhone requests permission and waits for OnRequestLocalNotice, while other platforms
	/// schedule at once.
	/// </summary>
	public void RequestLocalNotice()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer) {
			UIManager.selfInstance.VNinstance.mCallBack += OnRequestLocalNotice;
			VectorNative.invokeNative(130, "");
		}
		else {
			AddNotification();
		}
	}
	
	/// <summary>
	/// Schedules a repeating reminder 23 hours (82800 s) ahead. With keepPlayTims 1, it promises
	/// "+2" for the next bonus; once the streak exceeds 3, a random generic line is used.
	/// </summary>
	void AddNotification() {
		var dt = DateTime.Now;
		
		int tim = 23*3600;
		
		string[] contents = new string[] {
			"txtNotification0",
			"txtNotification1",
            "txtNotification2",
		};

		string content;
		var gu = GameUser.Instance;
		var keepPlayTims = gu.keepPlayTims + 1;
		keepPlayTims = keepPlayTims >= 3 ? 3 : keepPlayTims;
		content = Localization.getLocalString("txtToday") + " +" + keepPlayTims + " " + Localization.getLocalString("txtBalls") + "!";
		if(gu.keepPlayTims > 3) {
			content = Localization.getLocalString(contents[UnityEngine.Random.Range(0, contents.Length)]);
		}

		VectorNative.invokeNative(123, "{\"key\":\"physicsballs_daily\", \"content\":\"" + content + "\", \"isRepeat\":true, \"delayTim\":" + tim + ", \"badgeNum\":1}");
		Storage.WriteConfig("refusenotification", "false");
	}
	
	/// <summary>
	/// Only type 4 is handled, and the handler unsubscribes only then, so other types leave it
	/// attached.
	/// </summary>
	void OnRequestLocalNotice(int type, string msg) {
		if(type == 4) {
			if(msg == "true") {
				AddNotification();
			}
            else {
				Storage.WriteConfig("refusenotification", "true");
			}

			UIManager.selfInstance.VNinstance.mCallBack -= OnRequestLocalNotice;
		}
	}

	void Update()
	{
		if (Game.main.status == Game.PLAYSTATUS.RUN)
        {
			costTim += Time.unscaledDeltaTime;
			labCostTim.text = TimeText(costTim);

			// While the video button is hidden, its timer counts scaled time, so fast mode
			// shortens the wait. The button appears only when no touch is locked and no shot is in
			// flight, and only if its balls fit under the limit; otherwise the count restarts.
			if (!gameVideoGo.activeSelf)
			{
				shakeGameVideo = 0f;
				countGameVideo += Time.deltaTime;
				GameSingle gsm = Game.main as GameSingle;
				if (countGameVideo >= UIManager.selfInstance.VAinstance.adData.countGameVideo && !gsm.lockTouch && !gsm.topWidget.isShot)
                {
					if (gsm.controlBalls + UIManager.selfInstance.VAinstance.adData.gameVideoBalls < gsm.AllBallLimit)
                    {
						ActiveGameVideo();
					}
                    else
                    {
						countGameVideo = 0f;
					}
				}
			}
			else
			{
				shakeGameVideo += Time.deltaTime;
				// A visible button hides itself after 30 s of scaled time and brings the banner
				// back.
				if (shakeGameVideo >= 30f)
                {
					shakeGameVideo = 0f;
					countGameVideo = 0f;
					gameVideoGo.SetActive(false);
					UIManager.selfInstance.VAinstance.SwitchBanner(true);
				}

				labGameVideo.text = "+" + UIManager.selfInstance.VAinstance.adData.gameVideoBalls;
            }
		}

		//Start video
		if (!startVideoGo.activeSelf && !dailyGo.activeSelf && guideGo.activeSelf && !isStartVideo)
        {
			checkStartVideoCount += Time.deltaTime;
			if (checkStartVideoCount >= 1f)
			{
				checkStartVideoCount = 0f;
				GameUser gu = GameUser.Instance;
				GameSingle gsm = Game.main as GameSingle;
				if (!gu.lastFirstExtraBalls && UIManager.selfInstance.VAinstance.adData.startVideoBalls + gsm.controlBalls < gsm.AllBallLimit)
				{
					if (gu.isNoAds
					|| VectorAds.invokeAds(106, "") == "true"
					|| VectorAds.invokeAds(104, "") == "true")
					{
						startVideoGo.SetActive(true);
					}
				}
			}
		}

		if (startVideoGo.activeSelf)
        {
			labStartVideo.text = "+" + UIManager.selfInstance.VAinstance.adData.startVideoBalls;
		}
		// A promo index from adData outside otherGamesGo is ignored. The first valid pass picks
		// it, or sets -2 if the user already clicked that game.
		if (guideGo.activeSelf && UIManager.selfInstance.VAinstance.adData.adOtherGames >= 0 && UIManager.selfInstance.VAinstance.adData.adOtherGames < otherGamesGo.Length
			&& otherGameIndex != -2) {
			if (otherGameIndex == -1) {
				otherGameIndex = UIManager.selfInstance.VAinstance.adData.adOtherGames;
				if (GameUser.Instance.otherGamesClick.Contains(otherGameIndex)) {
					otherGameIndex = -2;
				}
			}

			if (otherGameIndex >= 0 && !otherGamesGo[otherGameIndex].activeSelf) {
				otherGamesGo[otherGameIndex].SetActive(true);
			}
        }

		if (nowScore != targetScore)
		{
			// Each frame closes 10% of the gap. A gap of 1000 adds 100, then the remaining 900
			// adds 90, and so on; once the step is 1 or less, for example with a gap of 15, the
			// score snaps to the target. This works for negative gaps too.
			long addNum = (long)((targetScore - nowScore) * 0.1);
			if (Mathf.Abs(addNum) <= 1f)
			{
				nowScore = targetScore;
			}
			else
			{
				nowScore += addNum;
			}

			labNow.text = nowScore.ToString("N0");
		}
	}
}
