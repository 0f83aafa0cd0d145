/*
 * Builds the page and article models of a magazine issue in two reading directions, main and sub,
 * from the settings held by a MainViewModel. Each page model gets file paths filled from name
 * templates: the first '#' takes the page ID and the second '#' takes the direction letter H or V.
 * Each page also gets background music and corner-badge (endorse) image settings. The main pages
 * are grouped into ArticleViewModel entries from the structure's article list, and the
 * sub-direction articles are derived from those main articles through the page map that
 * ParseSubDirectionPageIDList records. All four lists are built lazily on first property read and
 * cached, and Parse, run directly or on a worker thread through ParseAsync, forces the
 * main-direction lists to build.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.IO;
using CalteDor.Common;
using CalteDor.Configuration;
using MainFrame.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace CalteDor.Controller
{
    /// <summary>
    /// Derives from BackgroundWorker so the same parsing can run on a worker thread through
    /// ParseAsync; on that path the worker disposes itself after its completion event has been
    /// raised.
    /// </summary>
    public class PageModelManager : BackgroundWorker
    {
        /// <summary>
        /// Matches a single '#'. Every template replacement below passes a count of 1, so each call
        /// fills only the leftmost remaining '#'. With the template "Page_#_#.xml", page ID 5 and
        /// direction "H", the two calls give "Page_5_#.xml" and then "Page_5_H.xml".
        /// </summary>
        private static Regex regex = new Regex(@"(#)");

        private List<PageModel> _AllMainDirectionPage;
        /// <summary>
        /// Main-direction pages, built once on first read. Each page's UpdatePageResInfo runs
        /// before the list is first returned, and later reads return the same cached list without
        /// rebuilding.
        /// </summary>
        public List<PageModel> AllMainDirectionPage
        {
            get
            {
                if (_AllMainDirectionPage == null)
                {
                    _AllMainDirectionPage = this.CreateMainDirectionPageModelList();
                    _AllMainDirectionPage.ForEach(item =>
                    {
                        item.UpdatePageResInfo();
                    });
                }
                return _AllMainDirectionPage;
            }
        }

        private List<ArticleViewModel> _MainDirectionArticleViewModel;
        /// <summary>
        /// Articles for the main direction, grouped on first read; reading it also builds
        /// AllMainDirectionPage if that has not happened yet.
        /// </summary>
        public List<ArticleViewModel> MainDirectionArticleViewModel
        {
            get
            {
                if (_MainDirectionArticleViewModel == null)
                {
                    _MainDirectionArticleViewModel = GroupMainDirectionPagesToArticles(AllMainDirectionPage);
                }
                return _MainDirectionArticleViewModel;
            }
        }

        private List<PageModel> _AllSubDirectionPage;
        /// <summary>
        /// Sub-direction pages, built and cached like the main list. Building them also fills
        /// PageMapList, which GroupSubDirectionPagesToArticles depends on.
        /// </summary>
        public List<PageModel> AllSubDirectionPage
        {
            get
            {
                if (_AllSubDirectionPage == null)
                {
                    _AllSubDirectionPage = this.CreateSubDirectionPageModelList();
                    _AllSubDirectionPage.ForEach(item =>
                    {
                        item.UpdatePageResInfo();
                    });
                }
                return _AllSubDirectionPage;
            }
        }

        private List<ArticleViewModel> _SubDirectionArticleViewModel;
        public List<ArticleViewModel> SubDirectionArticleViewModel
        {
            get
            {
                if (_SubDirectionArticleViewModel == null)
                {
                    // Passing AllSubDirectionPage as the argument builds the sub pages first, so
                    // PageMapList is already filled when the grouping reads it. The grouping also
                    // reads MainDirectionArticleViewModel and so can trigger the main-direction
                    // build as well.
                    _SubDirectionArticleViewModel = GroupSubDirectionPagesToArticles(AllSubDirectionPage);
                }
                return _SubDirectionArticleViewModel;
            }
        }

        /// <summary>
        /// Exposes only the main-direction pages; the sub-direction pages are reached through
        /// AllSubDirectionPage.
        /// </summary>
        public List<PageModel> ALLPage
        {
            get { return GetALLPage(); }

        }
        /// <summary>
        /// Exposes only the main-direction articles; the sub-direction articles are reached through
        /// SubDirectionArticleViewModel.
        /// </summary>
        public List<ArticleViewModel> AllArticleViewModel
        {
            get { return GetAllArticleViewModel(); }
        }


        public MainViewModel MainViewModel { get; private set; }
        /// <summary>
        /// Main-direction page IDs in reading order, replaced with a new list each time the main
        /// page list is built.
        /// </summary>
        public List<int> PageList { get; private set; }
        /// <summary>
        /// Raw sub-direction page map, kept with its duplicates and -1 entries so that the position
        /// PageIndex - 1 of a main page finds the matching sub page ID; it stays null until the sub
        /// pages are built.
        /// </summary>
        public List<int> PageMapList { get; private set; }
        //正文浏览方向
        public EnumDirection CurrentDirection { get; private set; }
        /// <summary>
        /// Only stores the view model; no parsing happens until Parse, ParseAsync or one of the
        /// list properties is read.
        /// </summary>
        public PageModelManager(MainViewModel mainViewModel)
        {
            MainViewModel = mainViewModel;
        }

        /// <summary>
        /// 解析主方向数据
        /// </summary>
        public void Parse()
        {
            // Direction_01 remains for PageDirection "0", for any value other than "1" and "2",
            // and when MainModel is null.
            CurrentDirection = EnumDirection.Direction_01;
            if (MainViewModel.MainModel != null)
            {
                if (MainViewModel.MainModel.PageDirection == "1")
                {
                    CurrentDirection = EnumDirection.Direction_01;
                }
                if (MainViewModel.MainModel.PageDirection == "2")
                {
                    // For "2" the reading direction follows the structure's main page direction:
                    // Vertical gives Direction_02, anything else Direction_01.
                    CurrentDirection = MainViewModel.StructInfoModel.PageMainDirection == EnumPageMainDirection.Vertical ? EnumDirection.Direction_02 : EnumDirection.Direction_01;
                }
            }

            //主方向解析
            this.GetALLPage();
            // Both calls only trigger the lazy builds and discard the returned lists, which stay
            // in the cached fields; the sub-direction lists are not built here.
            this.GetAllArticleViewModel();
        }

        private List<PageModel> GetALLPage()
        {
            return AllMainDirectionPage;
        }
        private List<ArticleViewModel> GetAllArticleViewModel()
        {
            return MainDirectionArticleViewModel;
        }
        public void ParseAsync()
        {
            // Raises DoWork on a thread-pool thread; RunWorkerAsync throws
            // InvalidOperationException if this worker is already busy.
            this.RunWorkerAsync();
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // Parse runs before the base call, so DoWork subscribers find the main-direction lists
            // already built.
            this.Parse();

            base.OnDoWork(e);
        }

        protected override void OnRunWorkerCompleted(RunWorkerCompletedEventArgs e)
        {
            // The base call raises RunWorkerCompleted first, so its handlers run before the worker
            // is disposed.
            base.OnRunWorkerCompleted(e);
            this.Dispose();
        }

        //创建版面List
        public List<PageModel> CreateMainDirectionPageModelList()
        {
            //创建页面集合
            string direction = string.Empty;

            // "0" gives V and "1" gives H; for "2" the structure's main direction picks the
            // letter. Any other value leaves direction empty, so the second '#' in each template
            // is replaced by nothing and the endorse path below takes the V branch.
            if (MainViewModel.MainModel.PageDirection == "0")
            {
                direction = "V";
            }
            else if (MainViewModel.MainModel.PageDirection == "1")
            {
                direction = "H";
            }
            else if (MainViewModel.MainModel.PageDirection == "2")
            {
                if (MainViewModel.StructInfoModel.PageMainDirection == EnumPageMainDirection.Vertical)
                {
                    direction = "V";
                }
                else
                {
                    direction = "H";
                }
            }

            // IDs come from StructInfoModel.PageList when it is set, otherwise they run from 1 to
            // MagPage.
            List<int> pageIDList = ParseMainDirectionPageIDList();//按ID查找
            List<PageModel> pageModelList = new List<PageModel>(10);//初始化成员容器大小为10
            for (int i = 0, count = pageIDList.Count; i < count; i++)
            {
                PageModel pageModel = new PageModel();
                // PageIndex is the 1-based position in reading order, while PageID is the value
                // from the page list; with PageList "3 1 2", the page at PageIndex 1 has PageID 3.
                // Article page numbers later match on PageIndex, while ad and endorse checks match
                // on PageID.
                pageModel.PageIndex = i + 1;
                pageModel.PageID = pageIDList[i];
                //endorse路径
                string endorsePath = string.Empty;
                if (direction == "H")
                {
                    // The per-page endorse folder is chosen by PageIndex, not PageID, and by the
                    // direction letter. The path is kept only if the file exists, and
                    // AddEndorseImageMsg may overwrite it at the end.
                    endorsePath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", "Page", @"Page_" + pageModel.PageIndex, @"Endorse_H\endorse.vg");
                }
                else
                {
                    endorsePath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", "Page", @"Page_" + pageModel.PageIndex, @"Endorse_V\endorse.vg");
                }

                if (File.Exists(endorsePath))
                {
                    pageModel.EndorseImage = endorsePath;
                }

                if (!string.IsNullOrEmpty(this.MainViewModel.StructInfoModel.AdPageStartID))
                {
                    // A page counts as an ad page when AdPageStartID is set and the page ID is at
                    // least that number. With AdPageStartID "40", IDs 40 and above take names from
                    // AdInfoModel and files under AdBaseLoc, and lower IDs take PageInfoModel and
                    // PageBaseLoc. Convert.ToInt32 throws FormatException if the setting is not an
                    // integer.
                    if (pageModel.PageID >= System.Convert.ToInt32(this.MainViewModel.StructInfoModel.AdPageStartID))
                    {
                        //广告是否需要去占位符
                        string pagePathName = string.IsNullOrEmpty(this.MainViewModel.AdInfoModel.AdPagePathName) ? this.MainViewModel.AdInfoModel.AdPageXMLPathName : this.MainViewModel.AdInfoModel.AdPagePathName;
                        // The ad page template above falls back to AdPageXMLPathName when
                        // AdPagePathName is empty; the ad image template has no fallback.
                        string imagePathName = this.MainViewModel.AdInfoModel.AdImagePathName;

                        //去掉文件名中的占位符
                        pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                        pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);

                        //广告页面CEBX路径
                        if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                        {
                            // DefaultCEBXPath is set only for CEBX page files; for other file
                            // types it keeps the value PageModel starts with.
                            pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.AdBaseLoc, pagePathName);
                        }

                        //广告页面进入方式为jpg,如果为pdf，将jpg存入临时目录
                        if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                        {
                            pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.AdBaseLoc, imagePathName);
                        }
                        else
                        {
                            // For non-JPG content the image is read from the PDF image temp
                            // folder. The name has every '/' removed and is appended by plain
                            // concatenation, so pdfimgTempPath must already end with a separator;
                            // "ad/Ad_41_H.jpg" becomes pdfimgTempPath + "adAd_41_H.jpg".
                            pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + imagePathName.Replace("/", "");
                        }
                    }
                    else
                    {
                        // Non-ad pages use PagePathName, or PageXMLPathName when that is empty.
                        string pagePathName = string.IsNullOrEmpty(this.MainViewModel.PageInfoModel.PagePathName) ? this.MainViewModel.PageInfoModel.PageXMLPathName : this.MainViewModel.PageInfoModel.PagePathName;

                        //去掉文件名中的占位符
                        pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                        pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);

                        if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                        {
                            pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, pagePathName);
                        }
                        if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                        {
                            string imagePathName = this.MainViewModel.PageInfoModel.ImagePathName;
                            imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                            imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);
                            pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, imagePathName);
                        }
                        else
                        {
                            // The temp JPG name comes from the page template rather than
                            // ImagePathName: '/' is removed and ".xml" becomes ".jpg", so
                            // "p/Page_5_H.xml" becomes "pPage_5_H.jpg". A ".cebx" name keeps its
                            // extension here, unlike in the sub-direction builder.
                            string replacePath = pagePathName.Replace("/", "").Replace(".xml", ".jpg");
                            pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + replacePath;
                        }
                    }
                }
                else
                {
                    // Without AdPageStartID no page is treated as an ad, and this branch builds
                    // the same non-ad paths as the one above.
                    string pagePathName = string.IsNullOrEmpty(this.MainViewModel.PageInfoModel.PagePathName) ? this.MainViewModel.PageInfoModel.PageXMLPathName : this.MainViewModel.PageInfoModel.PagePathName;

                    //去掉文件名中的占位符
                    pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                    pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);

                    if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                    {
                        pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, pagePathName);
                    }
                    if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                    {
                        string imagePathName = this.MainViewModel.PageInfoModel.ImagePathName;
                        imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);
                        pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, imagePathName);
                    }
                    else
                    {
                        string replacePath = pagePathName.Replace("/", "").Replace(".xml", ".jpg");
                        pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + replacePath;
                    }
                }

                //缩略图路径、标题图路径
                string thumbPathName = this.MainViewModel.StructInfoModel.ThumbImgBaseLoc;
                // The thumbnail template is filled with the page ID and direction letter in the
                // same order as the page templates.
                thumbPathName = PageModelManager.regex.Replace(thumbPathName, pageModel.PageID.ToString(), 1);
                thumbPathName = PageModelManager.regex.Replace(thumbPathName, direction, 1);
                string titleImage = this.MainViewModel.StructInfoModel.TitleImgBaseLoc;

                // The title image name is the TitleImgBaseLoc folder plus "<PageID>.jpg"; for page
                // ID 7 it is TitleImgBaseLoc + "\7.jpg". The result is stored in
                // DefaultPageXmlPath under DocBaseLoc.
                titleImage = titleImage + "\\" + pageModel.PageID.ToString() + ".jpg";

                pageModel.DefaultPageXmlPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.DocBaseLoc, titleImage);
                pageModel.DefaultThumbPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.DocBaseLoc, thumbPathName);

                pageModelList.Add(pageModel);

            }


            //双向阅读设置背景音乐
            List<BGMusicModel> bgMusiclist = this.GetBGMusicList();
            if (bgMusiclist.Count > 0)
            {
                // Music is assigned by 1-based position i + 1 over the first MagPage pages, not by
                // page ID. MagPage must be an integer no larger than the number of pages built, or
                // indexing pageModelList throws. When several entries cover the same page, the
                // break makes the first one in BGMusicList win.
                for (int i = 0, count = int.Parse(this.MainViewModel.MainModel.MagPage); i < count; i++)
                {
                    for (int j = 0; j < bgMusiclist.Count; j++)
                    {
                        if (bgMusiclist[j].PageNumList.Contains(i + 1))
                        {
                            // The music file path is MagazineFullPath, JournalData\StructInfo\,
                            // BGMusicBaseLoc and the entry's file name, combined in that order.
                            pageModelList[i].BGMusicNameInPages = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData\\StructInfo\\", this.MainViewModel.StructInfoModel.BGMusicBaseLoc, bgMusiclist[j].BGMusicNameInPages);
                            pageModelList[i].BGMusicPlayLoop = bgMusiclist[j].PlayLoop;
                            break;
                        }
                    }
                }
            }

            // Runs last so that configured endorse images replace the per-page endorse file found
            // in the loop.
            this.AddEndorseImageMsg(ref pageModelList, "MAIN", direction);
            return pageModelList;
        }

        /// <summary>
        /// 解析主方向页码列表
        /// </summary>
        /// <returns></returns>
        private List<int> ParseMainDirectionPageIDList()
        {

            // PageList is replaced on every call, so the public property matches the most recent
            // build.
            PageList = new List<int>();
            if (this.MainViewModel.StructInfoModel.PageList != null)
            {
                // Entries must be integers separated by a single comma or space. Split keeps empty
                // pieces for doubled separators such as ", ", and int.Parse throws FormatException
                // on those pieces.
                string[] tempArray = MainViewModel.StructInfoModel.PageList.Split(new char[] { ',', ' ' });
                this.PageList.AddRange(Array.ConvertAll<string, int>(tempArray, item => { return int.Parse(item); }));

            }
            else
            {
                // Without PageList the IDs are 1 through MagPage in order; a MagPage of "0" gives
                // an empty list.
                for (int i = 1, j = int.Parse(this.MainViewModel.MainModel.MagPage); i <= j; i++)
                {
                    this.PageList.Add(i);
                }
            }

            return this.PageList;
        }


        /// <summary>
        /// 处理双向阅读背景音乐
        /// </summary>
        /// <returns></returns>
        public List<BGMusicModel> GetBGMusicList()
        {
            List<BGMusicModel> list = this.MainViewModel.StructInfoModel.BGMusicList;
            List<BGMusicModel> bgMusicList = new List<BGMusicModel>();

            for (int i = 0, count = list.Count; i < count; i++)
            {
                BGMusicModel bgMusicModel = list[i];
                List<int> pageNumList = new List<int>();
                // Each PageNumRange is read as "start,end" (or space-separated) and expanded into
                // an inclusive list: "3,5" gives [3, 4, 5], while a start above the end gives an
                // empty list. Only the first two pieces are used, and fewer than two pieces throws
                // IndexOutOfRangeException.
                string[] tempArray = list[i].PageNumRange.Split(new char[] { ',', ' ' });
                int start = int.Parse(tempArray[0]);

                for (int j = int.Parse(tempArray[1]), k = start; k <= j; k++)
                {
                    pageNumList.Add(k);
                }
                // The result keeps BGMusicList order, which decides which entry wins when ranges
                // overlap.
                bgMusicModel.PageNumList = pageNumList;
                bgMusicList.Add(bgMusicModel);
            }
            return bgMusicList;
        }

        /// <summary>
        /// 读取版面角标配置信息
        /// </summary>
        /// <param name="pageModelList"></param>
        public void AddEndorseImageMsg(ref List<PageModel> pageModelList, string DirectionType, string HV)
        {
            string EndorsePageList = this.MainViewModel.StructInfoModel.EndorsePageList;
            // The main direction checks page IDs against EndorsePageList and the sub direction
            // against EndorsePageMapList. A null setting returns at once, leaving every
            // EndorseImage as it was.
            if (DirectionType == "SUB")
            {
                EndorsePageList = this.MainViewModel.StructInfoModel.EndorsePageMapList;
            }
            if (null == EndorsePageList)
            {
                return;
            }
            // This setting is split on spaces only, so the IDs must be space-separated; a comma in
            // it makes int.Parse throw.
            List<int> edList = new List<int>(Array.ConvertAll(EndorsePageList.Split(' '), item => { return int.Parse(item); }));
            for (int i = 0, count = pageModelList.Count; i < count; i++)
            {
                // Each page starts from the page template and switches to the ad template for ad
                // pages, using the same AdPageStartID rule as the page builders.
                string endorsePath = this.MainViewModel.PageInfoModel.ImageEndorsePathName;
                if (edList.Contains(pageModelList[i].PageID))
                {
                    if (!string.IsNullOrEmpty(this.MainViewModel.StructInfoModel.AdPageStartID) && pageModelList[i].PageID >= int.Parse(this.MainViewModel.StructInfoModel.AdPageStartID))
                    {
                        endorsePath = this.MainViewModel.AdInfoModel.ImageEndorsePathName;
                    }
                    //角标
                    endorsePath = PageModelManager.regex.Replace(endorsePath, pageModelList[i].PageID.ToString(), 1);
                    // After the ID and direction letter fill the two '#' marks, forward slashes
                    // become backslashes before the path is combined.
                    endorsePath = PageModelManager.regex.Replace(endorsePath, HV, 1).Replace(@"/", @"\");
                    pageModelList[i].EndorseImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\Page\", endorsePath);
                    // The path is first built under JournalData\Page\ and then rebuilt under
                    // JournalData\Ad\ for ad pages. Pages whose ID is not listed keep their
                    // earlier EndorseImage.
                    if (!string.IsNullOrEmpty(this.MainViewModel.StructInfoModel.AdPageStartID) && pageModelList[i].PageID >= int.Parse(this.MainViewModel.StructInfoModel.AdPageStartID))
                    {
                        pageModelList[i].EndorseImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\Ad\", endorsePath);
                    }

                }
            }
        }

        //创建版面List
        public List<PageModel> CreateSubDirectionPageModelList()
        {
            //创建页面集合
            string direction = string.Empty;

            // For "2" the letter is the opposite of the main direction: a Horizontal main
            // direction gives V here, anything else gives H. For "0" and "1" the letter matches
            // the main direction, but ParseSubDirectionPageIDList returns no IDs for those values,
            // so the loop below builds no pages.
            if (MainViewModel.MainModel.PageDirection == "0")
            {
                direction = "V";
            }
            if (MainViewModel.MainModel.PageDirection == "1")
            {
                direction = "H";
            }
            if (MainViewModel.MainModel.PageDirection == "2")
            {
                if (MainViewModel.StructInfoModel.PageMainDirection == EnumPageMainDirection.Horizontal)
                {
                    direction = "V";
                }
                else
                {
                    direction = "H";
                }
            }
            List<int> pageIDList = ParseSubDirectionPageIDList();//按ID查找
            // Unlike the main builder, this one checks no per-page endorse file and sets no
            // DefaultPageXmlPath.
            List<PageModel> pageModelList = new List<PageModel>();
            for (int i = 0; i < pageIDList.Count; i++)
            {
                PageModel pageModel = new PageModel();
                pageModel.PageIndex = i + 1;
                pageModel.PageID = pageIDList[i];
                if (!string.IsNullOrEmpty(this.MainViewModel.StructInfoModel.AdPageStartID))
                {
                    if (pageModel.PageID >= System.Convert.ToInt32(this.MainViewModel.StructInfoModel.AdPageStartID))
                    {
                        //广告是否需要去占位符
                        string pagePathName = string.IsNullOrEmpty(this.MainViewModel.AdInfoModel.AdPagePathName) ? this.MainViewModel.AdInfoModel.AdPageXMLPathName : this.MainViewModel.AdInfoModel.AdPagePathName;
                        string imagePathName = this.MainViewModel.AdInfoModel.AdImagePathName;

                        //去掉文件名中的占位符
                        pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                        pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);

                        //广告页面CEBX路径
                        if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                        {
                            pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.AdBaseLoc, pagePathName);
                        }

                        //广告页面进入方式为jpg,如果为pdf，将jpg存入临时目录
                        if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                        {
                            pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.AdBaseLoc, imagePathName);
                        }
                        else
                        {
                            pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + imagePathName.Replace("/", "");
                        }
                    }
                    else
                    {
                        string pagePathName = string.IsNullOrEmpty(this.MainViewModel.PageInfoModel.PagePathName) ? this.MainViewModel.PageInfoModel.PageXMLPathName : this.MainViewModel.PageInfoModel.PagePathName;

                        //去掉文件名中的占位符
                        pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                        pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);

                        if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                        {
                            pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, pagePathName);
                        }
                        if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                        {
                            string imagePathName = this.MainViewModel.PageInfoModel.ImagePathName;
                            //去掉文件名中的占位符
                            imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                            imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);
                            pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, imagePathName);
                        }
                        else
                        {
                            string replacePath = pagePathName.Replace("/", "").Replace(".xml", ".jpg");
                            // Both ".xml" and ".cebx" names become ".jpg" in the temp image name
                            // here.
                            replacePath = replacePath.Replace(".cebx", ".jpg");
                            pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + replacePath;
                        }
                    }
                }
                else
                {
                    string pagePathName = string.IsNullOrEmpty(this.MainViewModel.PageInfoModel.PagePathName) ? this.MainViewModel.PageInfoModel.PageXMLPathName : this.MainViewModel.PageInfoModel.PagePathName;

                    //去掉文件名中的占位符
                    pagePathName = PageModelManager.regex.Replace(pagePathName, pageModel.PageID.ToString(), 1);
                    pagePathName = PageModelManager.regex.Replace(pagePathName, direction, 1);

                    if (MainViewModel.MainModel.PageFileType == MainModel.enumPageFileType.CEBXFile)
                    {
                        pageModel.DefaultCEBXPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, pagePathName);
                    }
                    if (MainViewModel.MainModel.PageCotentType == MainModel.enumPageCotentType.Jpg)
                    {
                        string imagePathName = this.MainViewModel.PageInfoModel.ImagePathName;
                        imagePathName = PageModelManager.regex.Replace(imagePathName, pageModel.PageID.ToString(), 1);
                        imagePathName = PageModelManager.regex.Replace(imagePathName, direction, 1);
                        pageModel.DefaultJPGPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.PageBaseLoc, imagePathName);
                    }
                    else
                    {
                        string replacePath = pagePathName.Replace("/", "").Replace(".xml", ".jpg");
                        replacePath = replacePath.Replace(".cebx", ".jpg");
                        pageModel.DefaultJPGPath = this.MainViewModel.pdfimgTempPath + replacePath;
                    }
                }

                //缩略图路径
                string thumbPathName = this.MainViewModel.StructInfoModel.ThumbImgBaseLoc;
                thumbPathName = PageModelManager.regex.Replace(thumbPathName, pageModel.PageID.ToString(), 1);
                thumbPathName = PageModelManager.regex.Replace(thumbPathName, direction, 1);

                // The thumbnail is the only extra path set per sub page, built from the same
                // template as in the main direction.
                pageModel.DefaultThumbPath = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData", this.MainViewModel.MainModel.DocBaseLoc, thumbPathName);

                pageModelList.Add(pageModel);
            }

            //双向阅读设置背景音乐
            List<BGMusicModel> bgMusiclist = this.GetBGMusicList();
            List<int> pmlist = new List<int>();
            // pmlist rebuilds the raw page map with duplicates and -1 kept, using the same source
            // order as ParseSubDirectionPageIDList. Outside PageDirection "2" it stays empty.
            if (MainViewModel.MainModel.PageDirection == "2")
            {
                if (MainViewModel.StructInfoModel.PageMapList != null)
                {
                    pmlist.AddRange(Array.ConvertAll(MainViewModel.StructInfoModel.PageMapList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); }));

                }
                else if (MainViewModel.StructInfoModel.PageList != null)
                {
                    pmlist.AddRange(Array.ConvertAll(MainViewModel.StructInfoModel.PageList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); }));

                }
                else
                {
                    for (int i = 1, j = int.Parse(this.MainViewModel.MainModel.MagPage); i <= j; i++)
                    {
                        pmlist.Add(i);
                    }
                }
            }
            for (int i = 0, count = pageModelList.Count; i < count; i++)
            {
                // Music is looked up by the 1-based position of the first occurrence of the page's
                // ID in the raw map. With map [1, 2, 2, -1, 3], ID 3 is at index 4, so j is 5 and
                // the page takes the music for main page 5. An ID missing from the map gives j =
                // 0, which only matches a range covering 0.
                int j = pmlist.IndexOf(pageModelList[i].PageID) + 1;//页码1..N
                for (int k = 0, count1 = bgMusiclist.Count; k < count1; k++)
                {
                    if (bgMusiclist[k].PageNumList.Contains(j))
                    {
                        pageModelList[i].BGMusicNameInPages = Path.Combine(this.MainViewModel.MagazineFullPath, "JournalData\\StructInfo\\", this.MainViewModel.StructInfoModel.BGMusicBaseLoc, bgMusiclist[k].BGMusicNameInPages);
                        pageModelList[i].BGMusicPlayLoop = bgMusiclist[k].PlayLoop;
                        break;
                    }
                }
            }

            // Endorse images for the sub direction come from EndorsePageMapList and use the
            // sub-direction letter.
            this.AddEndorseImageMsg(ref pageModelList, "SUB", direction);
            return pageModelList;
        }

        //解析子方向版面数据
        private List<int> ParseSubDirectionPageIDList()
        {
            List<int> pageIDList = new List<int>();

            PageMapList = new List<int>();
            // Sub-direction pages exist only for PageDirection "2"; for any other value both the
            // returned list and PageMapList stay empty. The source is PageMapList, then PageList,
            // then 1..MagPage.
            if (MainViewModel.MainModel.PageDirection == "2")
            {
                if (MainViewModel.StructInfoModel.PageMapList != null)
                {
                    pageIDList.AddRange(Array.ConvertAll<string, int>(MainViewModel.StructInfoModel.PageMapList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); }));
                }
                else if (MainViewModel.StructInfoModel.PageList != null)
                {
                    pageIDList.AddRange(Array.ConvertAll<string, int>(MainViewModel.StructInfoModel.PageList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); }));
                }
                else
                {
                    for (int i = 1, j = int.Parse(this.MainViewModel.MainModel.MagPage); i <= j; i++)
                    {
                        pageIDList.Add(i);
                    }
                }
            }
            // The raw map is saved before cleaning so that positions in it still line up with
            // main-direction PageIndex values.
            PageMapList.AddRange(pageIDList);
            pageIDList = pageIDList.Distinct().ToList();
            // Duplicates keep their first position, then -1 entries, which mark main pages without
            // a sub page, are dropped: [1, 2, 2, -1, 3] gives the IDs [1, 2, 3].
            pageIDList.RemoveAll(o => o == -1);
            return pageIDList;


        }
        /// <summary>
        /// Groups the main pages into articles following StructInfoModel.ArticleList, and sets
        /// ArticleTitle on each page it places.
        /// </summary>
        public List<ArticleViewModel> GroupMainDirectionPagesToArticles(List<PageModel> pageModelList)
        {
            List<ArticleViewModel> articleViewModelList = new List<ArticleViewModel>();
            // With no articles defined, each page becomes its own untitled article in page order.
            if (MainViewModel.StructInfoModel.ArticleList.Count == 0)
            {
                for (int i = 0, count = pageModelList.Count; i < count; i++)
                {
                    ArticleViewModel articleViewModel = new ArticleViewModel();
                    articleViewModel.ArticleTitle = "";
                    articleViewModel.TitleImage = "";
                    articleViewModel.PageList = new List<PageModel> { pageModelList[i] };
                    articleViewModelList.Add(articleViewModel);
                }
            }
            else
            {
                for (int i = 0, count1 = MainViewModel.StructInfoModel.ArticleList.Count; i < count1; i++)
                {
                    ArticleModel articleModel = MainViewModel.StructInfoModel.ArticleList[i];
                    // Only an IsAd of "false" in any letter case makes a body article; any other
                    // value is handled as an ad, and a null IsAd throws on ToLower.
                    if (articleModel.IsAd.ToLower() == "false")//正文
                    {
                        // Layout "0" gives one view model per listed page, each holding the page
                        // whose PageIndex matches. Other layouts give one view model per article
                        // holding all its listed pages in list order.
                        if (MainViewModel.MainModel.PagesLayout == "0")
                        {
                            string pageIndexList = articleModel.ArticlePageNumList;
                            int[] pageIndexs = null;
                            // An article without a page list produces no view model.
                            if (pageIndexList != null)
                            {

                                //拆分IndexList
                                pageIndexs = Array.ConvertAll<string, int>(pageIndexList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); });
                                for (int j = 0, count = pageIndexs.Length; j < count; j++)
                                {
                                    ArticleViewModel articleViewModel = new ArticleViewModel();
                                    articleViewModel.ArticleChannel = articleModel.ArticleChannel;
                                    articleViewModel.ArticleTitle = articleModel.ArticleTitle;
                                    if (articleModel.ArticleTitle == null)
                                    {
                                        // The channel is written into the ArticleModel itself
                                        // after this view model has already taken the title. So
                                        // for an untitled article the first view model keeps a
                                        // null title, while its page and every later view model of
                                        // that article get the channel.
                                        articleModel.ArticleTitle = articleViewModel.ArticleChannel;
                                    }
                                    if (!string.IsNullOrEmpty(articleModel.TitleImage))
                                    {
                                        articleViewModel.TitleImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\", this.MainViewModel.MainModel.DocBaseLoc, this.MainViewModel.StructInfoModel.TitleImgBaseLoc, articleModel.TitleImage);
                                    }
                                    articleViewModel.IsAds = false;
                                    var pageList = pageModelList.FindAll(item => { return item.PageIndex == pageIndexs[j]; });
                                    // Numbers in the page list are 1-based positions (PageIndex),
                                    // not page IDs. A number with no matching page leaves pageList
                                    // empty, and pageList[0] throws ArgumentOutOfRangeException.
                                    pageList[0].ArticleTitle = articleModel.ArticleTitle;
                                    articleViewModel.PageList = pageList;
                                    articleViewModelList.Add(articleViewModel);
                                }

                            }
                        }
                        else
                        {
                            ArticleViewModel articleViewModel = new ArticleViewModel();
                            articleViewModel.ArticleChannel = articleModel.ArticleChannel;
                            articleViewModel.ArticleTitle = articleModel.ArticleTitle;
                            if (!string.IsNullOrEmpty(articleModel.TitleImage))
                            {
                                articleViewModel.TitleImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\", this.MainViewModel.MainModel.DocBaseLoc, this.MainViewModel.StructInfoModel.TitleImgBaseLoc, articleModel.TitleImage);
                            }
                            // The note is taken from AdNote even for body articles.
                            articleViewModel.Note = articleModel.AdNote;
                            articleViewModel.IsAds = false;
                            string pageIndexList = articleModel.ArticlePageNumList;
                            int[] pageIndexs = null;
                            if (pageIndexList != null)
                            {
                                //拆分IndexList
                                pageIndexs = Array.ConvertAll<string, int>(pageIndexList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); });
                                List<PageModel> pmList = new List<PageModel>();
                                for (int j = 0, count = pageIndexs.Length; j < count; j++)
                                {
                                    var pageList = pageModelList.FindAll(item => { return item.PageIndex == pageIndexs[j]; });
                                    pageList[0].ArticleTitle = articleModel.ArticleTitle;
                                    // Only the first match per number is kept, so a number listed
                                    // twice adds the same page twice.
                                    pmList.Add(pageList[0]);
                                }
                                articleViewModel.PageList = pmList;
                                articleViewModelList.Add(articleViewModel);
                            }
                        }
                    }
                    else//广告
                    {
                        // Same layout test as for body articles; ads take their page list from
                        // AdPageNumList.
                        if (string.Compare(MainViewModel.MainModel.PagesLayout, "0") == 0)
                        {
                            string pageIndexList = articleModel.AdPageNumList;
                            int[] pageIndexs = null;
                            if (pageIndexList != null)
                            {
                                //拆分IndexList
                                pageIndexs = Array.ConvertAll<string, int>(pageIndexList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); });
                                for (int j = 0, count = pageIndexs.Length; j < count; j++)
                                {
                                    ArticleViewModel articleViewModel = new ArticleViewModel();
                                    articleViewModel.ArticleChannel = articleModel.AdChannel;
                                    articleViewModel.ArticleTitle = articleModel.AdTitle;
                                    articleViewModel.TitleImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\", this.MainViewModel.MainModel.DocBaseLoc, this.MainViewModel.StructInfoModel.TitleImgBaseLoc, articleModel.AdTitleImage);
                                    articleViewModel.Note = articleModel.AdNote;
                                    // Ad view models take channel, title, title image and note
                                    // from the Ad fields of the article and are flagged IsAds.
                                    articleViewModel.IsAds = true;
                                    var pageList = pageModelList.FindAll(item => { return item.PageIndex == pageIndexs[j]; });
                                    pageList[0].ArticleTitle = articleModel.AdTitle;
                                    articleViewModel.PageList = pageList;
                                    articleViewModelList.Add(articleViewModel);
                                }
                            }
                        }
                        else
                        {
                            ArticleViewModel articleViewModel = new ArticleViewModel();
                            articleViewModel.ArticleChannel = articleModel.AdChannel;
                            articleViewModel.ArticleTitle = articleModel.AdTitle;
                            articleViewModel.TitleImage = Path.Combine(this.MainViewModel.MagazineFullPath, @"JournalData\", this.MainViewModel.MainModel.DocBaseLoc, this.MainViewModel.StructInfoModel.TitleImgBaseLoc, articleModel.AdTitleImage);
                            articleViewModel.Note = articleModel.AdNote;
                            articleViewModel.IsAds = true;
                            string pageIndexList = articleModel.AdPageNumList;
                            int[] pageIndexs = null;
                            if (pageIndexList != null)
                            {
                                //拆分IndexList
                                pageIndexs = Array.ConvertAll<string, int>(pageIndexList.Split(new char[] { ',', ' ' }), item => { return int.Parse(item); });
                                List<PageModel> pmList = new List<PageModel>();
                                for (int j = 0; j < pageIndexs.Count(); j++)
                                {
                                    var pageList = pageModelList.FindAll(item => { return item.PageIndex == pageIndexs[j]; });
                                    pageList[0].ArticleTitle = articleModel.AdTitle;
                                    // Each listed page also takes the ad title as its
                                    // ArticleTitle.
                                    pmList.Add(pageList[0]);
                                }
                                articleViewModel.PageList = pmList;
                                articleViewModelList.Add(articleViewModel);
                            }
                        }
                    }
                }
            }
            return articleViewModelList;
        }

        /// <summary>
        /// Mirrors the main-direction articles onto the sub-direction pages through the raw page
        /// map.
        /// </summary>
        public List<ArticleViewModel> GroupSubDirectionPagesToArticles(List<PageModel> pageModelList)
        {
            List<ArticleViewModel> subarticleViewModelList = new List<ArticleViewModel>();

            List<int> pageMapList = PageMapList;
            // PageMapList is filled by ParseSubDirectionPageIDList, so the sub pages must be built
            // before this runs; the SubDirectionArticleViewModel getter ensures that by building
            // AllSubDirectionPage first. An empty map yields no sub articles.
            if (pageMapList.Count != 0)
            {
                // Sub articles follow the main articles in order, copying their channel, title,
                // image, note and ad flag.
                foreach (ArticleViewModel avm in MainDirectionArticleViewModel)
                {
                    ArticleViewModel subavm = new ArticleViewModel();
                    subavm.ArticleChannel = avm.ArticleChannel;
                    subavm.ArticleTitle = avm.ArticleTitle;
                    subavm.TitleImage = avm.TitleImage;
                    subavm.Note = avm.Note;
                    subavm.IsAds = avm.IsAds;

                    List<PageModel> subPagelist = new List<PageModel>();
                    foreach (PageModel pm in avm.PageList)
                    {
                        int pageID = pageMapList[pm.PageIndex - 1];
                        // A main page's PageIndex - 1 is its position in the raw map. The sub page
                        // is taken only when the map holds a real ID there and that position is
                        // the ID's first occurrence. With map [1, 2, 2, -1, 3], main page 2 adds
                        // sub page 2, page 3 is skipped as a repeat, page 4 is skipped as -1, and
                        // page 5 adds sub page 3. The map needs an entry for every main page index
                        // used.
                        if (pageID != -1 && PageMapList.IndexOf(pageID) == pm.PageIndex - 1)
                        {
                            subPagelist.Add(pageModelList.Find(o => o.PageID == pageID));
                        }
                    }
                    // Main articles with no matching sub page are left out.
                    if (subPagelist.Count != 0)
                    {
                        subavm.PageList = subPagelist;
                        subarticleViewModelList.Add(subavm);
                    }

                }
            }
            // Distinct relies on the equality that ArticleViewModel itself defines.
            subarticleViewModelList = subarticleViewModelList.Distinct().ToList();
            return subarticleViewModelList;
        }
    }
}
