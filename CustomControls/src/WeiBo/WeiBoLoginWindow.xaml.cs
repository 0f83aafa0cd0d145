/*
 * Runs a Weibo OAuth authorization-code login in an embedded browser. ShowLogin opens the
 * authorize page when online and closes the window otherwise. wb_Navigated watches for a redirect
 * that carries a code, and GetToken exchanges that code for an access token, which it writes to
 * token.txt in the Weibo temp folder. On success the window closes, the view model's retry event
 * is raised and Loggedin is set; on failure the login page opens again.
 */
using System;
using System.Windows;
using NetDimension.Weibo;
using CustomControls.Core;
using CustomControls.Common;
using System.IO;
using CustomControls.WeiBo;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace CustomControls.WeiBo
{
    public partial class WeiBoLoginWindow
    {
        /// <summary>
        /// Created by ShowLogin. GetToken shows an error and returns false while it is still null.
        /// </summary>
        private OAuth oauth;
        private string AppKey = "YOUR_APP_KEY";
        private string AppSecret = "YOUR_APP_SECRET";
        private string CallbackUrl = "http://www.callback.example";
        /// <summary>
        /// 微博临时文件目录
        /// </summary>
        public string weiboTempPath;
        /// <summary>
        /// Stays empty until a token has been exchanged and written.
        /// </summary>
        public string Tokenfilepath = string.Empty;

        public WeiBoLoginWindow()
        {
            // GetTempPath already ends with a backslash, so the token goes to
            // <temp>FPCViewerTemp\WEIBO\token.txt, where WeiBoViewModel reads it.
            string tempPath = Path.GetTempPath() + "FPCViewerTemp\\";
            weiboTempPath = tempPath + "WEIBO"; ;
            this.InitializeComponent();
        }
        public void OnLoaded(Object sender, RoutedEventArgs e)
        {

        }
        public void ShowLogin()
        {
            //判断是否联网
            if (Service.IsInternetConnect() == true)
            {
                oauth = new OAuth(AppKey, AppSecret, CallbackUrl);
                string url = oauth.GetAuthorizeURL(ResponseType.code);
                webBrowser1.Navigate(new Uri(url));
            }
            else
            {
                this.Close();

            }
        }
        private void wb_Navigated(object sender, NavigationEventArgs e)
        {
            string url = e.Uri.ToString();
            if (url.Contains("code="))
            {
                // The code is taken as exactly the 32 characters after "code=". A shorter
                // remainder makes Substring throw.
                string code = url.Substring(url.IndexOf("code=") + 5, 32);
                bool result = GetToken(code);
                if (result)
                {
                    this.Close();
                    // The window is closed before the retry event and the Loggedin update run.
                    // Both read the WeiBoViewModel from DataContext.
                    EventHandler handler = (this.DataContext as WeiBoViewModel).retryWeiBoStartEvent;
                    if (handler != null)
                    {
                        handler(this, EventArgs.Empty);
                    }
                    WeiBoViewModel vm = this.DataContext as WeiBoViewModel;
                    vm.Loggedin = true;
                }
                else
                {
                    // A failed exchange starts over with a new OAuth object and a fresh authorize
                    // URL.
                    ShowLogin();
                }
            }
        }

        

        /// <summary>
        /// 获取token
        /// </summary> 
        public bool GetToken(string code)
        {

            bool res = true;
            if (oauth == null)
            {
                System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                res = false;
            }
            if (res)
            {
                oauth.GetAccessTokenByAuthorizationCode(code);

                // An exchange that leaves AccessToken null or empty counts as a failure, and no
                // file is written.
                if (string.IsNullOrEmpty(oauth.AccessToken))
                {
                    System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                    res = false;
                }
                else
                {
                    // WriteFile receives the token with its third argument set to true.
                    Tokenfilepath = this.weiboTempPath + "\\token.txt";
                    Service.WriteFile(Tokenfilepath, oauth.AccessToken, true);
                }
            }
            return res;
        }
        /// <summary>
        /// 退出登录
        /// </summary>
        public void Logout()
        {
            // Logout builds the same path itself, so it works even if GetToken never ran in this
            // window.
            string Tokenfilepath = this.weiboTempPath + "\\token.txt";
            if (System.IO.File.Exists(Tokenfilepath))
            {
                System.IO.File.Delete(Tokenfilepath);
            }
        }
    }
}
