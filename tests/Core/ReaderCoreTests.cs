/*
 * Checks how the reader core loads a package. DpubViewController.LoadDpub raises a structure event
 * and then a page event, and Open waits on the second to return the PageModelManager. Tests trace
 * paths resolved from the # templates, background music and endorse badges, article grouping by
 * PagesLayout, and the sub-direction page map. They also cover navigation, unloading and reusing a
 * controller, and template fallbacks. Some tests call StructModelManager and PageModelManager
 * directly, which parses synchronously without the controller.
 */
using CalteDor.Common;
using CalteDor.Configuration;
using CalteDor.Controller;
using MainFrame.Model;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace CalteDor.Tests.Core
{
    public class ReaderCoreTests
    {
        /// <summary>
        /// Both handlers are attached before LoadDpub. Only the page handler signals, and the
        /// struct model is read after the wait, so the structure event must have fired by then.
        /// </summary>
        private static PageModelManager Open(TestPackage package, out MainViewModel structModel, DpubViewController controller = null)
        {
            // Passing a controller in lets a test attach PageChanged first and reuse one
            // controller across packages.
            controller = controller ?? new DpubViewController();
            MainViewModel received = null;
            PageModelManager pages = null;
            var done = new ManualResetEventSlim();
            controller.OnStructModelCompleted += vm => received = vm;
            controller.OnPageModelCompleted += pmm => { pages = pmm; done.Set(); };
            controller.LoadDpub(package.Root);
            Assert.True(done.Wait(30000), "the page stage did not complete");
            structModel = received;
            return pages;
        }

        [Fact]
        public void LoadDpub_ReadsTheStructureAndBuildsThePagesFromTheTemplates()
        {
            using (var package = new TestPackage())
            {
                MainViewModel structModel;
                var pages = Open(package, out structModel).ALLPage;

                // MagPage and EncryptedLogo come from MagInfo.plist. No EncryptedExfc key is
                // written, and it reads as false.
                Assert.Equal("3", structModel.MainModel.MagPage);
                Assert.True(structModel.ExtendModel.EncryptedLogo);
                Assert.False(structModel.ExtendModel.EncryptedExfc);
                // PageList "1 2 3" gives both the indexes and the IDs.
                Assert.Equal(new[] { 1, 2, 3 }, pages.Select(p => p.PageIndex));
                Assert.Equal(new[] { 1, 2, 3 }, pages.Select(p => p.PageID));
                // Both # marks are filled, first with the page ID and then with the direction:
                // Page_#/page_#.xml becomes Page/Page_1/page_H.xml.
                Assert.True(File.Exists(pages[0].CEBXPath));
                Assert.True(File.Exists(pages[1].JPGPath));
                // Thumb/#_#.jpg resolves to StructInfo/Thumb/1_H.jpg.
                Assert.True(File.Exists(pages[0].ThumbPath));
                // PageID 3 is at AdPageStartID: the ad templates under AdBaseLoc.
                Assert.Equal(Path.Combine(package.JournalData, "Ad", "Ad_3/page_H.xml"), pages[2].CEBXPath);
                Assert.True(File.Exists(pages[2].JPGPath));
                // The ad's title comes from AdTitle, and the article's from ArticleTitle.
                Assert.Equal("Back cover", pages[2].ArticleTitle);
                Assert.Equal("Lesson 1", pages[1].ArticleTitle);
            }
        }

        [Fact]
        public void BackgroundMusicFollowsThePageRangeAndEndorseBadgesComeFromFileAndList()
        {
            using (var package = new TestPackage())
            {
                MainViewModel structModel;
                var pages = Open(package, out structModel).ALLPage;

                // PageNumRange "1,2" shares one music file across pages 1 and 2; page 3 is outside
                // the range and gets null.
                Assert.True(File.Exists(pages[0].BGMusicNameInPages));
                Assert.Equal(pages[0].BGMusicNameInPages, pages[1].BGMusicNameInPages);
                Assert.True(pages[1].BGMusicPlayLoop);
                Assert.Null(pages[2].BGMusicNameInPages);
                // Page 1 by the Endorse_H file beside it, page 2 by EndorsePageList.
                Assert.True(File.Exists(pages[0].EndorseImage));
                // Page 2 has no endorse file written, yet it gets a path because it is listed in
                // EndorsePageList "2".
                Assert.EndsWith(@"Page_2\Endorse_H\endorse.vg", pages[1].EndorseImage);
                Assert.Null(pages[2].EndorseImage);
            }
        }

        /// <summary>
        /// Layout "1" puts the lesson's pages 1 and 2 into one article, while "0" gives one article
        /// per page under the same title; the ad stays separate either way.
        /// </summary>
        [Theory]
        [InlineData("1", new[] { "Lesson 1:1,2", "Back cover:3" })]
        [InlineData("0", new[] { "Lesson 1:1", "Lesson 1:2", "Back cover:3" })]
        public void ArticlesGroupPagesByPagesLayout(string pagesLayout, string[] expected)
        {
            using (var package = new TestPackage(pagesLayout))
            {
                MainViewModel structModel;
                var articles = Open(package, out structModel).AllArticleViewModel;

                Assert.Equal(expected, articles.Select(a => a.ArticleTitle + ":" + string.Join(",", a.PageList.Select(p => p.PageIndex))));
                // The distinct IsAds values are false then true, so articles come before the ad.
                Assert.Equal(new[] { false, true }, articles.Select(a => a.IsAds).Distinct());
                // Title images resolve inside the package, for articles and ads alike.
                Assert.All(articles, a => Assert.StartsWith(Path.Combine(package.Root, "JournalData"), a.TitleImage));
                Assert.All(articles, a => Assert.True(File.Exists(a.TitleImage)));
            }
        }

        [Fact]
        public void SubDirectionPagesFollowThePageMapInTheOtherDirection()
        {
            // The extra struct keys set the sub direction and PageMapList "2 -1 3"; the
            // sub-direction pages come back with IDs 2 and 3 only.
            using (var package = new TestPackage("1", "2", "PageMapList", "2 -1 3"))
            {
                MainViewModel structModel;
                var manager = Open(package, out structModel);

                var sub = manager.AllSubDirectionPage;
                Assert.Equal(new[] { 2, 3 }, sub.Select(p => p.PageID));
                Assert.EndsWith("page_V.xml", sub[0].CEBXPath);
                Assert.EndsWith("page_H.xml", manager.ALLPage[0].CEBXPath);
                Assert.Equal(new[] { "Lesson 1:2", "Back cover:3" },
                    manager.SubDirectionArticleViewModel.Select(a => a.ArticleTitle + ":" + string.Join(",", a.PageList.Select(p => p.PageID))));
            }
        }

        [Fact]
        public void SwitchingDirectionCarriesThePositionAcrossThePageMap()
        {
            using (var package = new TestPackage("1", "2", "PageMapList", "2 -1 3"))
            {
                var controller = new DpubViewController();
                var shown = new List<string>();
                controller.PageChanged += page => shown.Add(page.PageID + (controller.SubDirection ? "V" : "H"));
                MainViewModel structModel;
                Open(package, out structModel, controller);

                // The steps trace as follows: First shows 1H, and the switch shows 2V. Only the
                // first Next shows 3V, and the second, past the end, shows nothing. The switch
                // back shows 3H, Goto(2) shows 2H, and the last switch shows 2V.
                controller.FirstPageModel();
                controller.SwitchDirection();
                controller.NextPageModel();
                controller.NextPageModel();
                controller.SwitchDirection();
                controller.GotoPageModel(2);
                controller.SwitchDirection();
                Assert.Equal(new[] { "1H", "2V", "3V", "3H", "2H", "2V" }, shown);
                // With the sub direction active, ALLPage holds the two sub-direction pages.
                Assert.Equal(2, controller.ALLPage.Count);
            }
        }

        [Fact]
        public void NavigatorMovesByIndexAndIgnoresMovesOutOfRange()
        {
            using (var package = new TestPackage())
            {
                var controller = new DpubViewController();
                var shown = new List<int>();
                controller.PageChanged += page => shown.Add(page.PageIndex);
                MainViewModel structModel;
                Open(package, out structModel, controller);

                Assert.Equal(3, controller.TotalPageCount);
                // The steps trace as follows: First shows 1, and Previous on the first page shows
                // nothing. Next shows 2 and Last shows 3, then Next past the end and Goto(9) and
                // Goto(0) show nothing. Goto(1) shows 1, so indexes are 1-based.
                controller.FirstPageModel();
                controller.PreviousPageModel();
                controller.NextPageModel();
                controller.LastPageModel();
                controller.NextPageModel();
                controller.GotoPageModel(9);
                controller.GotoPageModel(0);
                controller.GotoPageModel(1);
                Assert.Equal(new[] { 1, 2, 3, 1 }, shown);
                Assert.Equal(1, controller.CurrentPageModel.PageIndex);

                // Unload drops the PageModelManager.
                controller.Unload();
                Assert.Null(controller.PageModelManager);

                // Unloaded on page 1, the next package still shows its own first page.
                using (var next = new TestPackage())
                {
                    // The controller is reused after Unload. FirstPageModel still raises
                    // PageChanged, even though page 1 was current, and it points at the new
                    // package's page object.
                    Open(next, out structModel, controller);
                    controller.FirstPageModel();
                    Assert.Equal(new[] { 1, 2, 3, 1, 1 }, shown);
                    Assert.Same(controller.ALLPage[0], controller.CurrentPageModel);
                }
            }
        }

        [Theory]
        [InlineData("")]
        [InlineData("3")]
        public void EmptyAdStartIDAndPagePathNameFallBackInBothDirections(string adPageStartID)
        {
            // The page info is rewritten with an empty PagePathName. The expected sub-direction
            // path then matches the PageXMLPathName template, whether AdPageStartID is empty or
            // "3".
            using (var package = new TestPackage("1", "2", "AdPageStartID", adPageStartID))
            {
                package.Write("Page/PageInfo.plist", TestPackage.Dict("PagePathName", "", "PageXMLPathName", "Page_#/page_#.xml",
                    "ImagePathName", "Page_#/page_#.jpg", "ImageEndorsePathName", "Page_#/Endorse_#/endorse.vg"));
                var manager = new PageModelManager(new StructModelManager(package.Root).Parse());
                manager.Parse();

                Assert.EndsWith(@"Page\Page_2\Endorse_H\endorse.vg", manager.ALLPage[1].EndorseImage);
                Assert.Equal(Path.Combine(package.JournalData, "Page", "Page_2/page_V.xml"), manager.AllSubDirectionPage[1].CEBXPath);
            }
        }

        [Fact]
        public void StructureStageFailsWhenAStructureFileIsMissing()
        {
            using (var package = new TestPackage())
            {
                File.Delete(Path.Combine(package.JournalData, "Page", "PageInfo.plist"));
                // Without PageInfo.plist, the structure parse throws FileNotFoundException.
                Assert.Throws<FileNotFoundException>(() => new StructModelManager(package.Root).Parse());
            }
        }
    }
}
