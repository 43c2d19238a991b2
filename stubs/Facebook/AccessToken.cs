// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the access token of the person signed in,
// set by FB.LogInWithReadPermissions and cleared by FB.LogOut.
namespace Facebook.Unity
{
    public class AccessToken
    {
        internal AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }
}
