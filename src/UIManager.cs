using UnityEngine;

public class UIManager : MonoBehaviour
{
	public static UIManager selfInstance;

	public VectorAdsInstance VAinstance;
	public VectorNativeInstance VNinstance;
	public KeyBackListener kbl;
	public GamePanel gamePanel;
	public BasePanel resumePanel;
	public PassPanel passPanel;
	public BasePanel pausePanel;
	public BasePanel settingPanel;
	public BasePanel skinsPanel;
	public HistoryPanel historyPanel;
	public BasePanel howToPlayPanel;
	public BasePanel cheatPanel;

	internal BasePanel prePanel;
	// Set while an ad shown from the game panel will raise an app pause on Android.
	internal bool noAdsThisTime;

	void Awake()
	{
		selfInstance = this;
	}

	void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && !noAdsThisTime) {
			VAinstance.ShowNGS(false);
		}
	}
}
