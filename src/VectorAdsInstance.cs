using UnityEngine;
using com.vector;

public delegate void SdkCallBack(int type, string msg);

public class VectorAdsInstance : MonoBehaviour
{
	public AdData adData = new AdData();
	public SdkCallBack mCallBack;

	int ngsCount;

	public void SwitchBanner(bool isShow)
	{
		VectorAds.invokeAds(isShow && !GameUser.Instance.isNoAds ? 100 : 101, "");
	}

	// Shows an interstitial when the count of requests has run out, or when forced.
	public bool ShowNGS(bool isForce)
	{
		if (GameUser.Instance.isNoAds) {
			return false;
		}
		if (ngsCount > 0 && !isForce) {
			ngsCount--;
			return false;
		}
		VectorAds.invokeAds(105, "");
		ResetNgsCount();
		return true;
	}

	public void ResetNgsCount()
	{
		ngsCount = adData.ngsCount;
	}

	// The SDK calls back through here.
	public void OnCallBack(int type, string msg)
	{
		if (mCallBack != null) {
			mCallBack(type, msg);
		}
	}
}
