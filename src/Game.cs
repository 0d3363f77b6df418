using UnityEngine;

public abstract class Game : MonoBehaviour
{
	public static Game main;

	public enum PLAYSTATUS
	{
		RUN,
		STOP,
	}

	public PLAYSTATUS status = PLAYSTATUS.STOP;
	public TouchBase touchBase;

	protected void Awake()
	{
		main = this;
	}

	public virtual void GameInit()
	{
		status = PLAYSTATUS.STOP;
		touchBase.touchStarted = false;
	}

	public void GameStart()
	{
		status = PLAYSTATUS.RUN;
	}

	// Writes the run into the save, so that it can be picked up after the app ends.
	public virtual void SaveGame()
	{
		GamePanel gamePanel = UIManager.selfInstance.gamePanel;
		GameUser gu = GameUser.Instance;
		gu.lastRecord = gamePanel.targetScore;
		gu.lastTime = gamePanel.costTim;
		gu.lastFirstExtraBalls = gamePanel.isRunStartVideo;
		gu.lastGameExtraBallsTimes = gamePanel.gameVideoTimes;
		GameUser.Save();
	}

	public abstract void ForceAddDot(int num);
}
