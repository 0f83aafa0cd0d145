using System;
using System.IO;
using System.Linq;
using System.Text;

// Plugin files are parsed through intermediate files and shared static settings, so tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace CalteDor.Tests
{
    /// <summary>
    /// Writes a small textbook package into a temporary folder: three pages, the third an ad,
    /// one article and one ad article, music on pages 1-2, endorse badges on pages 1 and 2.
    /// </summary>
    public class TestPackage : IDisposable
    {
        public string Root { get; private set; }
        public string JournalData { get { return Path.Combine(Root, "JournalData"); } }

        public TestPackage(string pagesLayout = "1", string pageDirection = "1", params string[] extraStruct)
        {
            Root = Path.Combine(Path.GetTempPath(), "caltedor-tests", "book", Guid.NewGuid().ToString("N"));
            Write("MagInfo.plist", Dict("MagGUID", "demo", "MagPage", "3", "PagesLayout", pagesLayout,
                "PageDirection", pageDirection, "PageFileType", "CEBXFile", "PageCotentType", "Jpg",
                "DocBaseLoc", "StructInfo", "DocInfoName", "StructInfo.plist", "PageBaseLoc", "Page",
                "PageInfoName", "PageInfo.plist", "AdBaseLoc", "Ad", "AdPageInfoName", "AdInfo.plist",
                "EncryptedLogo", "<true/>"));
            Write("StructInfo/StructInfo.plist", Dict(new[] { "PageMainDirection", "Horizontal", "PageList", "1 2 3",
                "AdPageStartID", "3", "ThumbImgBaseLoc", "Thumb/#_#.jpg", "TitleImgBaseLoc", "Title",
                "BGMusicBaseLoc", "Music", "EndorsePageList", "2",
                "BGMusicList", "<array>" + Dict("BGMusicNameInPages", "bg1.mp3", "PageNumRange", "1,2", "PlayLoop", "<true/>") + "</array>",
                "ArticleList", "<array>"
                    + Dict("IsAd", "false", "ArticleChannel", "Unit 1", "ArticleTitle", "Lesson 1", "TitleImage", "lesson1.jpg", "ArticlePageNumList", "1 2")
                    + Dict("IsAd", "<true/>", "AdChannel", "Notice", "AdTitle", "Back cover", "AdTitleImage", "ad3.jpg", "AdNote", "publisher", "AdPageNumList", "3")
                    + "</array>" }.Concat(extraStruct).ToArray()));
            Write("Page/PageInfo.plist", Dict("PagePathName", "Page_#/page_#.xml", "ImagePathName", "Page_#/page_#.jpg",
                "ImageEndorsePathName", "Page_#/Endorse_#/endorse.vg"));
            Write("Ad/AdInfo.plist", Dict("AdPagePathName", "Ad_#/page_#.xml", "AdImagePathName", "Ad_#/page_#.jpg",
                "ImageEndorsePathName", "Ad_#/Endorse_#/endorse.vg"));
            foreach (var file in new[] { "StructInfo/Thumb/1_H.jpg", "StructInfo/Title/lesson1.jpg", "StructInfo/Title/ad3.jpg",
                "StructInfo/Music/bg1.mp3", "Page/Page_1/page_H.xml", "Page/Page_1/page_H.jpg", "Page/Page_1/Endorse_H/endorse.vg",
                "Page/Page_2/page_H.xml", "Page/Page_2/page_H.jpg", "Ad/Ad_3/page_H.xml", "Ad/Ad_3/page_H.jpg" })
            {
                Write(file, "");
            }
        }

        /// <summary>
        /// A plist dict; a value that starts with '&lt;' is written as it is, any other as a string.
        /// </summary>
        public static string Dict(params string[] keysAndValues)
        {
            var sb = new StringBuilder("<dict>");
            for (int i = 0; i < keysAndValues.Length; i += 2)
            {
                string value = keysAndValues[i + 1];
                sb.Append("<key>").Append(keysAndValues[i]).Append("</key>")
                  .Append(value.StartsWith("<") ? value : "<string>" + value + "</string>");
            }
            return sb.Append("</dict>").ToString();
        }

        /// <summary>
        /// Writes a file under JournalData; a dict becomes a whole plist document.
        /// </summary>
        public string Write(string relativePath, string content)
        {
            string path = Path.Combine(JournalData, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            if (content.StartsWith("<dict>"))
            {
                content = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<plist version=\"1.0\">" + content + "</plist>";
            }
            File.WriteAllText(path, content);
            return path;
        }

        public void Dispose()
        {
            Directory.Delete(Root, true);
        }
    }
}
