using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

using System.IO;

using CustomControls.Common;
using GalaSoft.MvvmLight.Command;

using System.Windows;
using System.Windows.Forms;

using NetDimension.Weibo;
using NetDimension.Weibo.Interface.Entity;
using NetDimension.Weibo.Entities.status;
using System.Collections.ObjectModel;

namespace CustomControls.WeiBo
{
    /// <summary>
    /// WeiBoViewModel 的摘要说明
    /// </summary>
    public class WeiBoViewModel : CommonBaseViewModel
    {
        OAuth oauth;

        /// <summary>
        /// weibonum is the item count requested per page; pagenum is the 1-based page passed to the
        /// API.
        /// </summary>
        private int weibonum = 15;
        private int pagenum = 1;

        public string Tokenfilepath = string.Empty;
        private string accessToken = string.Empty;//原始微博

        private string AppKey = "YOUR_APP_KEY";//可以再应用设置里面直接查看
        private string AppSecret = "YOUR_APP_SECRET";//可以再应用设置里面直接查看
        private string CallbackUrl = "http://www.vendor.example";

        public WeiBoView wbView = null;
        public EventHandler retryWeiBoStartEvent = null;

        public string weiboTempPath = string.Empty;

        private WeiBoModel weiboModel;

        /// <summary>
        /// This field is static, so all instances share it. Setting Loggedin on any instance runs
        /// WeiBoStart on that instance.
        /// </summary>
        private static bool _loggedin = false;//判断从微博界面认证回来后进行Start处理

        //mvvm部分
        private ObservableCollection<WeiBoItemVM> _displayingItems = new ObservableCollection<WeiBoItemVM>();
        
        public WeiBoViewModel()
        {
            
        }
        public WeiBoViewModel(WeiBoModel model)
            : base(model)
        {
            // GetTempPath ends with a backslash, so this yields "<temp>\FPCViewerTemp\WEIBO".
            string tempFilePath = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";

            weiboTempPath = tempFilePath + "WEIBO";

            if (!Directory.Exists(weiboTempPath))
            {
                Directory.CreateDirectory(weiboTempPath);
            }

            weiboModel = model;
            // Raising retryWeiBoStartEvent reruns the token check and the fetch.
            retryWeiBoStartEvent += RetryWeiBoStart;
        }

        public override void Start()
        {
            base.Start();
        }

        public override void Close()
        {
            base.Close();
        }

        public WeiBoModel Model
        {
            get
            {
                return weiboModel;
            }
            set
            {
                weiboModel = value;
            }
        }

        public string JournalDataPath { get; set; }

        #region mvvm相关属性
        public System.Collections.ObjectModel.ObservableCollection<WeiBoItemVM> DisplayingItems
        {
            get
            {
                return _displayingItems;
            }
            set
            {
                _displayingItems = value;
                RaisePropertyChanged("DisplayingItems");
            }
        }
        #endregion

        public System.Windows.Rect Share_Func_Box
        {
            get
            {
                // Four millimetre values (x, y, width, height) are turned into pixels as mm × dpi
                // / 25.4. For example, 50.8 mm at 96 dpi gives 192. Fewer than four pieces throws
                // IndexOutOfRangeException.
                string[] ss = Model.Share_Func_Box.Split(new char[] { ',', ' ' });
                return new System.Windows.Rect(Convert.ToDouble(ss[0]) * MainMsg.maindpi / 25.4, Convert.ToDouble(ss[1]) * MainMsg.maindpi / 25.4, Convert.ToDouble(ss[2]) * MainMsg.maindpi / 25.4, Convert.ToDouble(ss[3]) * MainMsg.maindpi / 25.4);
            }
        }

        public bool Loggedin
        {
            get
            {
                return _loggedin;
            }
            set
            {
                // The setter always calls WeiBoStart, even when the value is unchanged. The
                // network call runs on the caller's thread.
                _loggedin = value;
                WeiBoStart();
            }
        }

        private void RetryWeiBoStart(object sender, EventArgs e)
        {
            WeiBoStart();
        }

        public Collection WeiBoStart()
        {
            Collection cc = null;

            Tokenfilepath = weiboTempPath + "\\token.txt";

            // Without a valid stored token, only the login hint is shown and null is returned.
            bool NQ = TestToken();
            if (NQ)
            {
                cc = WeiBoShow();
            }
            else
            {
                ShowLogin();
            }

            return cc;
        }

        public Collection Refresh()
        {
            Collection cc = null;
            // Going back to page 1 also means the offline cache is rewritten after the fetch.
            pagenum = 1;
            cc = WeiBoStart();
            
            return cc;
        }

        public Collection MoreData()
        {
            Collection cc = null;
            // pagenum changes before the fetch and stays changed even when the fetch returns null.
            pagenum = pagenum + 1;
            cc = WeiBoStart();

            return cc;
        }

        public Collection LittleData()
        {
            Collection cc = null;
            pagenum = pagenum - 1;
            cc = WeiBoStart();

            return cc;
        }

        public bool TestToken()
        {
            bool bb = false;
            if (File.Exists(Tokenfilepath))
            {
                CustomControls.Core.Service.ReadFile(Tokenfilepath, out accessToken);
                // oauth is only created when a token file exists. GetToken reports failure while
                // it is still null.
                oauth = new OAuth(AppKey, AppSecret, accessToken, "");
                TokenResult tt = oauth.VerifierAccessToken();

                if (tt == TokenResult.Success)//OK，为0
                {
                    bb = true;
                }
            }
            return bb;
        }

        public bool GetToken(string codestr)
        {
            bool ff = true;
            if (oauth == null)
            {
                System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                ff = false;
                return ff;
            }

            oauth.GetAccessTokenByAuthorizationCode(codestr);

            // Success is judged only by AccessToken being non-empty after the exchange.
            if (string.IsNullOrEmpty(oauth.AccessToken))
            {
                System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                ff = false;
            }

            return ff;
        }

        public void ShowLogin()
        {
            System.Windows.Forms.MessageBox.Show("请通过设置菜单绑定您的微博账号，然后才可以查看微博内容", "温馨提示");
        }

        public Collection WeiBoShow()
        {
            Client client = new Client(oauth);
            Collection cc = null;
            string wbType = Model.WeiBo_Type;
            try
            {
                // "WEIBO_TALK" runs a topic search with WeiBo_Info as keywords. Every other type
                // reads a user timeline.
                if (wbType == "WEIBO_TALK")
                {
                    string keyWords = Model.WeiBo_Info;

                    SearchInterface search = new SearchInterface(client);
                    cc = search.Topics(keyWords, weibonum, pagenum);
                }
                else
                {
                    string weuid = "WEIBO_USER_ID";

                    StatusInterface ss = new StatusInterface(client);
                    cc = ss.UserTimeline(weuid, "", "1", "", weibonum, pagenum, false, 0, false);
                }
            }
            catch
            {
                // This is the same per-model path that saveWeiboData writes to:
                // weiboTempPath\weiboCache\<ID>\weibo.txt.
                string locafilepath = weiboTempPath + "\\weiboCache\\" + Model.ID.ToString() + "\\weibo.txt";

                // Only page 1 can be served offline. Later pages show a message and leave cc null.
                if (pagenum == 1)
                {
                    cc = loadLocaweiboSource(locafilepath);
                } 
                else
                {
                    System.Windows.Forms.MessageBox.Show("网络已经断开，无法查看下页", "温馨提示");
                }

                
            }

            // Only page 1 is cached. The cache is rewritten even when cc was just loaded from it.
            if (cc != null && pagenum == 1)
            {
            //保存所有得到的微博
                string cachepath = weiboTempPath + "\\weiboCache\\" + Model.ID.ToString() + "\\";
                saveWeiboData(cachepath, "weibo.txt", cc);
            }
            
            if (cc != null)
            {
                // Parsing runs on a worker thread, so WeiBoShow returns before DisplayingItems
                // changes.
                ParseWeiBoMsg(cc, wbType);
            }

            return cc;
        }

        public void ParseWeiBoMsg(NetDimension.Weibo.Entities.status.Collection cc, string wbType)
        {
            // wbView must be assigned before this runs, because the worker thread uses its
            // Dispatcher and resources.
            Thread downLoadWeiboThread = new Thread(new ThreadStart(delegate
            {
                IEnumerable<Entity> List = cc.Statuses;
                Entity[] ee = List.ToArray();

                List<WeiBoItemModel> WeiBoItemModelList = new List<WeiBoItemModel>();
                List<WeiBoItemVM> WeiBoItemVMList = new List<WeiBoItemVM>();

                foreach (Entity et in ee)
                {
                    WeiBoItemModel WeiBoitemModel = new WeiBoItemModel();
                    WeiBoitemModel.MainTextVisibility = System.Windows.Visibility.Collapsed;
                    WeiBoitemModel.subMainTextVisibility = System.Windows.Visibility.Collapsed;

                    WeiBoitemModel.CreatTime = et.CreatedAt; //发表时间

                    //以下是发布人的微博
                    if (et.Text != null)
                    {
                        WeiBoitemModel.MainText = et.Text;
                        WeiBoitemModel.MainTextVisibility = System.Windows.Visibility.Visible;
                    }
                    WeiBoitemModel.NickName = et.User.ScreenName;

                    if (wbType == "WEIBO_TALK")
                    {
                        // Avatars are set only for topic search results.
                        WeiBoitemModel.UserThumbImg = et.User.ProfileImageUrl;
                    }

                    WeiBoitemModel.ContentImg = et.ThumbnailPictureUrl;

                    //以下是否含有转发的微博
                    if (et.RetweetedStatus != null)
                    {
                        if (et.RetweetedStatus.Text != null)
                        {
                            WeiBoitemModel.subMainText = et.RetweetedStatus.Text;
                            WeiBoitemModel.subMainTextVisibility = System.Windows.Visibility.Visible;
                        }
                        if (et.RetweetedStatus.User != null && et.RetweetedStatus.User.ScreenName != null)
                        {
                            WeiBoitemModel.subNickName = et.RetweetedStatus.User.ScreenName + ": ";
                        }

                        if (et.RetweetedStatus.ThumbnailPictureUrl != null)
                        {
                            WeiBoitemModel.subContentImg = et.RetweetedStatus.ThumbnailPictureUrl;
                        }
                    }

                    WeiBoItemModelList.Add(WeiBoitemModel);

                    WeiBoItemVM tempWeiBoItemVM = new WeiBoItemVM();

                    //发布人的posterModel
                    tempWeiBoItemVM.CreatTime = WeiBoitemModel.CreatTime;
                    tempWeiBoItemVM.MainText = WeiBoitemModel.MainText;
                    tempWeiBoItemVM.MainTextVisibility = WeiBoitemModel.MainTextVisibility;
                    tempWeiBoItemVM.NickName = WeiBoitemModel.NickName;
                    tempWeiBoItemVM.UserThumbImg = WeiBoitemModel.UserThumbImg;
                    tempWeiBoItemVM.ContentImg = WeiBoitemModel.ContentImg;

                    tempWeiBoItemVM.subMainTextVisibility = WeiBoitemModel.subMainTextVisibility;

                    if (et.RetweetedStatus != null)
                    {
                        tempWeiBoItemVM.subMainText = WeiBoitemModel.subNickName + WeiBoitemModel.subMainText;
                        tempWeiBoItemVM.subContentImg = WeiBoitemModel.subContentImg;
                    }

                    WeiBoItemVMList.Add(tempWeiBoItemVM);
                }

                // Invoke is synchronous; the worker waits until the UI thread has applied the
                // template and the items.
                wbView.Dispatcher.Invoke(new Action(delegate
                {
                    DataTemplate dt = (DataTemplate)wbView.Resources["singleWeiBo"];
                    wbView._WeiBoitemsControl.ItemTemplate = dt;

                    ObservableCollection<WeiBoItemVM> tempDisPlayItems = new ObservableCollection<WeiBoItemVM>(WeiBoItemVMList);
                    // A new collection replaces the old one, so each fetched page replaces the
                    // previous list rather than extending it.
                    this.DisplayingItems = tempDisPlayItems;
                }));

            }));

            // As a background thread it does not keep the process alive on exit.
            downLoadWeiboThread.IsBackground = true;
            downLoadWeiboThread.Start();
        }

        public bool DownloadImage(string imageUrl, string locationPath)
        {
            bool ret = true;
            string fileName = locationPath + getImageName(imageUrl);

            System.Net.WebClient client = new System.Net.WebClient();
            // An existing file counts as success without downloading again.
            if (!File.Exists(fileName))
            {
                //如果目录不存在新建目录
                if (!Directory.Exists(locationPath))
                {
                    Directory.CreateDirectory(locationPath);
                }

                try
                {
                    client.DownloadFile(imageUrl, fileName);
                }
                catch
                {
                    ret = false;
                    // A partial file is removed, so the next call retries instead of treating it
                    // as done.
                    if (File.Exists(fileName))
                    {
                        File.Delete(fileName);
                    }
                }
            }

            return ret;
        }

        ///<summary>
        ///把微博内容转和source转换成xml并保存
        ///</summary>
        ///<param name="filepath">文件路径</param>
        ///<param name="weiboJson">动态json文档</param>
        private void saveWeiboData(string filepath, string filename, NetDimension.Weibo.Entities.status.Collection weiboJson)
        {
            if (weiboJson != null)
            {
                //如果目录不存在新建目录
                if (!Directory.Exists(filepath))
                {
                    Directory.CreateDirectory(filepath);
                }

                string weiboSource = weiboJson.ToString();

                StreamWriter fileWriter = null;
                string pageFile = filepath + filename;
                if (File.Exists(pageFile))
                {
                    File.Delete(pageFile);
                }

                try
                {
                    // UTF-8 keeps every character; its byte-order mark makes loadLocaweiboSource's
                    // reader read it as UTF-8 ahead of its gb2312 default.
                    fileWriter = new StreamWriter(pageFile, false, Encoding.UTF8);
                    fileWriter.Write(weiboSource);
                    fileWriter.Flush();
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
                finally
                {
                    fileWriter.Close();
                    fileWriter.Dispose();
                }
            }
        }

        ///<summary>
        ///把微博内容保存的本地文件里读出来并转换为json
        ///</summary>
        ///<param name="filepath">文件路径</param>
        private NetDimension.Weibo.Entities.status.Collection loadLocaweiboSource(string filepath)
        {
            // Returns null when the file is missing or empty. Read or parse errors are rethrown to
            // the caller, which inside WeiBoShow's catch escape WeiBoShow.
            NetDimension.Weibo.Entities.status.Collection cc = null;
            StreamReader fileReader = null;
            string filecontent = "";
            try
            {
                if (File.Exists(filepath))
                {
                    fileReader = new StreamReader(filepath, Encoding.GetEncoding("gb2312"));
                    filecontent = fileReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                if (fileReader != null)
                {
                    fileReader.Close();
                    fileReader.Dispose();
                }
            }

            if (!string.IsNullOrEmpty(filecontent))
            {
                System.IO.TextReader tr = null;
                try
                {
                    NetDimension.Json.JsonSerializer ds = new NetDimension.Json.JsonSerializer();
                    tr = new StringReader(filecontent);
                    cc = (NetDimension.Weibo.Entities.status.Collection)ds.Deserialize(tr, typeof(NetDimension.Weibo.Entities.status.Collection));
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                        tr.Dispose();
                    }
                }
            }
            
            return cc;
        }

        ///<summary>
        ///把微博内容保存的本地文件里读出来并转换为json
        ///</summary>
        ///<param name="filepath">文件路径</param>
        private NetDimension.Weibo.Entities.status.Collection loadLocaweiboData(string filepath)
        {
            // Same steps and results as loadLocaweiboSource.
            NetDimension.Weibo.Entities.status.Collection cc = null;
            StreamReader fileReader = null;
            string filecontent = "";
            try
            {
                if (File.Exists(filepath))
                {
                    fileReader = new StreamReader(filepath, Encoding.GetEncoding("gb2312"));
                    filecontent = fileReader.ReadToEnd();
                }
            }
            catch (Exception ex)
            {
                throw (ex);
            }
            finally
            {
                if (fileReader != null)
                {
                    fileReader.Close();
                    fileReader.Dispose();
                }
            }

            if (!string.IsNullOrEmpty(filecontent))
            {
                System.IO.TextReader tr = null;
                try
                {
                    NetDimension.Json.JsonSerializer ds = new NetDimension.Json.JsonSerializer();
                    tr = new StringReader(filecontent);
                    cc = (NetDimension.Weibo.Entities.status.Collection)ds.Deserialize(tr, typeof(NetDimension.Weibo.Entities.status.Collection));
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
                finally
                {
                    if (tr != null)
                    {
                        tr.Close();
                        tr.Dispose();
                    }
                }
            }

            return cc;
        }

        private string getImageName(string imageUrl)
        {
            string str = "";
            str = imageUrl.Substring(7);
            str = str.Replace('/', '@');

            return str;
        }
    }
}
