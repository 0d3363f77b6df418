using System;

// The ad settings that the game reads.
[Serializable]
public class AdData
{
	public int startVideoBalls = 5;
	public int gameVideoBalls = 3;
	// Extra-balls offers in one run, at most.
	public int gameBallsTimes = 2;
	// The extra-balls offer tries a rewarded video before an interstitial.
	public bool gameAv = true;
	// Seconds of play before the extra-balls offer shows.
	public float countGameVideo = 30f;
	// An interstitial on entering the game panel, once the guide is done.
	public bool busyAd = true;
	// The sister-game slot offered on the home screen, from 0 to 2.
	public int adOtherGames = 0;
	// Interstitial requests between two interstitials.
	public int ngsCount = 2;
}
