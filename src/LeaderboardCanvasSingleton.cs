/*
 * Keeps a single persistent canvas object, starting GameAnalytics when the first instance wakes
 * and hiding that object until something activates it; later duplicates destroy themselves.
 */
using System;
using GameAnalyticsSDK;
using UnityEngine;

public class LeaderboardCanvasSingleton : MonoBehaviour
{
	public static LeaderboardCanvasSingleton instance;

	private void Awake()
	{
		if (LeaderboardCanvasSingleton.instance == null)
		{
			LeaderboardCanvasSingleton.instance = this;
			DontDestroyOnLoad(this.gameObject);
			GameAnalytics.Initialize();
			base.gameObject.SetActive(false);
		}
		else if (LeaderboardCanvasSingleton.instance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
	private void Start()
	{
		GameAnalytics.Initialize();
	}
}
