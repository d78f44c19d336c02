// Stand-in for DotNetOpenAuth (DotNetOpenAuth.OAuth2): authorization server description, authorization state and the user-agent client.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DotNetOpenAuth.OAuth2
{
    public class AuthorizationServerDescription
    {
        public Uri AuthorizationEndpoint { get; set; }

        public Uri TokenEndpoint { get; set; }
    }

    /// <summary>The scopes asked for and where the server sends the user back.</summary>
    public interface IAuthorizationState
    {
        Uri Callback { get; set; }

        HashSet<string> Scope { get; }
    }

    public class AuthorizationState : IAuthorizationState
    {
        private readonly HashSet<string> scope;

        public AuthorizationState(IEnumerable<string> scopes = null)
        {
            scope = new HashSet<string>(scopes ?? Enumerable.Empty<string>(), StringComparer.Ordinal);
        }

        public Uri Callback { get; set; }

        public HashSet<string> Scope
        {
            get { return scope; }
        }
    }

    /// <summary>An OAuth 2 client that sends the user to the authorization server in a browser.</summary>
    public class UserAgentClient
    {
        public UserAgentClient(AuthorizationServerDescription authorizationServer)
        {
            if (authorizationServer == null)
                throw new ArgumentNullException("authorizationServer");
            AuthorizationServer = authorizationServer;
        }

        public AuthorizationServerDescription AuthorizationServer { get; private set; }

        public string ClientIdentifier { get; set; }

        public string ClientSecret { get; set; }

        /// <summary>
        /// The address of the authorization endpoint asking for an authorization code for the
        /// state's scopes, to be returned to the state's callback.
        /// </summary>
        public Uri RequestUserAuthorization(IAuthorizationState authorization)
        {
            var query = new List<string>
            {
                "response_type=code",
                "client_id=" + Uri.EscapeDataString(ClientIdentifier ?? string.Empty)
            };
            if (authorization.Callback != null)
                query.Add("redirect_uri=" + Uri.EscapeDataString(authorization.Callback.AbsoluteUri));
            if (authorization.Scope.Count > 0)
                query.Add("scope=" + Uri.EscapeDataString(string.Join(" ", authorization.Scope)));

            var builder = new UriBuilder(AuthorizationServer.AuthorizationEndpoint);
            string existing = builder.Query.TrimStart('?');
            builder.Query = (existing.Length > 0 ? existing + "&" : string.Empty) + string.Join("&", query);
            return builder.Uri;
        }
    }
}
