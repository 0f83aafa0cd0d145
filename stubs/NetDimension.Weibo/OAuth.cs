// Stands for the sign-in part of the NetDimension.Weibo SDK (OAuth, Client), with the members
// WeiBoViewModel and WeiBoLoginWindow use. The microblog's sign-in service is not rebuilt: no
// authorize page is offered and no code is exchanged. A stored token is checked with the service,
// and Client makes the feed's calls with it (see Interfaces.cs).
using System;
using System.Net;
using System.Text;
using NetDimension.Weibo.Entities.status;
using Newtonsoft.Json;

namespace NetDimension.Weibo
{
    public enum ResponseType { code }

    public enum TokenResult { Success, Failure }

    public class OAuth
    {
        public OAuth(string appKey, string appSecret, string callbackUrl)
        {
        }

        public OAuth(string appKey, string appSecret, string accessToken, string refreshToken)
        {
            AccessToken = accessToken;
        }

        public string AccessToken { get; set; }

        /// <summary>No sign-in service here: an empty page.</summary>
        public string GetAuthorizeURL(ResponseType responseType)
        {
            return "about:blank";
        }

        /// <summary>No exchange without the service: AccessToken stays as it was.</summary>
        public void GetAccessTokenByAuthorizationCode(string code)
        {
        }

        /// <summary>
        /// Asks the service about the token. A token the service turns down fails; when the service
        /// cannot be reached the stored token is kept, so the feed falls back to its cached page.
        /// </summary>
        public TokenResult VerifierAccessToken()
        {
            try
            {
                using (WebClient web = new WebClient())
                {
                    web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                    web.UploadString(Client.ApiBase + "oauth2/get_token_info", "access_token=" + Uri.EscapeDataString(AccessToken ?? ""));
                }
                return TokenResult.Success;
            }
            catch (WebException ex)
            {
                return ex.Response == null ? TokenResult.Success : TokenResult.Failure;
            }
        }
    }

    public class Client
    {
        public Client(OAuth oauth)
        {
            OAuth = oauth;
        }

        internal const string ApiBase = "https://api.weibo.com/";

        private OAuth OAuth { get; set; }

        /// <summary>
        /// One feed call with the token: name/value pairs go in the query, empty values are left
        /// out, and the answer's posts become a Collection. A lost connection or an error answer
        /// throws WebException.
        /// </summary>
        internal Collection GetStatuses(string api, params string[] pairs)
        {
            StringBuilder url = new StringBuilder(ApiBase).Append(api).Append("?access_token=").Append(Uri.EscapeDataString(OAuth.AccessToken ?? ""));
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                if (!string.IsNullOrEmpty(pairs[i + 1]))
                {
                    url.Append('&').Append(pairs[i]).Append('=').Append(Uri.EscapeDataString(pairs[i + 1]));
                }
            }
            using (WebClient web = new WebClient())
            {
                web.Encoding = Encoding.UTF8;
                return JsonConvert.DeserializeObject<Collection>(web.DownloadString(url.ToString()));
            }
        }
    }
}
