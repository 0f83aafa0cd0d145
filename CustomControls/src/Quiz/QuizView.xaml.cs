/*
 * Hosts a quiz package in an Awesomium web control. On load it takes the package folder from
 * QuizViewModel.Index_Loc and points the browser at the bundled exam page. Once that page is
 * ready, it binds a "play_media" callback on window.external and passes the page user info plus
 * the base64-encoded data.json. When the page asks to play media, the file is opened with its
 * associated program, but only if it lies inside the package folder. On unload, the package's
 * media files are re-encoded with EnDecode.ResoEncode. Index_Loc is set in UserControl_Loaded and
 * read by every later step, so loading must happen first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows;
using System.Windows.Threading;
using Awesomium.Core;
using Awesomium.Windows.Controls;
using System.IO;
using System.Text;
using CustomControls.Common;
using static CustomControls.Common.ControlHelper;

namespace CustomControls.Quiz
{
    /// <summary>
    /// QuizView.xaml 的交互逻辑
    /// </summary>
    public partial class QuizView : CommonBaseView
    {

        /// <summary>
        /// Package folder with forward slashes replaced by backslashes; null until
        /// UserControl_Loaded runs, and IsInsideQuizFolder rejects every path while it is null or
        /// empty.
        /// </summary>
        private string Index_Loc;
        public QuizView()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Index_Loc = (DataContext as QuizViewModel).Index_Loc;
            Index_Loc = Index_Loc.Replace('/', '\\');
            // A missing folder shows a message and returns early, so neither the page source nor
            // base LoadControl is set.
            if (!Directory.Exists(Index_Loc))
            {
                System.Windows.Forms.MessageBox.Show("测验包路径为空，请检查测验包路径,组件加载失败");
                return;
            }

            if (webControl!=null)
            {
                // The exam page is resolved against the application base directory, not the
                // package folder.
                string html = AppDomain.CurrentDomain.BaseDirectory + "student\\exam.html";
                webControl.Source = new System.Uri(html);
            }

            base.LoadControl(sender, e);
        }



        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            UnLoadControl(sender, e);
            string quizFolder = Index_Loc;
            bool pluginRes = ExtendModel.EncryptedPluginRes;
            if (Directory.Exists(quizFolder))
            {
                // The search is recursive, so media in subfolders is re-encoded as well.
                string[] files = Directory.GetFiles(quizFolder, "*.*",SearchOption.AllDirectories);

                if (files.Length > 0)
                {
                    string extension;
                    foreach (string file in files)
                    {
                        if (File.Exists(file))
                        {
                            // Takes the text after the last dot and compares it case-sensitively:
                            // "a.JPG" gives "JPG" and is skipped, and a name with no dot gives the
                            // whole path.
                            extension = file.Substring(file.LastIndexOf('.') + 1);

                            if (extension == "mp3" || extension == "jpg" || extension == "gif" || extension == "png" || extension=="mp4")
                            {
                                EnDecode.ResoEncode(file, pluginRes);
                            }
                        }

                    }
                }
            }
        }

        #region 全屏显示方法
        private void MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the event handled keeps parent elements from also reacting to the click.
            e.Handled = true;
            ShowView();
        }

        public void ShowView()
        {
            // Copying the delegate to a local before the null check prevents a null call if the
            // last subscriber is removed between the check and the call.
            EventHandler handler = this.GetFullScreenEventHandler;
            if (handler != null)
            {
                handler(this, EventArgs.Empty);
            }
        }


        public object GetContent()
        {
            WebControl content = webControl;
            // Detaches the browser from this grid so the caller can host it elsewhere, since a WPF
            // element can have only one parent; this view stops showing it.
            grid.Children.Remove(webControl);
            return content;
        }
        #endregion

        #region HtmlPage方式的网页容器


        void OnDocumentReady(object sender, UrlEventArgs e)
        {
            // 加载js
            if (webControl == null || !webControl.IsLive)
            {
                return;
            }
            // Unsubscribing makes binding and data injection run once, even if the page raises
            // DocumentReady again.
            webControl.DocumentReady -= OnDocumentReady;

            if (!webControl.IsJavascriptEnabled)
            {
                return;
            }
            RegisterScriptMethods();


            InitUserAndQuizData();
        }

        private void RegisterScriptMethods()
        {
            try
            {
                // Any script failure is swallowed, and the page then runs without play_media.
                JSObject window = (JSObject)webControl.ExecuteJavascriptWithResult("window.external");

                if (window == null)
                {
                    return;
                }

                using (window)
                {
                    window.Bind("play_media", false, OnCustomJavascriptMethod);
                }
            }
            catch (Exception)
            {
            }

        }

        void OnCustomJavascriptMethod(object sender, JavascriptMethodEventArgs e)
        {
            switch (e.MethodName)
            {
                case "play_media":
                    // Calls without an argument are ignored, and errors thrown by Play_Media are
                    // swallowed.
                    if (e.Arguments.Length >= 1)
                    {
                        var path = (string)e.Arguments[0];

                        try
                        {
                            Play_Media(path);
                        }
                        catch (Exception)
                        {
                        }
                    }
                    break;
            }
        }

        public void Play_Media(string path)
        {
            if (path != null)
            {
                path = path.Replace("file:///", "");
            }
            if (!File.Exists(path))
            {
                return;
            }
            if (!IsInsideQuizFolder(path))
            {
                return;
            }
            // Launches the file through the shell, so it opens in the program associated with its
            // type.
            System.Diagnostics.ProcessStartInfo startInfo = new System.Diagnostics.ProcessStartInfo(Path.GetFullPath(path));
            System.Diagnostics.Process.Start(startInfo);
        }

        private bool IsInsideQuizFolder(string path)
        {
            if (string.IsNullOrEmpty(Index_Loc))
            {
                return false;
            }
            // The appended separator means a base of "C:\quiz" becomes "C:\quiz\", so
            // "C:\quiz2\a.mp3" does not match the prefix; the comparison ignores case.
            string basePath = Path.GetFullPath(Index_Loc).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 传递数据到js当中
        /// </summary>
        private void InitUserAndQuizData()
        {
            // The page must define $ and $.QuizQuestion; if either is missing, no data is sent and
            // no message is shown.
            JSObject doc = (JSObject)webControl.ExecuteJavascriptWithResult("$");
            if (doc == null)
            {
                return;
            }
            using (doc)
            {
                JSObject handler;

                using (handler = (JSObject)webControl.ExecuteJavascriptWithResult("$.QuizQuestion"))
                {
                    if (handler == null)
                    {
                        return;
                    }
                    try
                    {
                        string path = Index_Loc + "/data.json";
                        StreamReader reader = null;
                        string content = null;

                        string user = "{\"id\":\"t\",\"name\":\"testuser\",\"role\":\"student\"}";
                        try
                        {
                            reader = new StreamReader(path);
                            content = reader.ReadToEnd();

                            // data.json is read whole and passed as base64 of its UTF-8 bytes.
                            byte[] contentBytes = System.Text.Encoding.UTF8.GetBytes(content);   //转为byte类型  
                            content = System.Convert.ToBase64String(contentBytes);              //转为Base64的string类型  

                        // Passes a fixed user JSON string, the encoded data, the package path and
                        // the literal "1".
                        handler.Invoke("initUserAndQuizData", user, content, Index_Loc, "1");
                        }
                        finally
                        {
                            if (reader != null)
                            {
                                reader.Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure reading data.json or calling the page ends here with a
                        // message box.
                        System.Windows.Forms.MessageBox.Show("测验数据加载失败，请检查测验包中的data.json,组件加载失败");
                    }
                }
            }
        }
        #endregion






        #region other
        private void OnConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
        }

        private void webControl_ShowJavascriptDialog(object sender, JavascriptDialogEventArgs e)
        {
        }

        private void OnCrashed(object sender, CrashedEventArgs e)
        {
        }

        #endregion
    }

}
