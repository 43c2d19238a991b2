/*
 * Drives a Facebook-plus-PlayFab login screen and a leaderboard screen through the shared
 * PlayfabFacebook_Controller. A successful login starts four loader coroutines, one each for the
 * PlayFab login, saved player data, the Facebook name and the profile picture. Each loader waits
 * on its controller value, shows it and sets a flag. LoadingData polls those flags and swaps the
 * panels once all four are set. Saving a score posts it, rereads player data and, through
 * reloadLeaderboard, refreshes the leaderboard afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;
using TalroDor.ColorBallZ;


public class YourScript : MonoBehaviour
{
    //=========================================  This is all the UI bits ================================
    public static YourScript instance;
    /// <summary>
    /// Cached from SharedInstance in OnEnable; every other method reads login state and data from
    /// it.
    /// </summary>
    private PlayfabFacebook_Controller _PlayFabfb_controller;

    [Header("Login section screen objects")]
    public Image profilePicture;
    public Text userName;
    public Text playerHighScore;
    public Text ButtonText;
    public Text playerLevel;


    [Space(10)]
    [Header("Leaderboard section screen objects")]

    [Space(40)]

    public GameObject leaderboardPanel;
    public Transform leaderboardEntryParent;
    public LeaderboardEntry _LeadEntry;
    private int entries = 0;


    [Space(10)]
    [Header("Leaderboard Components")]
    public int _resultsCount;

    /// <summary>
    /// One statistic name serves both for reading the leaderboard and for posting the score, so
    /// reads and writes hit the same statistic.
    /// </summary>
    public string LeaderBoardName;

    public InputField scoreField;



    [Space(10)]
    [Header("UI Elements")]
    public GameObject panel_loginPrompt;
    public GameObject panel_playerInfo;
    public GameObject panel_playerInfo2;
    public GameObject btn_login;
    public GameObject btn_leaderBoard;
    public GameObject panel_loginLoading;
    public GameObject panel_loginButtons;
    public GameObject panel_leaderBoardButtons;
    public GameObject panel_leaderBoardLoading;

    /// <summary>
    /// Each loader coroutine sets one of the first four flags. LoadingData sets allDataLoaded once
    /// all four are true, and logout clears all five.
    /// </summary>
    bool playfabLoginLoaded, playerDataLoaded, profilePicLoaded, usernameLoaded, allDataLoaded;
    /// <summary>
    /// Set by OnSaveScoreClick and consumed once by WaitToGetPlayerData to refresh the leaderboard
    /// after the new data arrives.
    /// </summary>
    bool reloadLeaderboard;

    /// <summary>
    /// Cleared when a page returns fewer rows than _resultsCount, which marks the last page.
    /// </summary>
    bool canLoadMore = true;

    /// <summary>
    /// Pixel size of the rect cut from each avatar texture, so avatar textures must be at least
    /// 100×100.
    /// </summary>
    private int width = 100, height = 100;


    /// <summary>
    /// Runs on every enable, so re-enabling the kept instance repeats the login-state check. A
    /// duplicate destroys its own object and returns before touching the controller.
    /// </summary>
    void OnEnable()
    {
        //Singleton method
        if (instance == null)
        {
            instance = this;
            // Keeps the first instance across scene loads, which is why later copies destroy
            // themselves.
            DontDestroyOnLoad(this);
        }
        else
        {
            if (instance != this)
            {
                Destroy(gameObject);
                return;
            }
        }

        _PlayFabfb_controller = PlayfabFacebook_Controller.SharedInstance;

        //========================== CHECKING IF WE HAVE SOMEONE LOGGED IN AlREADY ====================
        if (_PlayFabfb_controller._IsLoginToFacebook)
        {
            AlreadyLogin();
        }
        else
        {
            panel_loginPrompt.SetActive(true);
            panel_playerInfo.SetActive(false);
            btn_leaderBoard.SetActive(false);
        }
    }


    /// <summary>
    /// Overwrites the score text every frame from the controller, so text set elsewhere lasts at
    /// most until the end of that frame. This includes logout's empty string and
    /// WaitToGetPlayerData's parsed value. A null or empty controller score shows 0.
    /// </summary>
    void LateUpdate()
    {
        if (_PlayFabfb_controller.PlayerHighScore == string.Empty || _PlayFabfb_controller.PlayerHighScore == null)
        {
            playerHighScore.text = "Score\n0";
        }
        else
            playerHighScore.text = "Score\n" + _PlayFabfb_controller.PlayerHighScore;
    }


    //this will get called when player2 is already login from last time
    void AlreadyLogin()
    {
        panel_loginPrompt.SetActive(false);

        panel_playerInfo.SetActive(true);
        btn_leaderBoard.SetActive(true);

        panel_loginLoading.SetActive(false);
    }


    //This is the main button click event , you can end up being login to FB , or already logged and then logout
    public void OnLoginToFacebookClick()
    {
        // Both login and logout are refused while the PlayFab title id is missing.
        if (string.IsNullOrEmpty(_PlayFabfb_controller.playFabTitleId))
        {
            Debug.LogError("PlayFab Title Id is null. put your ID in the inpector - PlayfabFacebookController");
            return;
        }

        //if already login to FB - then let loggout of FB and reset all the UI
        if (_PlayFabfb_controller._IsLoginToFacebook)
        {
            _PlayFabfb_controller.LogOutFacebook();

            profilePicture.sprite = null;
            userName.text = "You're not signed into Facebook";
            ButtonText.text = "Login";
            playerHighScore.text = string.Empty;
            leaderboardPanel.SetActive(false);
            panel_playerInfo.SetActive(false);
            btn_leaderBoard.SetActive(false);
            panel_loginPrompt.SetActive(true);
            // Clearing allDataLoaded matters because otherwise LoadingData's loop would end at
            // once on the next login and show the player panel before any data arrives.
            playfabLoginLoaded = playerDataLoaded = profilePicLoaded = usernameLoaded = allDataLoaded = false;


            return;
        }

        // On success the four loaders and LoadingData run side by side, in no fixed order. On
        // failure only the loading panel is hidden, which leaves the login prompt showing.
        _PlayFabfb_controller.LogOnFacebook(delegate (ILoginResult callback)
        {
            StartCoroutine(WaitingToGetPlayfabLogin());
            StartCoroutine(WaitToGetPlayerData());
            StartCoroutine(WaitToGetProfilePicture());
            StartCoroutine(WaitToGetUserName());
            StartCoroutine(LoadingData());
        }, delegate (ILoginResult callback)
        {
            panel_loginLoading.SetActive(false);
        });

        panel_loginLoading.SetActive(true);

    }



    IEnumerator LoadingData()
    {
        panel_loginLoading.SetActive(true);
        while (!allDataLoaded)
        {
            yield return new WaitForEndOfFrame();

            if (playfabLoginLoaded && playerDataLoaded && profilePicLoaded && usernameLoaded)
            {
                allDataLoaded = true;
            }

        }

        panel_loginPrompt.SetActive(false);
        panel_playerInfo.SetActive(true);
        btn_leaderBoard.SetActive(true);

        panel_loginLoading.SetActive(false);
    }



    //============== THIS WILL WAIT UNTIL YOU ARE LOGGED IN WITH BOTH FACEBOOK AND PLAYFAB WITH A VALID ID  ============
    IEnumerator WaitingToGetPlayfabLogin()
    {
        // User data is requested only after the PlayFab login completes; WaitToGetPlayerData waits
        // separately for the result.
        yield return new WaitUntil(() => _PlayFabfb_controller._IsLoginToPlayfab);

        ButtonText.text = "Logout";

        Debug.Log("Logged in to Facebook and Playfab = Getting player Saved Data from playfab");
        _PlayFabfb_controller._GetUserData();

        playfabLoginLoaded = true;
    }


    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED SAVED PLAYER DATA FROM PLAYFAB ============
    IEnumerator WaitToGetPlayerData()
    {
        Debug.Log("Check now for player Data with method WaitToGetPlayerData");
        yield return new WaitUntil(() => _PlayFabfb_controller.GotPlayerDataComplete);


        try
        {
            int highScore = 0;
            // A missing Highscore key or missing data throws and falls into the catch. A value
            // that is not a number leaves highScore at 0 without throwing.
            int.TryParse(_PlayFabfb_controller._UserDataResults.Data["Highscore"].Value, out highScore);
            playerHighScore.text = "Score\n" + highScore.ToString();

            Debug.Log(highScore);

            // Same rule as LeaderboardEntry: a score of 250 gives floor(2.5) + 1 = 3.
            int level = Mathf.FloorToInt(highScore * 1f / 100f) + 1;
            playerLevel.text = "Level\n" + level.ToString();


            playerDataLoaded = true;
        }
        catch
        {
            Debug.Log("Must be a new player - no data found in playfab");
            playerHighScore.text = "Score\n0";
            playerLevel.text = "Level\n1";

            playerDataLoaded = true;
        }

        // Runs after either branch, so a reload requested by a save still happens when no saved
        // data exists.
        if (reloadLeaderboard)
        {
            reloadLeaderboard = false;
            onLeaderboardClick();
        }

    }

    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED USERNAME FROM FACEBOOK ============
    IEnumerator WaitToGetUserName()
    {
        Debug.Log("Checking for username from facebook with mthod WaitToGetUserName");
        yield return new WaitUntil(() => !string.IsNullOrEmpty(_PlayFabfb_controller.FacebookUserName));
        userName.text = _PlayFabfb_controller.FacebookUserName;

        usernameLoaded = true;
    }

    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED SPROFILE PICTURE ============
    IEnumerator WaitToGetProfilePicture()
    {
        Debug.Log("Waiting for profile picture from Facebook with method WaitToGetProfilePicture");
        yield return new WaitUntil(() => _PlayFabfb_controller.FacebookUserProfilePicture != null);
        profilePicture.sprite = _PlayFabfb_controller.FacebookUserProfilePicture;

        profilePicLoaded = true;
    }


    /// <summary>
    /// Removes existing rows and always restarts from position 0, so old and new results never mix.
    /// </summary>
    public void onLeaderboardClick()
    {
        if (!_PlayFabfb_controller._IsLoginToFacebook)
        {
            Debug.Log("Cannot Show Leaderboard because you are NOT logged on to Facebook");

            return;
        }

        ClearLeaderboard();
        GetLeaderboard(LeaderBoardName, 0);
    }


    public void GetLeaderboard(string statisticName, int startPosition)
    {
        panel_leaderBoardLoading.SetActive(true);

        _PlayFabfb_controller.GetLeaderboard(statisticName, _resultsCount, GetLeaderboardCallback, startPosition);
    }


    private void GetLeaderboardCallback(GetLeaderboardResult obj)
    {
        panel_leaderBoardLoading.SetActive(false);

        leaderboardPanel.SetActive(true);

        // With _resultsCount 10, a result of 7 rows clears canLoadMore.
        if (obj.Leaderboard.Count < _resultsCount)
        {
            canLoadMore = false;
        }

        Debug.Log("Getting Data From Leaderboard Now");

        //for each records and add to the list
        foreach (PlayerLeaderboardEntry item in obj.Leaderboard)
        {

            var entry = Instantiate(_LeadEntry.gameObject, leaderboardEntryParent).GetComponent<LeaderboardEntry>();

            Debug.Log("Player " + (item.Position + 1) + " entry");
            Debug.Log("Player " + (item.Position + 1) + " name " + item.Profile.DisplayName);
            Debug.Log("Player " + (item.Position + 1) + " score " + item.StatValue);
            Debug.Log("Player " + (item.Position + 1) + " picture url " + item.Profile.AvatarUrl);
            Debug.Log("====================================================");


            // PlayFab positions start at 0, so position 0 is shown as rank 1 and gets the first
            // position box.
            entry.SetUserRank(item.Position + 1);
            entry.SetUserName(item.Profile.DisplayName);
            entry.SetUserScore(item.StatValue);
            // Each avatar loads in its own coroutine and may arrive after the loop ends. The
            // lambda captures this iteration's entry, so every picture lands in its own row. The
            // rect and the pivot both start at the texture's bottom-left corner.
            StartCoroutine(_PlayFabfb_controller.GetTextureFromGraphResult(item.Profile.AvatarUrl, res => {
                entry.SetUserPicture(Sprite.Create(res,new Rect(0,0, width, height), Vector2.zero));
            }));

            entries++;
        }

        // Switches from the player info panels to the leaderboard view once the rows are created.
        panel_playerInfo.SetActive(false);
        panel_playerInfo2.SetActive(true);
        panel_loginButtons.SetActive(false);
        panel_leaderBoardButtons.SetActive(true);
    }


    //destroy all old entries
    private void ClearLeaderboard()
    {
        // Destroy takes effect after the current frame, so childCount stays fixed during the loop
        // and every child is visited.
        for (int i = 0; i < leaderboardEntryParent.childCount; i++)
        {
            Destroy(leaderboardEntryParent.GetChild(i).gameObject);
        }

    }



    //On save score clicked
    public void OnSaveScoreClick()
    {
        if (!_PlayFabfb_controller._IsLoginToFacebook)
        {
            Debug.Log("Cannot save score because you are NOT logged on to Facebook");
            return;
        }

        // Posts the best score kept by the game rather than the scoreField text.
        int score = Util.GetBestScore();
        _PlayFabfb_controller.UpdateStat(LeaderBoardName, score);


        // Setting reloadLeaderboard after this call still works, because the coroutine pauses at
        // its first yield before it reads the flag.
        StartCoroutine(WaitToGetPlayerData());

        reloadLeaderboard = true;

        // GetLeaderboardCallback hides this panel when the reload returns.
        panel_leaderBoardLoading.SetActive(true);
    }

}
