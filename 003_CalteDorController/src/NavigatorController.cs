using MainFrame.Model;
using System;
using System.Collections.Generic;

namespace CalteDor.Controller
{
    /// <summary>
    /// Moves between pages by 1-based index, matched against PageModel.PageIndex. Init must run
    /// before any navigation call, or PageModelManager is null.
    /// </summary>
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
        /// 子页集合
        /// </summary>
        public List<PageModel> ALLPage { get { return PageModelManager.ALLPage; } }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="pageModelManager"></param>
        public void Init(PageModelManager pageModelManager)
        {
            PageModelManager = pageModelManager;
            // This is a snapshot taken at Init and is not updated if ALLPage changes later.
            TotalPageCount = PageModelManager.ALLPage.Count;
        }

        public void FristPageModel()
        {
            if (PageModelManager.ALLPage.Count > 0)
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
            // The bounds use ALLPage.Count, which assumes PageIndex runs from 1 to Count. A page
            // whose PageIndex lies outside that range cannot be reached.
            if (CurrentPageIndex < PageModelManager.ALLPage.Count)
            {
                RaisePageChange(CurrentPageIndex + 1);
            }
        }

        public void LastPageModel()
        {
            if (PageModelManager.ALLPage.Count > 0)
            {
                RaisePageChange(PageModelManager.ALLPage.Count);
            }
        }

        public void GotoPageModel(int pageIndex)
        {
            if (pageIndex > 0 && pageIndex <= PageModelManager.ALLPage.Count)
            {
                RaisePageChange(pageIndex);
            }
        }

        private void RaisePageChange(int PageIndex)
        {
            // Moving to the current index raises no event. CurrentPageIndex starts at 0, so the
            // first move always fires.
            if (CurrentPageIndex != PageIndex && PageModelManager.ALLPage != null && PageModelManager.ALLPage.Count > 0)
            {
                // If no page has this PageIndex, nothing changes and no event fires.
                var model = PageModelManager.ALLPage.Find(item => { return item.PageIndex == PageIndex; });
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
                // holding it. CurrentPageModel and CurrentPageIndex keep their values.
                ALLPage.Clear();
            }
            PageModelManager = null;
        }
    }
}
