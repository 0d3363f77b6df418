using UnityEngine;

public class GameSingle : Game
{
	public const int startBalls = 1;

	public TopWidget topWidget;
	public int controlBalls;
	public int AllBallLimit = 100;
	public bool lockTouch;

	public override void GameInit()
	{
		base.GameInit();
		controlBalls = startBalls;
		lockTouch = false;
		topWidget.isShot = false;
	}

	// The board of the saved run: its balls come back from the save.
	public void GameRevive()
	{
		GameInit();
		controlBalls = GameUser.Instance.dataDotsList.Count;
	}

	public override void SaveGame()
	{
		GameUser gu = GameUser.Instance;
		gu.dataDotsList.Clear();
		for (int i = 0; i < controlBalls; i++) {
			gu.dataDotsList.Add(i);
		}
		base.SaveGame();
	}

	public override void ForceAddDot(int num)
	{
		controlBalls += num;
	}
}
