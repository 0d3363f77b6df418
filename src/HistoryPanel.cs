using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HistoryPanel : BasePanel
{
	public HistoryItem[] items;

	// Fills the rows from the records, best score first; rows beyond the records are hidden.
	protected new void OnEnable()
	{
		base.OnEnable();

		List<GameUser.Record> records = GameUser.Instance.records.OrderByDescending(r => r.score).ToList();
		for (int i = 0; i < items.Length; i++) {
			items[i].gameObject.SetActive(i < records.Count);
			if (i < records.Count) {
				items[i].labIndex.text = (i + 1).ToString();
				items[i].labDate.text = records[i].date;
				items[i].labSpendTim.text = GamePanel.TimeText(records[i].spendTim);
				items[i].labScore.text = records[i].score.ToString("N0");
			}
		}
	}
}
