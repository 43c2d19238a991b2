// Stand-in for the PlayFab SDK for Unity (PlayFab.PlayFabClientAPI): PlayFab is a game server that
// can't be had here, so this is a small working replacement. Players, statistics and user data are
// kept per title in "playfab.json" in Application.persistentDataPath, read at each call and written
// after each change, so separate runs share one board. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab
{
    public static class PlayFabClientAPI
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { IncludeFields = true, WriteIndented = true };

        // PlayFabId of the player logged in by this program, or null.
        private static string session;

        public static void LoginWithFacebook(LoginWithFacebookRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(false, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                if (string.IsNullOrEmpty(request.AccessToken))
                {
                    throw new Failure("Facebook access token is missing");
                }
                LoginResult result = new LoginResult();
                // A player is found by the exact token string, whereas the service finds the
                // Facebook account behind the token, so a new token for the same person reaches
                // the same player there but not here.
                Player player = players.Find(p => p.FacebookToken == request.AccessToken);
                if (player == null)
                {
                    if (request.CreateAccount != true)
                    {
                        throw new Failure("User not found and CreateAccount is not set");
                    }
                    byte[] hash = SHA256.HashData(Encoding.UTF8.GetBytes(PlayFabSettings.TitleId + "/" + request.AccessToken));
                    player = new Player { PlayFabId = Convert.ToHexString(hash, 0, 8), FacebookToken = request.AccessToken };
                    players.Add(player);
                    result.NewlyCreated = true;
                }
                session = player.PlayFabId;
                result.PlayFabId = player.PlayFabId;
                return result;
            });
        }

        public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                // Any name of 1 to 25 characters is taken, even one another player already uses;
                // the service asks for 3 to 25 and refuses a name taken in the title.
                if (string.IsNullOrEmpty(request.DisplayName) || request.DisplayName.Length > 25)
                {
                    throw new Failure("Display name must be 1 to 25 characters");
                }
                me.DisplayName = request.DisplayName;
                return new UpdateUserTitleDisplayNameResult { DisplayName = me.DisplayName };
            });
        }

        public static void UpdateAvatarUrl(UpdateAvatarUrlRequest request, Action<EmptyResponse> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                me.AvatarUrl = request.ImageUrl;
                return new EmptyResponse();
            });
        }

        public static void UpdatePlayerStatistics(UpdatePlayerStatisticsRequest request, Action<UpdatePlayerStatisticsResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                foreach (StatisticUpdate update in request.Statistics ?? new List<StatisticUpdate>())
                {
                    if (string.IsNullOrEmpty(update.StatisticName))
                    {
                        throw new Failure("Statistic name is missing");
                    }
                    // Every value simply replaces the stored one with no title setting needed; the
                    // service refuses client statistic updates unless the title allows them.
                    me.Statistics[update.StatisticName] = update.Value;
                }
                return new UpdatePlayerStatisticsResult();
            });
        }

        /// <summary>
        /// The players that have the statistic, highest value first (ties in order of joining),
        /// positions counted from 0 over the whole board.
        /// </summary>
        public static void GetLeaderboard(GetLeaderboardRequest request, Action<GetLeaderboardResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                if (string.IsNullOrEmpty(request.StatisticName))
                {
                    throw new Failure("Statistic name is missing");
                }
                PlayerProfileViewConstraints show = request.ProfileConstraints;
                // A null MaxResultsCount returns every entry from StartPosition on; the service
                // returns 10 by default and at most 100.
                List<PlayerLeaderboardEntry> board = players
                    .Where(p => p.Statistics.ContainsKey(request.StatisticName))
                    .OrderByDescending(p => p.Statistics[request.StatisticName])
                    .Select((p, i) => new PlayerLeaderboardEntry
                    {
                        PlayFabId = p.PlayFabId,
                        DisplayName = p.DisplayName,
                        StatValue = p.Statistics[request.StatisticName],
                        Position = i,
                        Profile = new PlayerProfileModel
                        {
                            PlayerId = p.PlayFabId,
                            DisplayName = show == null || show.ShowDisplayName ? p.DisplayName : null,
                            AvatarUrl = show != null && show.ShowAvatarUrl ? p.AvatarUrl : null
                        }
                    })
                    .Skip(Math.Max(0, request.StartPosition))
                    .Take(request.MaxResultsCount ?? int.MaxValue)
                    .ToList();
                return new GetLeaderboardResult { Leaderboard = board };
            });
        }

        /// <summary>
        /// Sets the keys given; a null value removes its key.
        /// </summary>
        public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                foreach (KeyValuePair<string, string> pair in request.Data ?? new Dictionary<string, string>())
                {
                    if (pair.Value == null)
                    {
                        me.Data.Remove(pair.Key);
                    }
                    else
                    {
                        me.Data[pair.Key] = new UserDataRecord { Value = pair.Value, LastUpdated = DateTime.UtcNow };
                    }
                }
                return new UpdateUserDataResult();
            });
        }

        /// <summary>
        /// The data of request.PlayFabId, or of the player logged in when that is null; only the
        /// keys asked for when Keys is not null.
        /// </summary>
        public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback, object customData = null, Dictionary<string, string> extraHeaders = null)
        {
            Run(true, resultCallback, errorCallback, delegate(List<Player> players, Player me)
            {
                // Another player's data comes back in full here; the service returns only their
                // public keys.
                Player player = string.IsNullOrEmpty(request.PlayFabId) ? me : players.Find(p => p.PlayFabId == request.PlayFabId);
                if (player == null)
                {
                    throw new Failure("Player not found: " + request.PlayFabId);
                }
                Dictionary<string, UserDataRecord> data = new Dictionary<string, UserDataRecord>();
                foreach (KeyValuePair<string, UserDataRecord> pair in player.Data)
                {
                    if (request.Keys == null || request.Keys.Contains(pair.Key))
                    {
                        data[pair.Key] = pair.Value;
                    }
                }
                return new GetUserDataResult { Data = data };
            });
        }

        // Loads the title's players, does the work, saves, then answers. A failure thrown by the work
        // goes to the error callback; an exception thrown by a callback propagates.
        private static void Run<T>(bool needsLogin, Action<T> resultCallback, Action<PlayFabError> errorCallback, Func<List<Player>, Player, T> work)
        {
            T result = default(T);
            PlayFabError error = null;
            try
            {
                // Only PlayFabSettings.TitleId is read and a missing one goes to errorCallback;
                // the SDK also takes a request's TitleId and throws a PlayFabException when
                // neither is set.
                if (string.IsNullOrEmpty(PlayFabSettings.TitleId))
                {
                    throw new Failure("PlayFabSettings.TitleId is not set");
                }
                string path = Path.Combine(UnityEngine.Application.persistentDataPath, "playfab.json");
                Dictionary<string, List<Player>> titles = File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, List<Player>>>(File.ReadAllText(path), JsonOptions) : null;
                titles = titles ?? new Dictionary<string, List<Player>>();
                List<Player> players;
                if (!titles.TryGetValue(PlayFabSettings.TitleId, out players))
                {
                    players = titles[PlayFabSettings.TitleId] = new List<Player>();
                }
                Player me = session == null ? null : players.Find(p => p.PlayFabId == session);
                // The SDK throws a PlayFabException when nobody is logged in, while this reports
                // it through errorCallback.
                if (needsLogin && me == null)
                {
                    throw new Failure("Must be logged in to call this method");
                }
                result = work(players, me);
                File.WriteAllText(path, JsonSerializer.Serialize(titles, JsonOptions));
            }
            catch (Failure failure)
            {
                error = new PlayFabError { ErrorMessage = failure.Message };
            }
            if (error != null && errorCallback != null)
            {
                errorCallback(error);
            }
            else if (error != null)
            {
                UnityEngine.Debug.LogError(error.GenerateErrorReport());
            }
            else if (resultCallback != null)
            {
                resultCallback(result);
            }
        }

        private class Failure : Exception
        {
            public Failure(string message) : base(message)
            {
            }
        }

        private class Player
        {
            public string PlayFabId;
            public string FacebookToken;
            public string DisplayName;
            public string AvatarUrl;
            public Dictionary<string, int> Statistics = new Dictionary<string, int>();
            public Dictionary<string, UserDataRecord> Data = new Dictionary<string, UserDataRecord>();
        }
    }
}
