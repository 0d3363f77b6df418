using UnityEngine;

public class TopWidget : MonoBehaviour
{
	// Set while the balls are being shot.
	public bool isShot;
}
