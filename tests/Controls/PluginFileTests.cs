/*
 * Checks that plugin plist files are read into typed widget models, and that DpubResourceFinder
 * collects each page's videos, quizzes and links into JSON. Each test builds a TestPackage, writes
 * plugin dicts into it with the Plugin helper, and deletes the folder when the package is
 * disposed. The resource-finder test first runs the full structure and page parse, because the
 * finder needs the struct model and the page list. The finder reports its result through
 * RunWorkerCompleted, so FindResources blocks until that event fires. The finder also writes a
 * cache under ApplicationData, which the test deletes itself.
 */
using CalteDor.Common;
using CalteDor.Controller;
using CustomControls.Core;
using CustomControls.Hylnk;
using CustomControls.Panim;
using CustomControls.Slide;
using CustomControls.Video;
using CustomControls.Common;
using MainFrame.Model;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace CalteDor.Tests.Controls
{
    public class PluginFileTests
    {
        /// <summary>
        /// Dict wraps plain values in string tags, and Write turns the dict into a whole plist
        /// document under Page_1's Plugins folder; the full path is returned for the parser.
        /// </summary>
        private static string Plugin(TestPackage package, string name, params string[] keysAndValues)
        {
            return package.Write("Page/Page_1/Plugins/" + name, TestPackage.Dict(keysAndValues));
        }

        [Fact]
        public void GenerateModelObj_FillsAWidgetModelAndItsAnimations()
        {
            using (var package = new TestPackage())
            {
                // ID is passed as raw integer markup, which Dict keeps as it is. The other values
                // are strings: "True" must come back as true and "1.5" as 1.5f.
                string path = Plugin(package, "video1.exfc", "Function_Type", "VIDEO", "ID", "<integer>101</integer>",
                    "Video_Path", "Res/video1.mp4", "Auto_Play", "True",
                    "Animation_Array", "<array>" + TestPackage.Dict("Animation_ID", "7", "Control_ID", "101",
                        "Animation_Event", "LOAD_PAGE", "Animation_Style", "FADE", "Animation_Run_Time", "1.5") + "</array>");

                // The type is read from Function_Type before the model is cast to VideoModel.
                Assert.Equal("VIDEO", XMLParser.GetControlType(path));
                var video = (VideoModel)XMLParser.GenerateModelObj(path);

                Assert.Equal(101, video.ID);
                Assert.Equal("Res/video1.mp4", video.Video_Path);
                Assert.True(video.Auto_Play);
                var animation = video.Animation_Array.Single();
                Assert.Equal(AnimationEvent.LOAD_PAGE, animation.Animation_Event);
                Assert.Equal(AnimationStyle.FADE, animation.Animation_Style);
                Assert.Equal(101, animation.Control_ID);
                Assert.Equal(1.5f, animation.Animation_Run_Time);
            }
        }

        [Fact]
        public void GenerateModelObj_ReadsHotAreasAndImageArrays()
        {
            using (var package = new TestPackage())
            {
                // Bound_Box is written as a comma list but not asserted; only the hot area's
                // Exfc_Name is checked.
                var panim = (PanimModel)XMLParser.GenerateModelObj(Plugin(package, "panim.exfc", "Function_Type", "PANIM",
                    "Image_Path", "Res/map.jpg", "Hot_Area_List", "<array>" + TestPackage.Dict("Bound_Box", "1,2,3,4", "Exfc_Name", "video1.exfc") + "</array>"));
                // The two image dicts must come back in the order they were written.
                var slide = (SlideModel)XMLParser.GenerateModelObj(Plugin(package, "slide.exfc", "Function_Type", "SLIDE",
                    "Auto_Play", "false", "Img_Obj_Array", "<array>" + TestPackage.Dict("Image_Loc", "Res/a.jpg") + TestPackage.Dict("Image_Loc", "Res/b.jpg") + "</array>"));

                Assert.Equal("video1.exfc", panim.Hot_Area_List.Single().Exfc_Name);
                Assert.Equal(new[] { "Res/a.jpg", "Res/b.jpg" }, slide.Img_Obj_Array.Select(image => image.Image_Loc));
            }
        }

        [Fact]
        public void ResourceFinderListsVideosQuizzesAndLinksPerPageAndThenReturnsTheCache()
        {
            using (var package = new TestPackage())
            {
                Plugin(package, "video1.exfc", "Function_Type", "VIDEO", "ID", "101", "Video_Path", "Res/video1.mp4", "FPO_Content_Image", "Res/video1.jpg");
                Plugin(package, "quiz1.exfc", "Function_Type", "QUIZ", "ID", "102", "Index_Loc", "Res/Quiz1");
                package.Write("Ad/Ad_3/Plugins/link1.exfc", TestPackage.Dict("Function_Type", "HYLNK", "ID", "103", "URL", "http://localhost/", "Local_File", "False"));
                // The cache path is ApplicationData\BeldeNor plus Root from "book" onward. For
                // example, a Root of temp\caltedor-tests\book\ab12 gives ...\BeldeNor\book\ab12.
                // Disposing the package does not remove this folder.
                string cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "BeldeNor",
                    package.Root.Substring(package.Root.IndexOf("book")));
                try
                {
                    var structModel = new CalteDor.Configuration.StructModelManager(package.Root).Parse();
                    var manager = new PageModelManager(structModel);
                    manager.Parse();
                    var pages = manager.ALLPage;

                    string first = FindResources(structModel, pages);
                    var entries = JArray.Parse(first);
                    // Only pages 1 and 3 have plugins, so page 2 gets no entry; page 3's link
                    // comes from the Ad folder.
                    Assert.Equal(new[] { 1, 3 }, entries.Select(entry => (int)entry["index"]));
                    Assert.Equal("Unit 1", (string)entries[0]["section"]);
                    var ctrls = entries[0]["ctrls"].OrderBy(c => (int)c["id"]).ToList();
                    Assert.Equal("VIDEO", (string)ctrls[0]["type"]);
                    Assert.Equal("video1", (string)ctrls[0]["name"]);
                    Assert.Equal("Res/video1.jpg", (string)ctrls[0]["imagepath"]);
                    // The quiz's Index_Loc has /data.json appended: Res/Quiz1 becomes
                    // Res/Quiz1/data.json.
                    Assert.Equal("Res/Quiz1/data.json", (string)ctrls[1]["Index_Loc"]);
                    Assert.Equal("http://localhost/", (string)entries[1]["ctrls"][0]["Url"]);
                    Assert.Equal("Back cover", (string)entries[1]["title"]);

                    // After the link file is deleted, a second call must still return identical
                    // JSON, so it cannot be reading the plugin files again.
                    File.Delete(Path.Combine(package.JournalData, "Ad/Ad_3/Plugins/link1.exfc"));
                    Assert.Equal(first, FindResources(structModel, pages));
                }
                finally
                {
                    Directory.Delete(cache, true);
                }
            }
        }

        /// <summary>
        /// The handler is attached before FindResources starts, so a fast completion is not missed.
        /// The wait is bounded at 30 seconds, and any Error fails the test before Result is cast.
        /// </summary>
        private static string FindResources(MainViewModel structModel, System.Collections.Generic.List<PageModel> pages)
        {
            var finder = new DpubResourceFinder();
            RunWorkerCompletedEventArgs completed = null;
            var done = new ManualResetEventSlim();
            finder.RunWorkerCompleted += (sender, e) => { completed = e; done.Set(); };
            finder.FindResources(structModel.MagazineFullPath, structModel.StructInfoModel, pages);
            Assert.True(done.Wait(30000));
            Assert.Null(completed.Error);
            return (string)completed.Result;
        }
    }
}
