using UnityEngine;

public class TouchBase : MonoBehaviour
{
	public bool touchStarted;
}
