using UnityEngine;

public class VectorNativeInstance : MonoBehaviour
{
	public SdkCallBack mCallBack;

	// The native side calls back through here.
	public void OnCallBack(int type, string msg)
	{
		if (mCallBack != null) {
			mCallBack(type, msg);
		}
	}
}
