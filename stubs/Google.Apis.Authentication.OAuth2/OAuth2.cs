// Stand-in for the early Google APIs .NET client (Google.Apis.Authentication.OAuth2, .DotNetOpenAuth, and Google.Apis.Analytics.v3 scopes).
using DotNetOpenAuth.OAuth2;
using Google.Apis.Util;

namespace Google.Apis.Authentication.OAuth2
{
    public static class GoogleAuthenticationServer
    {
        /// <summary>Google's OAuth 2 authorization and token endpoints.</summary>
        public static readonly AuthorizationServerDescription Description = new AuthorizationServerDescription
        {
            AuthorizationEndpoint = new System.Uri("https://accounts.google.com/o/oauth2/auth"),
            TokenEndpoint = new System.Uri("https://accounts.google.com/o/oauth2/token")
        };
    }
}

namespace Google.Apis.Authentication.OAuth2.DotNetOpenAuth
{
    /// <summary>OAuth 2 client of an installed application: the user copies the code shown for the out-of-band callback.</summary>
    public class NativeApplicationClient : UserAgentClient
    {
        public const string OutOfBandCallbackUrl = "urn:ietf:wg:oauth:2.0:oob";

        public NativeApplicationClient(AuthorizationServerDescription authorizationServer) : base(authorizationServer)
        {
        }
    }
}

namespace Google.Apis.Analytics.v3
{
    public class AnalyticsService
    {
        public enum Scopes
        {
            /// <summary>View and manage Google Analytics data.</summary>
            [StringValue("https://www.googleapis.com/auth/analytics")]
            Analytics,
        }
    }
}
