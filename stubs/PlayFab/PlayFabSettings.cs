// Stand-in for the PlayFab SDK for Unity (PlayFab): the settings; only the title id, which every call
// needs.
namespace PlayFab
{
    public static class PlayFabSettings
    {
        public static string TitleId;
    }
}
