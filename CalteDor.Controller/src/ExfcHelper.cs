/*
 * Collects the plugin controls attached to book pages. Each page's plugin folder is scanned for
 * .exfc files, their control type is read through XMLParser, and video, quiz and hyperlink models
 * are built. The list overload joins the results page by page in list order.
 */
using CustomControls.Common;
using CustomControls.Hylnk;
using CustomControls.Quiz;
using CustomControls.Video;
using MainFrame.Model;
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using log4net;

namespace CalteDor.Controller
{
    public class ExfcHelper
    {
        private static ILog log = LogManager.GetLogger("ExfcHelper");
        public static List<CommonBaseModel> Parse(List<PageModel> pageModels)
        {
            List<CommonBaseModel> resultModelList = new List<CommonBaseModel>();
            foreach (var item in pageModels)
            {
                resultModelList.AddRange(Parse(item));
            }

            return resultModelList;
        }

        /// <summary>
        /// Plugins sit in a "Plugins" folder beside the page file, so a CEBXPath of
        /// "pages/3/p.cebx" becomes "pages\3\Plugins". A missing folder gives an empty list.
        /// </summary>
        public static List<CommonBaseModel> Parse(PageModel pageModel)
        {
            List<CommonBaseModel> resultModelList = new List<CommonBaseModel>();
            string pageDirectory = Path.GetDirectoryName(pageModel.CEBXPath.Replace('/', '\\'));
            string exfcDir = Path.Combine(pageDirectory, "Plugins");
            if (!Directory.Exists(exfcDir))
            {
                return resultModelList;
            }

            // Files come in the order Directory.GetFiles returns them, which is not guaranteed to
            // be sorted.
            string[] exfcFiles = Directory.GetFiles(exfcDir);
            foreach (var exfcPath in exfcFiles)
            {
                // The extension compare ignores case, so ".EXFC" is accepted too.
                if (string.Compare(Path.GetExtension(exfcPath), ".exfc", true) == 0)
                {
                    string typeStr = XMLParser.GetControlType(exfcPath);

                    // Type names are matched with case sensitivity, and unknown types are skipped.
                    // A cast throws InvalidCastException if the generated object is not the
                    // expected model type.
                    switch (typeStr)
                    {
                        case "VIDEO":
                            VideoModel videoModel = (VideoModel)XMLParser.GenerateModelObj(exfcPath);
                            resultModelList.Add(videoModel);
                            break;
                        case "QUIZ":
                            QuizModel quizModel = (QuizModel)XMLParser.GenerateModelObj(exfcPath);
                            resultModelList.Add(quizModel);
                            break;
                        case "HYLNK":
                            HylnkModel hylnkModel = (HylnkModel)XMLParser.GenerateModelObj(exfcPath);
                            resultModelList.Add(hylnkModel);
                            break;
                        default:
                            break;
                    }
                }
            }

            return resultModelList;
        }

    }
}
