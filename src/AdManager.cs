/*
 * Keeps one persistent ad controller that starts Unity Ads once and counts game-overs in a
 * PlayerPrefs counter shared by two display paths. Those paths show a Unity Ads video or another
 * manager's interstitial once the count passes a threshold. ShowRewardedAd plays a rewarded video;
 * when it finishes, the player gets a second chance and the video path stops showing more ads.
 */
using System;
using TalroDor.Ads;
using UnityEngine;
using UnityEngine.Advertisements;
using TalroDor.ColorBallZ;

public class AdManager : MonoBehaviour
{
	/// <summary>
	/// Set only when a rewarded ad finishes and cleared nowhere in this class, so it blocks
	/// ShowStaticAd for the rest of this instance's life.
	/// </summary>
	private bool _watchedRewardedAd;
	private bool _showedStaticAd;
	/// <summary>
	/// Compared with the stored counter using &gt;, so with 5 the ad comes on the sixth counted
	/// call.
	/// </summary>
	public int numberOfPlayToShowInterstitial = 5;
	public static int _adCount;

	public static AdManager _instance = null;
	public static bool ready = false;

	/// <summary>
	/// The first instance survives scene loads; any later copy destroys its own GameObject.
	/// </summary>
	private void Awake()
	{
		if (!AdManager._instance)
		{
			AdManager._instance = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else if (AdManager._instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
	private void Start()
	{
		if (AdManager._instance == this && !ready)
		{
			ready = true;
			if (UnityEngine.Advertisements.Advertisement.isSupported)
			{
				UnityEngine.Advertisements.Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", testMode:true);
			}
			else
			{
				UnityEngine.Debug.Log("ADS AIN'T SUPPORTED, BOI!");
			}
		}
	}

	public void AttemptToShowStaticAd()
	{
		
		this.ShowStaticAd();
		AdManager._adCount++;

		if (!GameManager._instance.LevelCompleted)
		{
			if (AdManager._adCount >= 5)
			{

			}
		}
	}

	/// <summary>
	/// With the threshold at 5: a stored 5 becomes 6, and 6 &gt; 5, so a ready ad shows and the
	/// count goes back to 0. If the ad is not ready, the count stays at 6 and the next call tries
	/// again.
	/// </summary>
	private void ShowStaticAd()
	{
		int gameOverCount = PlayerPrefs.GetInt("GAMEOVER_COUNT", 0);
		gameOverCount++;
		PlayerPrefs.SetInt("GAMEOVER_COUNT", gameOverCount);
		PlayerPrefs.Save();
		if (gameOverCount > this.numberOfPlayToShowInterstitial && !this._watchedRewardedAd && UnityEngine.Advertisements.Advertisement.IsReady("video"))
		{
			UnityEngine.Advertisements.Advertisement.Show("video");
			PlayerPrefs.SetInt("GAMEOVER_COUNT", 0);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Uses the same counter key as ShowStaticAd, so a call to either one moves both toward their
	/// threshold.
	/// </summary>
	public void ShowAds()
	{
		int gameOverCount = PlayerPrefs.GetInt("GAMEOVER_COUNT", 0);
		gameOverCount++;
		PlayerPrefs.SetInt("GAMEOVER_COUNT", gameOverCount);
		PlayerPrefs.Save();

		if (gameOverCount > this.numberOfPlayToShowInterstitial)
		{
			if (Singleton<AdsManager>.instance.IsReadyInterstitial())
			{
				PlayerPrefs.SetInt("GAMEOVER_COUNT", 0);
				Singleton<AdsManager>.instance.ShowInterstitial();
			}
		}
		else
		{
			PlayerPrefs.SetInt("GAMEOVER_COUNT", gameOverCount);
		}
		PlayerPrefs.Save();
	}

	public void ShowRewardedAd()
	{
		if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideo"))
		{
			ShowOptions options = new ShowOptions
			{
				resultCallback = this.HandleShowResult
			};
			UnityEngine.Advertisements.Advertisement.Show("rewardedVideo", options);
		}
		else
		{
			UnityEngine.Debug.Log("VIDEOS AIN'T READY, BOI!");
		}
	}

	/// <summary>
	/// Only a finished view grants the second chance; skips and failures just log.
	/// </summary>
	private void HandleShowResult(ShowResult result)
	{
		if (result != ShowResult.Failed)
		{
			if (result != ShowResult.Skipped)
			{
				if (result == ShowResult.Finished)
				{
					UnityEngine.Debug.Log("The ad was successfully shown.");
					this._watchedRewardedAd = true;
					UI_2ndChance._instance.Award2ndChance();
					return;
				}
			}
			else
			{
				UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The ad failed to be shown.");
		}
	}

	private void HandleStaticShowResult(ShowResult result)
	{
		if (result != ShowResult.Failed)
		{
			if (result != ShowResult.Skipped)
			{
				if (result == ShowResult.Finished)
				{
					UnityEngine.Debug.Log("The ad was successfully shown.");
					this._showedStaticAd = true;
					AdManager._adCount = 0;
					return;
				}
			}
			else
			{
				UnityEngine.Debug.Log("The ad was skipped before reaching the end.");
			}
		}
		else
		{
			UnityEngine.Debug.LogError("The ad failed to be shown.");
		}
	}
}
