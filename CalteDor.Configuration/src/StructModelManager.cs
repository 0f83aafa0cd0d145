/*
 * Loads a magazine's structure, either on a BackgroundWorker thread or synchronously. Parse reads
 * JournalData/MagInfo.plist twice, once as MainModel and once as FXModel. It then uses MainModel's
 * location and file-name properties to read the structure plist, the page plist and the optional
 * ad plist into one MainViewModel. ParseAsync starts the worker, and OnDoWork stores Parse's
 * result in e.Result for RunWorkerCompleted handlers.
 */
using CalteDor.Common;
using MainFrame.Model;
using System.ComponentModel;
using System.IO;

namespace CalteDor.Configuration
{
    /// <summary>
    /// 在后台线程读取杂志结构：JournalData\MagInfo.plist（MainModel 与扩展设置），
    /// 以及它指向的结构、正文页、广告页配置。e.Result 为 MainViewModel。
    /// </summary>
    public class StructModelManager : BackgroundWorker
    {
        /// <summary>
        /// 杂志根配置文件，位于 JournalData 下
        /// </summary>
        public const string MagInfoName = "MagInfo.plist";

        private string _dpubPath;

        public StructModelManager(string dpubPath)
        {
            _dpubPath = dpubPath;
        }

        public void ParseAsync()
        {
            this.RunWorkerAsync();
        }

        protected override void OnDoWork(DoWorkEventArgs e)
        {
            // The result is assigned before base.OnDoWork raises DoWork, so DoWork subscribers
            // already see it and could replace it.
            e.Result = Parse();
            base.OnDoWork(e);
        }

        public MainViewModel Parse()
        {
            MainViewModel mainViewModel = new MainViewModel(_dpubPath);
            string journalData = Path.Combine(_dpubPath, "JournalData");
            string magInfoPath = Path.Combine(journalData, MagInfoName);

            MainModel mainModel = PlistModelReader.Read<MainModel>(magInfoPath);
            mainViewModel.ExtendModel = PlistModelReader.Read<FXModel>(magInfoPath);
            // Both paths are relative to JournalData; a null location or name makes Path.Combine
            // throw, which ends the parse.
            mainViewModel.StructInfoModel = PlistModelReader.Read<StructInfoModel>(Path.Combine(journalData, mainModel.DocBaseLoc, mainModel.DocInfoName));
            mainViewModel.PageInfoModel = PlistModelReader.Read<PageInfoModel>(Path.Combine(journalData, mainModel.PageBaseLoc, mainModel.PageInfoName));
            // The ad plist is read only when both the ad location and the ad file name are
            // non-empty; otherwise AdInfoModel is left unset.
            if (!string.IsNullOrEmpty(mainModel.AdBaseLoc) && !string.IsNullOrEmpty(mainModel.AdPageInfoName))
            {
                mainViewModel.AdInfoModel = PlistModelReader.Read<AdInfoModel>(Path.Combine(journalData, mainModel.AdBaseLoc, mainModel.AdPageInfoName));
            }
            if (mainModel.PageCotentType != MainModel.enumPageCotentType.Jpg)
            {
                // PDF 页面渲染成的 jpg 放在临时目录，路径以分隔符结尾
                string tempPath = Path.Combine(Path.GetTempPath(), "CalteDor", mainModel.MagGUID ?? Path.GetFileName(_dpubPath));
                // The folder is named by MagGUID, or by the dpub folder name when MagGUID is null,
                // and CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(tempPath);
                mainViewModel.pdfimgTempPath = tempPath + Path.DirectorySeparatorChar;
            }
            mainViewModel.MainModel = mainModel;
            return mainViewModel;
        }
    }
}
