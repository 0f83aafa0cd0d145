/*
 * Holds a magazine path, a temporary path for PDF images and several model objects that callers
 * assign; only ExtendModel is built on demand.
 */
using MainFrame.Model;

namespace CalteDor.Common
{
    public class MainViewModel
    {
        private FXModel _ExtendModel = null;

        public MainViewModel()
        {
        }

        /// <summary>
        /// Sets only MagazineFullPath, so the other model properties stay null until a caller
        /// assigns them.
        /// </summary>
        public MainViewModel(string magazineFullPath)
        {
            this.MagazineFullPath = magazineFullPath;
        }


        public string MagazineFullPath { get; set; }

        public string pdfimgTempPath { set; get; }

        public FXModel ExtendModel
        {
            get
            {
                // Created on first read, and created again if null was assigned, so this getter
                // never returns null.
                if (_ExtendModel == null)
                {
                    _ExtendModel = new FXModel();
                }

                return _ExtendModel;
            }
            set
            {
                _ExtendModel = value;
            }
        }

        public MainModel MainModel { get; set; }

        public StructInfoModel StructInfoModel { get; set; }

        public AdInfoModel AdInfoModel { get; set; }

        public PageInfoModel PageInfoModel { get; set; }

    }
}
