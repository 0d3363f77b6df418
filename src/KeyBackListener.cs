using System;
using UnityEngine;

public class KeyBackListener : MonoBehaviour
{
	public event Action onBackKeyEvent;

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && onBackKeyEvent != null) {
			onBackKeyEvent();
		}
	}
}
