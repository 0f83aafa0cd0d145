/*
 * Loads a book package in two asynchronous stages and hands the results to listeners. LoadDpub
 * starts the structure parse. When that succeeds, the page parse is started with its
 * MainViewModel, and when the page parse completes, the navigator is initialised with the page
 * manager before OnPageModelCompleted fires. Unload detaches and disposes both parsers.
 */
using CalteDor.Common;
using CalteDor.Configuration;
using System;
using System.Windows.Forms;

namespace CalteDor.Controller
{
    public class DpubViewController : NavigatorController
    {
        private string _dpubPath;
        private MainViewModel _MainViewModel;
        private StructModelManager _StructModelManager;
        private PageModelManager _PageModelManager;

        public event Action<MainViewModel> OnStructModelCompleted;
        public event Action<PageModelManager> OnPageModelCompleted;

        public void LoadDpub(string dpubPath)
        {
            _dpubPath = dpubPath;
            StructModelParser();
        }

        void StructModelParser()
        {
            _StructModelManager = new StructModelManager(_dpubPath);
            _StructModelManager.RunWorkerCompleted += structModelManager_RunWorkerCompleted;
            _StructModelManager.ParseAsync();
        }

        /// <summary>
        /// Reading e.Result throws when the parse failed. A failed parse therefore ends in the
        /// catch, and a null model ends in the null check, both showing the error message without
        /// starting the page parse.
        /// </summary>
        void structModelManager_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            try
            {
                _MainViewModel = e.Result as MainViewModel;
                if (_MainViewModel == null || _MainViewModel.MainModel == null)
                {
                    MessageBox.Show("教材有误！请删除，然后重新下载或导入");
                    return;
                }

                // Page parsing starts before OnStructModelCompleted is raised, so it is already
                // running while subscribers handle the structure. An exception from a subscriber
                // is caught below and shown as the same message.
                PageModelParser();
                if (OnStructModelCompleted != null)
                {
                    OnStructModelCompleted(_MainViewModel);
                }
            }
            catch (Exception)
            {
                MessageBox.Show("教材有误！请删除，然后重新下载或导入");
            }

        }

        void PageModelParser()
        {
            _PageModelManager = new PageModelManager(_MainViewModel);
            _PageModelManager.RunWorkerCompleted += _PageModelManager_RunWorkerCompleted;
            _PageModelManager.ParseAsync();

        }

        void _PageModelManager_RunWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // Init runs first so that subscribers already see PageModelManager and TotalPageCount
            // set.
            Init(_PageModelManager);
            if (OnPageModelCompleted != null)
            {
                OnPageModelCompleted(_PageModelManager);
            }
        }

        /// <summary>
        /// Handlers are removed before disposal so that a completion arriving after unload does not
        /// run them.
        /// </summary>
        public override void Unload()
        {
            if (_StructModelManager != null)
            {
                _StructModelManager.RunWorkerCompleted -= structModelManager_RunWorkerCompleted;
                _StructModelManager.Dispose();
                _StructModelManager = null;
            }
            if (_PageModelManager != null)
            {
                _PageModelManager.RunWorkerCompleted -= _PageModelManager_RunWorkerCompleted;
                _PageModelManager.Dispose();
                _PageModelManager = null;
            }
            base.Unload();
        }
    }
}
