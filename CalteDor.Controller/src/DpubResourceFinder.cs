/*
 * Builds a JSON summary of the interactive controls on a book's pages on a background thread and
 * caches it on disk. FindResources stores the package path, structure info and page list in
 * fields, works out the cache file location and starts the worker, and OnDoWork then reads those
 * fields. If the cache file already exists, its text is returned as is, so later edits to the
 * pages only show up after that file is removed. Otherwise each page's plugin controls are read
 * through ExfcHelper.Parse, written as one JSON array and saved before being returned as the
 * worker result.
 */
using CalteDor.Common;
using MainFrame.Model;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;

namespace CalteDor.Controller
{
    public class DpubResourceFinder : BackgroundWorker
    {
        private string DpubPath;
        private List<PageModel> AllPageModel;
        private StructInfoModel StructInfoModel;
        private string ResourceXMLPath = string.Empty;
        /// <summary>
        /// This lock object belongs to one instance, so it only serializes work run on this same
        /// finder.
        /// </summary>
        private object Locker;
        public DpubResourceFinder()
        {
            Locker = new object();
        }

        /// <summary>
        /// Call this only when the worker is idle, because RunWorkerAsync throws if it is still
        /// busy from an earlier call. The page list reference is stored and read later on the
        /// worker thread.
        /// </summary>
        public void FindResources(string DpubPath, StructInfoModel StructInfoModel, List<PageModel> AllPage)
        {
            this.DpubPath = DpubPath;
            this.StructInfoModel = StructInfoModel;
            this.AllPageModel = AllPage;
            string Root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BeldeNor");
            // DpubPath must contain "book", or IndexOf returns -1 and Substring throws. The part
            // from the first "book" onward is mirrored under ApplicationData\BeldeNor, e.g.
            // "D:\lib\book\12" gives "...\BeldeNor\book\12".
            string relativePath = DpubPath.Substring(DpubPath.IndexOf("book"));
            string SavePath = Path.Combine(Root, relativePath);
            // CreateDirectory also creates any missing parent folders, so the whole mirrored path
            // exists before the cache file is written.
            if (!Directory.Exists(SavePath))
            {
                Directory.CreateDirectory(SavePath);
            }
            ResourceXMLPath = Path.Combine(SavePath, "RuntimeResourceV1.1.xml");
            RunWorkerAsync();
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            lock (Locker)
            {
                // A cached result is used instead of reparsing, and in that case the page list is
                // not read at all.
                if (File.Exists(ResourceXMLPath))
                {
                    e.Result = File.ReadAllText(ResourceXMLPath, Encoding.UTF8);
                }
                else
                {
                    JArray pages = new JArray();
                    int ctrlCounter = 0;
                    foreach (var pageModel in AllPageModel)
                    {
                        // Pages without any recognised plugin control are left out of the array
                        // entirely.
                        var exfcList = ExfcHelper.Parse(pageModel);
                        if (exfcList.Count > 0)
                        {
                            string section = string.Empty;
                            // section stays empty when there is no structure info or no article
                            // lists this page.
                            if (StructInfoModel != null && StructInfoModel.ArticleList != null && StructInfoModel.ArticleList.Count > 0)
                            {
                                StructInfoModel.ArticleList.ForEach(item =>
                                {
                                    if (item.ArticlePageNumList != null)
                                    {
                                        // ArticlePageNumList is a list of page IDs separated by
                                        // spaces, and the match is on whole entries, so "12"
                                        // matches in "3 12 40" but not in "120". ForEach has no
                                        // early exit, so when several articles list the page, the
                                        // last one's channel is used.
                                        if (item.ArticlePageNumList.Split(new char[] { ' ', ' ' }, StringSplitOptions.RemoveEmptyEntries).Contains(pageModel.PageID.ToString()))
                                        {
                                            section = item.ArticleChannel;
                                        }
                                    }

                                });
                            }
                            JObject page = new JObject();
                            page.Add("section", section);
                            page.Add("title", pageModel.ArticleTitle);
                            page.Add("id", pageModel.PageID);
                            page.Add("index", pageModel.PageIndex);
                            JArray ctrls = new JArray();
                            foreach (var exfc in exfcList)
                            {
                                // Types are compared exactly, so only these three model types are
                                // written and any other control type is skipped.
                                Type exfcType = exfc.GetType();
                                if (exfcType == typeof(CustomControls.Video.VideoModel))
                                {
                                    CustomControls.Video.VideoModel videoModel = (CustomControls.Video.VideoModel)exfc;
                                    JObject ctrl = new JObject();
                                    ctrl.Add("type", videoModel.Function_Type);
                                    ctrl.Add("id", videoModel.ID);
                                    ctrl.Add("imagepath", videoModel.FPO_Content_Image);
                                    // For example, a Video_Path of "media/intro.mp4" gives the
                                    // name "intro".
                                    ctrl.Add("name", Path.GetFileNameWithoutExtension(videoModel.Video_Path));
                                    ctrl.Add("videopath", videoModel.Video_Path);
                                    ctrls.Add(ctrl);
                                    ctrlCounter++;
                                }
                                else if (exfcType == typeof(CustomControls.Quiz.QuizModel))
                                {
                                    CustomControls.Quiz.QuizModel quizModel = (CustomControls.Quiz.QuizModel)exfc;
                                    JObject ctrl = new JObject();
                                    ctrl.Add("type", quizModel.Function_Type);
                                    ctrl.Add("id", quizModel.ID);
                                    // This is the quiz data file path, so an Index_Loc of "quiz1"
                                    // becomes "quiz1/data.json".
                                    ctrl.Add("Index_Loc", quizModel.Index_Loc + "/data.json");
                                    ctrls.Add(ctrl);
                                    ctrlCounter++;
                                }
                                else if (exfcType == typeof(CustomControls.Hylnk.HylnkModel))
                                {
                                    CustomControls.Hylnk.HylnkModel hylnkModel = (CustomControls.Hylnk.HylnkModel)exfc;
                                    JObject ctrl = new JObject();
                                    ctrl.Add("type", hylnkModel.Function_Type);
                                    ctrl.Add("id", hylnkModel.ID);
                                    ctrl.Add("Url", hylnkModel.URL);
                                    ctrls.Add(ctrl);
                                    ctrlCounter++;
                                }
                            }
                            page.Add("ctrls", ctrls);
                            pages.Add(page);
                        }
                    }

                    string result = pages.ToString();
                    // The file is written before the result is set, so the next run for the same
                    // folder takes the cached branch.
                    File.WriteAllText(ResourceXMLPath, result, Encoding.UTF8);
                    e.Result = result;
                }

                // This raises any DoWork handlers after e.Result is already set, while still
                // inside the lock.
                base.OnDoWork(e);
            }
        }
    }
}
