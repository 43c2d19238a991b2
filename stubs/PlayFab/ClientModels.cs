// Stand-in for the PlayFab SDK for Unity (PlayFab.ClientModels): the requests and results of the
// client calls the game makes.
using System;
using System.Collections.Generic;

namespace PlayFab.ClientModels
{
    public class EmptyResponse
    {
    }

    public class LoginWithFacebookRequest
    {
        public string TitleId;
        public string AccessToken;
        public bool? CreateAccount;
    }

    /// <summary>
    /// Carries only PlayFabId and NewlyCreated; the SDK's login result also holds a session ticket
    /// and entity token.
    /// </summary>
    public class LoginResult
    {
        public string PlayFabId;
        public bool NewlyCreated;
    }

    public class UpdateUserTitleDisplayNameRequest
    {
        public string DisplayName;
    }

    public class UpdateUserTitleDisplayNameResult
    {
        public string DisplayName;
    }

    public class UpdateAvatarUrlRequest
    {
        public string ImageUrl;
    }

    public class StatisticUpdate
    {
        public string StatisticName;
        public int Value;
    }

    public class UpdatePlayerStatisticsRequest
    {
        public List<StatisticUpdate> Statistics;
    }

    public class UpdatePlayerStatisticsResult
    {
    }

    public class PlayerProfileViewConstraints
    {
        public bool ShowAvatarUrl;
        public bool ShowDisplayName;
    }

    public class GetLeaderboardRequest
    {
        public string StatisticName;
        public int? MaxResultsCount;
        public int StartPosition;
        public PlayerProfileViewConstraints ProfileConstraints;
    }

    public class PlayerProfileModel
    {
        public string PlayerId;
        public string DisplayName;
        public string AvatarUrl;
    }

    public class PlayerLeaderboardEntry
    {
        public string PlayFabId;
        public string DisplayName;
        public int StatValue;
        public int Position;
        public PlayerProfileModel Profile;
    }

    public class GetLeaderboardResult
    {
        public List<PlayerLeaderboardEntry> Leaderboard;
    }

    /// <summary>
    /// The SDK's request also has KeysToRemove and Permission; here a key is removed only by a null
    /// value.
    /// </summary>
    public class UpdateUserDataRequest
    {
        public Dictionary<string, string> Data;
    }

    public class UpdateUserDataResult
    {
    }

    public class GetUserDataRequest
    {
        public string PlayFabId;
        public List<string> Keys;
    }

    public class UserDataRecord
    {
        public string Value;
        public DateTime LastUpdated;
    }

    public class GetUserDataResult
    {
        public Dictionary<string, UserDataRecord> Data;
    }
}
