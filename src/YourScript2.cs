using System.Collections;
using System.Collections.Generic;
using System.IO;
using PlayFab;
using PlayFab.ClientModels;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Facebook.Unity;

/// <summary>
/// Simpler version of the social screen: no loading panels, and the score is typed into the input
/// field instead of read from saved data.
/// </summary>
public class YourScript2 : MonoBehaviour
{
    //=========================================  This is all the UI bits ================================
    private PlayfabFacebook_Controller _PlayFabfb_controller;

    [Header("Login section screen objects")]
    public Image profilePicture;
    public Text userName;
    public Text playerHighScore;
    public Text ButtonText;


    [Space(10)]
    [Header("Leaderboard section screen objects")]
    [Space(40)]

    public GameObject leaderboardPanel;
    public Transform leaderboardEntryParent;
    public LeaderboardEntry2 _LeadEntry;
    private int entries = 0;


    [Space(10)]
    [Header("Leaderboard Components")]
    public int _resultsCount;

    public string LeaderBoardName;

    public InputField scoreField;
    bool canLoadMore = true;

    private int width = 100, height = 100;


    void Start()
    {
        _PlayFabfb_controller = PlayfabFacebook_Controller.SharedInstance;

        //========================== CHECKING IF WE HAVE SOMEONE LOGGED IN AlREADY ====================
        if (_PlayFabfb_controller._IsLoginToFacebook)
        {
            AlreadyLogin();
        }
    }


    void LateUpdate()
    {
        // A null or empty score leaves the text that WaitToGetPlayerData set ("no games played").
        if (!string.IsNullOrEmpty(_PlayFabfb_controller.PlayerHighScore))
            playerHighScore.text = _PlayFabfb_controller.PlayerHighScore;
    }


    //this will get called when player2 is already login from last time
    void AlreadyLogin()
    {
    }


    //This is the main button click event , you can end up being login to FB , or already logged and then logout
    public void OnLoginToFacebookClick()
    {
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
            userName.text = "Your not signed into Facebook";
            ButtonText.text = "Login to FB";
            playerHighScore.text = string.Empty;
            leaderboardPanel.SetActive(false);

            return;
        }

        // There is no combined loading wait here; each field updates as soon as its own data
        // arrives.
        _PlayFabfb_controller.LogOnFacebook(delegate (ILoginResult callback)
        {
            StartCoroutine(WaitingToGetPlayfabLogin());
            StartCoroutine(WaitToGetPlayerData());
            StartCoroutine(WaitToGetProfilePicture());
            StartCoroutine(WaitToGetUserName());
        });
    }



    //============== THIS WILL WAIT UNTIL YOU ARE LOGGED IN WITH BOTH FACEBOOK AND PLAYFAB WITH A VALID ID  ============
    IEnumerator WaitingToGetPlayfabLogin()
    {
        yield return new WaitUntil(() => _PlayFabfb_controller._IsLoginToPlayfab);

        ButtonText.text = "Logout of FB";

        Debug.Log("Logged in to Facebook and Playfab = Getting player Saved Data from playfab");
        _PlayFabfb_controller._GetUserData();
    }


    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED SAVED PLAYER DATA FROM PLAYFAB ============
    IEnumerator WaitToGetPlayerData()
    {
        Debug.Log("Check now for player Data with method WaitToGetPlayerData");
        yield return new WaitUntil(() => _PlayFabfb_controller.GotPlayerDataComplete);


        try
        {
            // The stored value is shown as raw text; a missing key throws and falls through to "no
            // games played".
            playerHighScore.text = _PlayFabfb_controller._UserDataResults.Data["Highscore"].Value.ToString();
        }
        catch
        {
            Debug.Log("Most be a new player - no data found in playfab");
            playerHighScore.text = "no games played";
        }
    }

    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED USERNAME FROM FACEBOOK ============
    IEnumerator WaitToGetUserName()
    {
        Debug.Log("Checking for username from facebook with mthod WaitToGetUserName");
        yield return new WaitUntil(() => !string.IsNullOrEmpty(_PlayFabfb_controller.FacebookUserName));
        userName.text = _PlayFabfb_controller.FacebookUserName;
    }

    //============== THIS WILL WAIT UNTIL YOU HAVE LOADED SPROFILE PICTURE ============
    IEnumerator WaitToGetProfilePicture()
    {
        Debug.Log("Waiting for profile picture from Facebook with method WaitToGetProfilePicture");
        yield return new WaitUntil(() => _PlayFabfb_controller.FacebookUserProfilePicture != null);
        profilePicture.sprite = _PlayFabfb_controller.FacebookUserProfilePicture;
    }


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
        _PlayFabfb_controller.GetLeaderboard(statisticName, _resultsCount, GetLeaderboardCallback, startPosition);
    }


    private void GetLeaderboardCallback(GetLeaderboardResult obj)
    {
        leaderboardPanel.SetActive(true);

        // A page shorter than _resultsCount means there are no more entries to load.
        if (obj.Leaderboard.Count < _resultsCount)
        {
            canLoadMore = false;
        }

        Debug.Log("Getting Data From Leaderboard Now");

        //for each records and add to the list
        foreach (PlayerLeaderboardEntry item in obj.Leaderboard)
        {

            var entry = Instantiate(_LeadEntry.gameObject, leaderboardEntryParent).GetComponent<LeaderboardEntry2>();

            Debug.Log("Player " + (item.Position + 1) + " entry");
            Debug.Log("Player " + (item.Position + 1) + " name " + item.Profile.DisplayName);
            Debug.Log("Player " + (item.Position + 1) + " score " + item.StatValue);
            Debug.Log("Player " + (item.Position + 1) + " picture url " + item.Profile.AvatarUrl);
            Debug.Log("====================================================");


            // PlayFab positions start at 0, so 1 is added for the displayed rank.
            entry.SetUserRank(item.Position+1);
            entry.SetUserName(item.Profile.DisplayName);
            entry.SetUserScore(item.StatValue);
            StartCoroutine(_PlayFabfb_controller.GetTextureFromGraphResult(item.Profile.AvatarUrl, res => {
                entry.SetUserPicture(Sprite.Create(res, new Rect(0, 0, width, height), Vector2.zero));
            }) );

            entries++;
        }
    }


    //destroy all old entries
    private void ClearLeaderboard()
    {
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

        // Empty text, or text that is not a whole number, saves nothing.
        int score;
        if (!int.TryParse(scoreField.text, out score))
        {
            Debug.Log("Score field is Empty - enter some numbers and try it again.");
            return;
        }

        _PlayFabfb_controller.UpdateStat(LeaderBoardName, score);

        // Reloads user data so the score text matches what the server holds after the update.
        StartCoroutine(WaitToGetPlayerData());
    }

}
