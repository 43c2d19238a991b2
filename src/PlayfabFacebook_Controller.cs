/*
 * Links a Facebook login to a PlayFab account and caches the resulting profile. LogOnFacebook
 * leads to SetupUserInformation, which requests the name from the Graph API and logs into PlayFab
 * with the Facebook access token. On success the PlayFab id is stored, the picture is fetched, and
 * the display name and avatar URL are pushed. UpdateStat's success path compares a score with the
 * high score cached by _GetUserData, writes a higher one and reloads the cache. Start must set the
 * title id before any login.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;

public class PlayfabFacebook_Controller : MonoBehaviour
{
	public static PlayfabFacebook_Controller SharedInstance { get; private set; }

	public string PlayFabUserId { get; private set; }

	public bool _IsLoginToPlayfab { get; private set; }

	public bool _IsLoginToFacebook { get; private set; }

	public string FacebookUserId { get; private set; }

	public Sprite FacebookUserProfilePicture { get; private set; }

	public string FacebookUserName { get; private set; }

	/// <summary>
	/// Last user data loaded by _GetUserData; set to null when that load fails, and read by
	/// _SavePlayerHighScore to find the stored high score.
	/// </summary>
	public GetUserDataResult _UserDataResults;

	[Header("PlayFab Info")]
	[Tooltip("ID of your application on PlayFab")]
	public string playFabTitleId;

	/// <summary>
	/// Set by _GetUserData on success, on empty data and on error alike, so it marks that a load
	/// finished, not that data exists.
	/// </summary>
	public bool GotPlayerDataComplete { get; private set; }

	/// <summary>
	/// Requested picture size, also used as the sprite's rectangle in pixels.
	/// </summary>
	private const int PictureWidth = 100;

	private const int PictureHeight = 100;

	private Dictionary<string, object> FBUserInfo;

	private string[] _permissions = new string[]
	{
		"public_profile",
		"email"
	};

	private string playerHighScore;

	public string PlayerHighScore
	{
		get
		{
			return this.playerHighScore;
		}
		set
		{
			this.playerHighScore = value;
		}
	}

	private void Awake()
	{
		// The first instance stays across scenes and starts Facebook once; FB.Init runs only if
		// the SDK isn't already initialized, and ActivateApp waits for that init to finish.
		if (PlayfabFacebook_Controller.SharedInstance == null)
		{
			PlayfabFacebook_Controller.SharedInstance = this;
			UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
			UnityEngine.Debug.Log("Facebook Initialized? " + FB.IsInitialized);
			if (FB.IsInitialized)
			{
				return;
			}
			FB.Init(delegate()
			{
				FB.ActivateApp();
			});
		}
		else if (PlayfabFacebook_Controller.SharedInstance != this)
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}

	private void Start()
	{
		// LoginToPlayfab reads the title id from these settings, so this must run before any login
		// reaches PlayFab.
		PlayFabSettings.TitleId = this.playFabTitleId;
	}

	public void LogOnFacebook(Action<ILoginResult> successCallback = null, Action<ILoginResult> errorCallback = null)
	{
		UnityEngine.Debug.Log("Facebook is init ? " + FB.IsInitialized);
		UnityEngine.Debug.Log("Facebook User logged in ? " + FB.IsLoggedIn);
		// When already logged in, the success callback gets null instead of a login result, so
		// callers must not rely on its argument.
		if (FB.IsLoggedIn)
		{
			this.SetupUserInformation();
			if (successCallback != null)
			{
				successCallback(null);
			}
			return;
		}
		FB.LogInWithReadPermissions(this._permissions, delegate(ILoginResult res)
		{
			// A cancelled login or one carrying an error message goes only to errorCallback, and
			// no state changes.
			if (res.Cancelled || !string.IsNullOrEmpty(res.Error))
			{
				if (errorCallback != null)
				{
					errorCallback(res);
				}
				return;
			}
			this.FacebookUserId = res.ResultDictionary["user_id"].ToString();
			UnityEngine.Debug.Log("Facebook User logged in ? " + FB.IsLoggedIn);
			this.SetupUserInformation();
			if (successCallback != null)
			{
				successCallback(res);
			}
		});
	}

	private void SetupUserInformation()
	{
		this._IsLoginToFacebook = true;
		this.GetFacebookUserName("me", delegate(IGraphResult res)
		{
			this.FacebookUserName = res.ResultDictionary["name"].ToString();
		});

		this.LoginToPlayfab();
	}

	public void GetFacebookUserName(string FB_id, Action<IGraphResult> successCallback = null, Action<IGraphResult> errorCallback = null)
	{
		FB.API("/" + FB_id, HttpMethod.GET, delegate(IGraphResult res)
		{
			UnityEngine.Debug.Log("GetFacebookUserName Success! " + FB_id);
			if (successCallback != null)
			{
				successCallback(res);
			}
		});
	}

	public void GetFacebookUserPicture(string FB_id, int width, int height, Action<IGraphResult> successCallback = null, Action<IGraphResult> errorCallback = null)
	{
		// For "me" at 100 by 100 this builds /me/picture?type=square&height=100&width=100.
		string query = string.Format("/{0}/picture?type=square&height={1}&width={2}", FB_id, height, width);

		FB.API(query, HttpMethod.GET, delegate(IGraphResult res)
		{
			if (successCallback != null)
			{
				successCallback(res);
			}
			UnityEngine.Debug.Log("GetFacebookUserPicture Success!");
		});
	}

	/// <summary>
	/// The caller must start this coroutine; the callback gets the downloaded texture after the
	/// request ends, before the WWW object is disposed.
	/// </summary>
	public IEnumerator GetTextureFromGraphResult(string url, Action<Texture2D> callback)
	{
		using (WWW www = new WWW(url))
		{
			yield return www;
			callback(www.texture);
		}
		yield break;
	}

	/// <summary>
	/// Clearing the PlayFab flag lets the next login run LoginToPlayfab again and makes the guarded
	/// PlayFab calls return early until then.
	/// </summary>
	public void LogOutFacebook()
	{
		FB.LogOut();

		this._IsLoginToPlayfab = false;

		this._IsLoginToFacebook = false;

		this.FacebookUserProfilePicture = null;

		this.FacebookUserName = string.Empty;

		this.PlayerHighScore = null;

		this.GotPlayerDataComplete = false;
	}

	#region Playfab Functions
	private void LoginToPlayfab()
	{
		// Skips a second PlayFab login once one has succeeded.
		if (this._IsLoginToPlayfab)
		{
			return;
		}

		// CreateAccount makes PlayFab create an account when none is linked to this Facebook
		// account, instead of failing.
		LoginWithFacebookRequest loginReq = new LoginWithFacebookRequest
		{
			TitleId = PlayFabSettings.TitleId,
			AccessToken = AccessToken.CurrentAccessToken.TokenString,
			CreateAccount = true
		};

		PlayFabClientAPI.LoginWithFacebook(loginReq, this.PlayFabLoginSuccessCallback, this.PlayFabErrorCallback);
	}

	private void PlayFabLoginSuccessCallback(LoginResult result)
	{
		UnityEngine.Debug.Log("LogOnPlayFab Success!");
		// The flag is set before UpdatePlayFabDisplayUserName, which returns early without it.
		this._IsLoginToPlayfab = true;

		this.PlayFabUserId = result.PlayFabId;

		this.GetFacebookUserPicture("me", PictureWidth, PictureHeight, delegate(IGraphResult res)
		{
			this.FacebookUserProfilePicture = Sprite.Create(res.Texture, new Rect(0f, 0f, PictureWidth, PictureHeight), Vector2.zero);
		});

		this.UpdatePlayFabDisplayUserName();
	}
	private void PlayFabErrorCallback(PlayFabError error)
	{
		// Each error detail adds a line of the form key => value | value.
		string text = string.Format("PlayFabErrorCallback {0}\r\n", error.ErrorMessage);
		if (error.ErrorDetails != null)
		{
			foreach (KeyValuePair<string, List<string>> keyValuePair in error.ErrorDetails)
			{
				text += string.Format("{0} => {1}\r\n", keyValuePair.Key, string.Join(" | ", keyValuePair.Value.ToArray()));
			}
		}
		UnityEngine.Debug.LogError(text);
	}

	public void GetLeaderboard(string statisticName, int maxResultsCount, Action<GetLeaderboardResult> successCallback, int startPosition = 0)
	{
		if (!this._IsLoginToPlayfab)
		{
			UnityEngine.Debug.Log("Not logged on PlayFab!");
			return;
		}

		// Asking for the display name and avatar URL lets leaderboard entries show what
		// UpdatePlayFabDisplayUserName and SetNewPlayerData store.
		PlayFabClientAPI.GetLeaderboard(new GetLeaderboardRequest
		{
			StatisticName = statisticName,
			MaxResultsCount = maxResultsCount,
			StartPosition = startPosition,
			ProfileConstraints = new PlayerProfileViewConstraints
			{
				ShowAvatarUrl = true,
				ShowDisplayName = true
			}
		}, successCallback, this.PlayFabErrorCallback);
	}

	private void UpdatePlayFabDisplayUserName()
	{
		if (!this._IsLoginToPlayfab)
		{
			UnityEngine.Debug.Log(" Not logged on PlayFab!");
			return;
		}

		var updateRequest = new UpdateUserTitleDisplayNameRequest()
		{
			DisplayName = this.checkNameLenght()
		};

		PlayFabClientAPI.UpdateUserTitleDisplayName(updateRequest, null, this.PlayFabErrorCallback);

		UnityEngine.Debug.Log("My playfab Displayname is Updated " + this.FacebookUserName);

		// The avatar request is sent right after the display-name request, without waiting for its
		// reply.
		this.SetNewPlayerData(this.FacebookUserId);
	}

	/// <summary>
	/// Cuts names over 25 characters to their first 25; a 30-character name keeps 25.
	/// </summary>
	string checkNameLenght()
	{
		string displayName = string.Empty;
		if (this.FacebookUserName.Length > 25)
		{
			UnityEngine.Debug.Log("Player name IS too long - Making it shorter");
			displayName = this.FacebookUserName.Substring(0, 25);
		}
		else
		{
			UnityEngine.Debug.Log("Player name is NOT too long");
			displayName = this.FacebookUserName;
		}

		return displayName;
	}

	public void UpdateStat(string statisticName, int value, Action<UpdatePlayerStatisticsResult> successCallback = null)
	{
		if (!this._IsLoginToPlayfab)
		{
			UnityEngine.Debug.Log("Not logged on PlayFab!");
			return;
		}
		var updateStatisticRequest = new UpdatePlayerStatisticsRequest
		{
			Statistics = new List<StatisticUpdate>
			{
				new StatisticUpdate
				{
					StatisticName = statisticName,
					Value = value
				}
			}
		};
		// The caller's callback runs first, then the high-score save. With a null callback, only
		// the save runs.
		successCallback += delegate (UpdatePlayerStatisticsResult result)
		{
			UnityEngine.Debug.Log("Score is update to leaderbaord " + statisticName);
			UnityEngine.Debug.Log("Now we are comparing score with player's highest score");
			this._SavePlayerHighScore(value);
		};
		PlayFabClientAPI.UpdatePlayerStatistics(updateStatisticRequest, successCallback, this.PlayFabErrorCallback);
	}

	public void _SavePlayerHighScore(int score)
	{
		int highScore;
		try
		{
			// Any failure here makes the current score count as the high score, so it gets
			// written. Failures include no cached data, no Highscore key or a value that doesn't
			// parse.
			highScore = int.Parse(this._UserDataResults.Data["Highscore"].Value);
		}
		catch
		{
			highScore = score;
		}

		// Ties are written too. With a stored 120, a score of 100 writes nothing, while 150 writes
		// 150 and reloads the user data.
		if (score >= highScore)
		{
			highScore = score;

			UpdateUserDataRequest updateUserDataRequest = new UpdateUserDataRequest
			{
				Data = new Dictionary<string, string>
				{
				{
					"Highscore",
					highScore.ToString()
				}
				}
			};

			PlayFabClientAPI.UpdateUserData(updateUserDataRequest, delegate (UpdateUserDataResult result)
			{
				this._GetUserData();
			}, delegate (PlayFabError error)
			{
				UnityEngine.Debug.Log("Got error setting user data");
				UnityEngine.Debug.Log(error.GenerateErrorReport());
			});
		}
	}

	public void _GetUserData()
	{
		// Null keys ask for every user data entry of this player.
		PlayFabClientAPI.GetUserData(new GetUserDataRequest
		{
			PlayFabId = this.PlayFabUserId,
			Keys = null
		}, delegate (GetUserDataResult result)
		{
			if (result.Data == null)
			{
				UnityEngine.Debug.Log("No data found");
				this.GotPlayerDataComplete = true;
			}
			else
			{
				this._UserDataResults = result;
				foreach (KeyValuePair<string, UserDataRecord> keyValuePair in this._UserDataResults.Data)
				{
					UnityEngine.Debug.Log(keyValuePair.Key + " = " + keyValuePair.Value.ToString());
				}
				if (this._UserDataResults.Data.ContainsKey("Highscore"))
				{
					// PlayerHighScore keeps its earlier value when no Highscore key is present.
					this.PlayerHighScore = this._UserDataResults.Data["Highscore"].Value.ToString();
				}
				this.GotPlayerDataComplete = true;
			}
		}, delegate (PlayFabError error)
		{
			// With the cache cleared, the next high-score save writes whatever score it gets.
			this._UserDataResults = null;
			this.GotPlayerDataComplete = true;
			UnityEngine.Debug.Log("Got error retrieving user data:");
			UnityEngine.Debug.Log(error.GenerateErrorReport());
		});
	}

	/// <summary>
	/// The avatar URL asks for the same 100x100 square picture of this Facebook user.
	/// </summary>
	public void SetNewPlayerData(string FB_id)
	{
		string imageUrl = "http://graph.facebook.com/" + FB_id + "/picture?type=square&height=100&width=100";
		var updateAvatarUrlRequest = new UpdateAvatarUrlRequest
		{
			ImageUrl = imageUrl
		};

		// The log below runs right after sending, whatever the result.
		PlayFabClientAPI.UpdateAvatarUrl(updateAvatarUrlRequest, null, this.PlayFabErrorCallback);

		UnityEngine.Debug.Log("Profile picture is updated and saved to playfab");
	}
	#endregion
}
