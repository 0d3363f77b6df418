using System;
using UnityEngine;

public class PassPanel : BasePanel
{
	// Records the run that has ended.
	protected new void OnEnable()
	{
		base.OnEnable();

		GamePanel gamePanel = UIManager.selfInstance.gamePanel;
		GameUser gu = GameUser.Instance;
		if (gamePanel.targetScore > gu.bestRecord) {
			gu.bestRecord = gamePanel.targetScore;
		}
		gu.records.Add(new GameUser.Record { date = DateTime.Now.ToString("yyyy-MM-dd"), spendTim = gamePanel.costTim, score = gamePanel.targetScore });
		gu.ClearLastGameData();
		GameUser.Save();
	}

	public void OnNewGame()
	{
		NextPanel(UIManager.selfInstance.gamePanel.gameObject);
	}
}
