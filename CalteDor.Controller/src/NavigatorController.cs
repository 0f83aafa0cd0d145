/*
 * Tracks the page being shown in a book and moves between pages, raising PageChanged on each move.
 * Pages are addressed by their 1-based PageIndex in either the main page list or the sub-direction
 * list of the PageModelManager set by Init. A CurrentPageIndex of 0 means nothing is shown yet.
 * Every move goes through RaisePageChange, which ignores a move to the current index or to an
 * index with no page.
 */
using MainFrame.Model;
using System;
using System.Collections.Generic;

namespace CalteDor.Controller
{
    public class NavigatorController
    {
        public event Action<PageModel> PageChanged;
        public PageModelManager PageModelManager { get; set; }

        /// <summary>
        /// 当前页面实体
        /// </summary>
        public PageModel CurrentPageModel { get; private set; }
        /// <summary>
        /// 操作子页索引
        /// </summary>
        public int CurrentPageIndex { get; private set; }
        /// <summary>
        /// 子页总数
        /// </summary>
        public int TotalPageCount { get; private set; }
        /// <summary>
        /// 是否在浏览子方向（PageDirection 为 "2" 的教材）
        /// </summary>
        public bool SubDirection { get; private set; }
        /// <summary>
        /// 子页集合（当前浏览方向的页面）
        /// </summary>
        public List<PageModel> ALLPage { get { return SubDirection ? PageModelManager.AllSubDirectionPage : PageModelManager.ALLPage; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pageModelManager"></param>
        public void Init(PageModelManager pageModelManager)
        {
            PageModelManager = pageModelManager;
            // This counts only the main-direction list and is not updated when browsing switches
            // to the sub direction.
            TotalPageCount = PageModelManager.ALLPage.Count;
        }

        public void FirstPageModel()
        {
            if (ALLPage.Count > 0)
            {
                RaisePageChange(1);
            }
        }

        public void PreviousPageModel()
        {
            if (CurrentPageIndex > 1)
            {
                RaisePageChange(CurrentPageIndex - 1);
            }
        }

        public void NextPageModel()
        {
            // From the starting index of 0, this moves to page 1.
            if (CurrentPageIndex < ALLPage.Count)
            {
                RaisePageChange(CurrentPageIndex + 1);
            }
        }

        public void LastPageModel()
        {
            if (ALLPage.Count > 0)
            {
                RaisePageChange(ALLPage.Count);
            }
        }

        public void GotoPageModel(int pageIndex)
        {
            if (pageIndex > 0 && pageIndex <= ALLPage.Count)
            {
                RaisePageChange(pageIndex);
            }
        }

        /// <summary>
        /// 在指定的浏览方向上翻到 pageIndex
        /// </summary>
        public void GotoPageModel(bool subDirection, int pageIndex)
        {
            // Resetting CurrentPageIndex on a direction change stops RaisePageChange from skipping
            // a page whose index number matches the page left behind in the other list.
            if (SubDirection != subDirection)
            {
                SubDirection = subDirection;
                CurrentPageIndex = 0;
            }
            GotoPageModel(pageIndex);
        }

        /// <summary>
        /// 切换浏览方向并带过当前页面：主方向第 i 页到子方向 PageID 为 PageMapList[i-1] 的页面
        /// （为 -1 时取前面最近有对应的一页），返回时到第一个对应当前页面的主方向页面
        /// </summary>
        public void SwitchDirection()
        {
            // 读子方向页面时填好 PageMapList
            List<PageModel> subPages = PageModelManager.AllSubDirectionPage;
            List<int> pageMapList = PageModelManager.PageMapList;
            // A page must be shown, or CurrentPageModel is null and this throws. When coming back
            // from the sub direction, this picks the first main page mapped to the current page
            // ID. With no mapping, IndexOf gives -1, so the index becomes 0 and the direction
            // flips without any page being raised.
            int pageIndex = pageMapList.IndexOf(CurrentPageModel.PageID) + 1;
            if (!SubDirection)
            {
                int pageID = -1;
                // This walks back from the current main page until it finds a mapped ID. For
                // example, CurrentPageIndex 3 with the map [10, -1, -1] checks entries 2 and 1,
                // both -1, and stops at 10. If that page is missing from the sub list, page 1 is
                // used.
                for (int i = Math.Min(CurrentPageIndex, pageMapList.Count) - 1; i >= 0 && pageID == -1; i--)
                {
                    pageID = pageMapList[i];
                }
                PageModel page = subPages.Find(item => item.PageID == pageID);
                pageIndex = page == null ? 1 : page.PageIndex;
            }
            GotoPageModel(!SubDirection, pageIndex);
        }

        private void RaisePageChange(int PageIndex)
        {
            if (CurrentPageIndex != PageIndex && ALLPage != null && ALLPage.Count > 0)
            {
                // The lookup is by the page's PageIndex value, not by its position in the list.
                var model = ALLPage.Find(item => { return item.PageIndex == PageIndex; });
                if (model != null)
                {
                    CurrentPageIndex = PageIndex;
                    CurrentPageModel = model;
                    if (PageChanged != null)
                    {
                        PageChanged(CurrentPageModel);
                    }
                }
            }
        }

        public virtual void Unload()
        {
            if (PageModelManager != null && ALLPage != null)
            {
                // This clears the list owned by the manager, which empties it for anyone else
                // holding it.
                ALLPage.Clear();
            }
            PageModelManager = null;
            // The next package starts again at the first page of the main direction.
            CurrentPageModel = null;
            CurrentPageIndex = 0;
            SubDirection = false;
        }
    }
}
