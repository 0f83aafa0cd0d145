// Stands for the sign-in part of the NetDimension.Weibo SDK (OAuth, Client), with the members
// WeiBoViewModel and WeiBoLoginWindow use. The microblog's sign-in service is not rebuilt: no
// authorize page is offered, no code is exchanged and no token is ever verified, so the widget
// asks the reader to bind an account and shows its offline cache.
namespace NetDimension.Weibo
{
    public enum ResponseType { code, token }

    public enum TokenResult { Success, Failure }

    public class OAuth
    {
        public OAuth(string appKey, string appSecret, string callbackUrl)
        {
            AppKey = appKey;
            AppSecret = appSecret;
            CallbackUrl = callbackUrl;
        }

        public OAuth(string appKey, string appSecret, string accessToken, string refreshToken)
        {
            AppKey = appKey;
            AppSecret = appSecret;
            AccessToken = accessToken;
            RefreshToken = refreshToken;
        }

        public string AppKey { get; private set; }
        public string AppSecret { get; private set; }
        public string CallbackUrl { get; private set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }

        /// <summary>No sign-in service here: an empty page.</summary>
        public string GetAuthorizeURL(ResponseType responseType)
        {
            return "about:blank";
        }

        /// <summary>No exchange without the service: AccessToken stays as it was.</summary>
        public void GetAccessTokenByAuthorizationCode(string code)
        {
        }

        public TokenResult VerifierAccessToken()
        {
            return TokenResult.Failure;
        }
    }

    public class Client
    {
        public Client(OAuth oauth)
        {
            OAuth = oauth;
        }

        public OAuth OAuth { get; private set; }
    }
}
