/*
 * Loads a Weibo feed page for a WPF view and publishes it as bindable item view models. WeiBoStart
 * looks for a saved access token in the weibo temp folder. With a valid token it fetches a page,
 * searching topics when Model.WeiBo_Type is "WEIBO_TALK" and reading a user timeline otherwise;
 * without one it only shows a login prompt. If the fetch throws, page 1 falls back to a per-model
 * cache file, and any page 1 result is written back to that cache. ParseWeiBoMsg then builds the
 * items on a background thread and swaps DisplayingItems on the view's dispatcher, while Refresh,
 * MoreData and LittleData move the shared pagenum before refetching.
 */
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
        /// <summary>
        /// Built by TestToken whenever a token file exists, and replaced on each such call;
        /// WeiBoShow sends requests through it, and GetToken refuses to run while it is still null.
        /// </summary>
        OAuth oauth;

        /// <summary>
        /// pageSize is the item count requested per page; pagenum is the 1-based page passed to the
        /// API.
        /// </summary>
        private int pageSize = 15;
        private int pagenum = 1;

        /// <summary>
        /// Set by WeiBoStart to token.txt inside weiboTempPath; before the first WeiBoStart it is
        /// empty, so TestToken finds no file and returns false.
        /// </summary>
        public string Tokenfilepath = string.Empty;
        private string accessToken = string.Empty;//原始微博

        private string AppKey = "YOUR_APP_KEY";//可以再应用设置里面直接查看
        private string AppSecret = "YOUR_APP_SECRET";//可以再应用设置里面直接查看
        private string CallbackUrl = "http://www.vendor.example";

        /// <summary>
        /// Must be set before ParseWeiBoMsg's worker reaches its dispatcher call, which uses this
        /// view's dispatcher, its "singleWeiBo" resource and its items control.
        /// </summary>
        public WeiBoView wbView = null;
        /// <summary>
        /// The model constructor subscribes RetryWeiBoStart, so raising this reruns WeiBoStart at
        /// the current page.
        /// </summary>
        public EventHandler retryWeiBoStartEvent = null;

        public string weiboTempPath = string.Empty;

        private WeiBoModel weiboModel;

        /// <summary>
        /// Static, so one value is shared by every instance; only the Loggedin property reads or
        /// writes it.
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
            // GetTempPath ends with a separator, so this yields ...\FPCViewerTemp\WEIBO, the root
            // for token.txt and the weiboCache folder.
            string tempFilePath = System.IO.Path.GetTempPath() + "FPCViewerTemp\\";

            weiboTempPath = tempFilePath + "WEIBO";

            if (!Directory.Exists(weiboTempPath))
            {
                Directory.CreateDirectory(weiboTempPath);
            }

            weiboModel = model;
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
                // ParseWeiBoMsg replaces the collection rather than editing it, so bound controls
                // see new items only through this notification.
                RaisePropertyChanged("DisplayingItems");
            }
        }
        #endregion

        public System.Windows.Rect Share_Func_Box
        {
            get
            {
                string[] box = Model.Share_Func_Box.Split(new char[] { ',', ' ' });
                return new System.Windows.Rect(Convert.ToDouble(box[0]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[1]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[2]) * MainMsg.maindpi / 25.4, Convert.ToDouble(box[3]) * MainMsg.maindpi / 25.4);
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
                // Every assignment, even of the same value, reruns WeiBoStart, and the page it
                // returns is discarded.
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
            Collection statuses = null;

            Tokenfilepath = weiboTempPath + "\\token.txt";

            if (TestToken())
            {
                statuses = WeiBoShow();
            }
            else
            {
                // With no valid token the result stays null and no request is made.
                ShowLogin();
            }

            return statuses;
        }

        public Collection Refresh()
        {
            pagenum = 1;
            return WeiBoStart();
        }

        public Collection MoreData()
        {
            // pagenum changes before the fetch and keeps its new value even when WeiBoStart
            // returns null.
            pagenum = pagenum + 1;
            return WeiBoStart();
        }

        public Collection LittleData()
        {
            pagenum = pagenum - 1;
            return WeiBoStart();
        }

        public bool TestToken()
        {
            bool valid = false;
            if (File.Exists(Tokenfilepath))
            {
                // Service.ReadFile fills accessToken, and a fresh OAuth is built from it on every
                // call.
                CustomControls.Core.Service.ReadFile(Tokenfilepath, out accessToken);
                oauth = new OAuth(AppKey, AppSecret, accessToken, "");
                // Only TokenResult.Success counts; any other result leaves valid false, so
                // WeiBoStart shows the login prompt.
                if (oauth.VerifierAccessToken() == TokenResult.Success)//OK，为0
                {
                    valid = true;
                }
            }
            return valid;
        }

        public bool GetToken(string code)
        {
            bool succeeded = true;
            if (oauth == null)
            {
                System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                succeeded = false;
                return succeeded;
            }

            // Exchanges the authorization code; success is judged only by whether
            // oauth.AccessToken is non-empty afterwards, and each failure shows an error box and
            // returns false.
            oauth.GetAccessTokenByAuthorizationCode(code);

            if (string.IsNullOrEmpty(oauth.AccessToken))
            {
                System.Windows.Forms.MessageBox.Show("授权失败，请重试！", "错误信息");
                succeeded = false;
            }

            return succeeded;
        }

        public void ShowLogin()
        {
            System.Windows.Forms.MessageBox.Show("请通过设置菜单绑定您的微博账号，然后才可以查看微博内容", "温馨提示");
        }

        public Collection WeiBoShow()
        {
            Client client = new Client(oauth);
            Collection statuses = null;
            string wbType = Model.WeiBo_Type;
            try
            {
                // An exact match on "WEIBO_TALK" selects a topic search for Model.WeiBo_Info; any
                // other type, null included, reads a user timeline.
                if (wbType == "WEIBO_TALK")
                {
                    string keyWords = Model.WeiBo_Info;

                    SearchInterface search = new SearchInterface(client);
                    statuses = search.Topics(keyWords, pageSize, pagenum);
                }
                else
                {
                    string userId = "WEIBO_USER_ID";

                    StatusInterface statusInterface = new StatusInterface(client);
                    statuses = statusInterface.UserTimeline(userId, "", "1", "", pageSize, pagenum, false, 0, false);
                }
            }
            catch
            {
                // Any exception from building or sending the request lands here; the cache is kept
                // per model ID under weiboCache, the same path that is written below.
                string cacheFile = weiboTempPath + "\\weiboCache\\" + Model.ID.ToString() + "\\weibo.txt";

                // Only page 1 can be served offline. Later pages show a message and leave statuses null.
                if (pagenum == 1)
                {
                    // loadLocalWeiboSource returns null when the file is missing or empty; an
                    // exception from it escapes WeiBoShow, since it is thrown inside this catch.
                    statuses = loadLocalWeiboSource(cacheFile);
                } 
                else
                {
                    System.Windows.Forms.MessageBox.Show("网络已经断开，无法查看下页", "温馨提示");
                }

                
            }

            // Only page 1 is cached. The cache is rewritten even when statuses was just loaded from it.
            if (statuses != null && pagenum == 1)
            {
            //保存所有得到的微博
                string cachepath = weiboTempPath + "\\weiboCache\\" + Model.ID.ToString() + "\\";
                saveWeiboData(cachepath, "weibo.txt", statuses);
            }
            
            if (statuses != null)
            {
                // Items are built on a background thread, so WeiBoShow returns before
                // DisplayingItems changes.
                ParseWeiBoMsg(statuses, wbType);
            }

            return statuses;
        }

        public void ParseWeiBoMsg(NetDimension.Weibo.Entities.status.Collection statuses, string wbType)
        {
            Thread downLoadWeiboThread = new Thread(new ThreadStart(delegate
            {
                // Each entity becomes one WeiBoItemModel and one WeiBoItemVM, kept in feed order.
                Entity[] entities = statuses.Statuses.ToArray();

                List<WeiBoItemModel> WeiBoItemModelList = new List<WeiBoItemModel>();
                List<WeiBoItemVM> WeiBoItemVMList = new List<WeiBoItemVM>();

                foreach (Entity entity in entities)
                {
                    WeiBoItemModel itemModel = new WeiBoItemModel();
                    // Both texts start collapsed and become visible only when the matching text is
                    // non-null.
                    itemModel.MainTextVisibility = System.Windows.Visibility.Collapsed;
                    itemModel.subMainTextVisibility = System.Windows.Visibility.Collapsed;

                    itemModel.CreatTime = entity.CreatedAt; //发表时间

                    //以下是发布人的微博
                    if (entity.Text != null)
                    {
                        itemModel.MainText = entity.Text;
                        itemModel.MainTextVisibility = System.Windows.Visibility.Visible;
                    }
                    // entity.User is read without a null check, so each status must carry a user.
                    itemModel.NickName = entity.User.ScreenName;

                    if (wbType == "WEIBO_TALK")
                    {
                        // Avatars are filled only for topic-search results; timeline items leave
                        // UserThumbImg unset.
                        itemModel.UserThumbImg = entity.User.ProfileImageUrl;
                    }

                    itemModel.ContentImg = entity.ThumbnailPictureUrl;

                    //以下是否含有转发的微博
                    if (entity.RetweetedStatus != null)
                    {
                        if (entity.RetweetedStatus.Text != null)
                        {
                            itemModel.subMainText = entity.RetweetedStatus.Text;
                            itemModel.subMainTextVisibility = System.Windows.Visibility.Visible;
                        }
                        if (entity.RetweetedStatus.User != null && entity.RetweetedStatus.User.ScreenName != null)
                        {
                            // The ": " suffix makes the item view model show "name: text"; with no
                            // retweet user the name part is null and only the text appears.
                            itemModel.subNickName = entity.RetweetedStatus.User.ScreenName + ": ";
                        }

                        if (entity.RetweetedStatus.ThumbnailPictureUrl != null)
                        {
                            itemModel.subContentImg = entity.RetweetedStatus.ThumbnailPictureUrl;
                        }
                    }

                    WeiBoItemModelList.Add(itemModel);

                    WeiBoItemVM itemVM = new WeiBoItemVM();

                    //发布人的posterModel
                    itemVM.CreatTime = itemModel.CreatTime;
                    itemVM.MainText = itemModel.MainText;
                    itemVM.MainTextVisibility = itemModel.MainTextVisibility;
                    itemVM.NickName = itemModel.NickName;
                    itemVM.UserThumbImg = itemModel.UserThumbImg;
                    itemVM.ContentImg = itemModel.ContentImg;

                    itemVM.subMainTextVisibility = itemModel.subMainTextVisibility;

                    if (entity.RetweetedStatus != null)
                    {
                        itemVM.subMainText = itemModel.subNickName + itemModel.subMainText;
                        itemVM.subContentImg = itemModel.subContentImg;
                    }

                    WeiBoItemVMList.Add(itemVM);
                }

                // Invoke runs this block on the view's UI thread and blocks the worker until it
                // finishes; the template is set on the items control before the new collection is
                // assigned.
                wbView.Dispatcher.Invoke(new Action(delegate
                {
                    DataTemplate itemTemplate = (DataTemplate)wbView.Resources["singleWeiBo"];
                    wbView._WeiBoitemsControl.ItemTemplate = itemTemplate;

                    this.DisplayingItems = new ObservableCollection<WeiBoItemVM>(WeiBoItemVMList);
                }));

            }));

            // A background thread does not keep the process alive when the application exits.
            downLoadWeiboThread.IsBackground = true;
            downLoadWeiboThread.Start();
        }

        /// <summary>
        /// Saves to locationPath plus a name from getImageName, joined as is, so locationPath must
        /// end with a separator. An existing file counts as success without downloading; a failed
        /// download deletes any partial file and returns false.
        /// </summary>
        public bool DownloadImage(string imageUrl, string locationPath)
        {
            bool ret = true;
            string fileName = locationPath + getImageName(imageUrl);

            System.Net.WebClient client = new System.Net.WebClient();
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

                // The collection's ToString text is what gets stored, and loadLocalWeiboSource
                // deserializes that same text with the JSON serializer.
                string weiboSource = weiboJson.ToString();

                StreamWriter fileWriter = null;
                string pageFile = filepath + filename;
                if (File.Exists(pageFile))
                {
                    // Any old cache file is deleted before the new one is written.
                    File.Delete(pageFile);
                }

                try
                {
                    // UTF-8 keeps every character; its byte-order mark makes loadLocalWeiboSource's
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
        private NetDimension.Weibo.Entities.status.Collection loadLocalWeiboSource(string filepath)
        {
            NetDimension.Weibo.Entities.status.Collection statuses = null;
            StreamReader fileReader = null;
            string filecontent = "";
            try
            {
                // A missing file leaves filecontent empty, so the method returns null without
                // parsing.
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
                System.IO.TextReader reader = null;
                try
                {
                    NetDimension.Json.JsonSerializer serializer = new NetDimension.Json.JsonSerializer();
                    reader = new StringReader(filecontent);
                    statuses = (NetDimension.Weibo.Entities.status.Collection)serializer.Deserialize(reader, typeof(NetDimension.Weibo.Entities.status.Collection));
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                }
            }
            
            return statuses;
        }

        ///<summary>
        ///把微博内容保存的本地文件里读出来并转换为json
        ///</summary>
        ///<param name="filepath">文件路径</param>
        private NetDimension.Weibo.Entities.status.Collection loadLocalWeiboData(string filepath)
        {
            // Same steps and results as loadLocalWeiboSource.
            NetDimension.Weibo.Entities.status.Collection statuses = null;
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
                System.IO.TextReader reader = null;
                try
                {
                    NetDimension.Json.JsonSerializer serializer = new NetDimension.Json.JsonSerializer();
                    reader = new StringReader(filecontent);
                    statuses = (NetDimension.Weibo.Entities.status.Collection)serializer.Deserialize(reader, typeof(NetDimension.Weibo.Entities.status.Collection));
                }
                catch (Exception ex)
                {
                    throw (ex);
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Close();
                        reader.Dispose();
                    }
                }
            }

            return statuses;
        }

        private string getImageName(string imageUrl)
        {
            string imageName = "";
            imageName = imageUrl.Substring(7);
            imageName = imageName.Replace('/', '@');

            return imageName;
        }
    }
}
