/*
 * Holds a set of string settings and one integer as plain properties, each backed by a private
 * field with no validation, defaulting or change notification. Values are only stored and read
 * back.
 */
using System.Xml.Serialization;

namespace CustomControls.Common
{
    /// <summary>
    /// Nothing here checks that the related values agree with each other. Callers must keep them
    /// consistent.
    /// </summary>
    public class MainModel 
    {
        private string _MagGUID;
        public string MagGUID
        {
            get
            {
                return _MagGUID;
            }
            set
            {
                _MagGUID = value;
            }
        }
        
        private string _MagPage;
        public string MagPage
        {
            get
            {
                return _MagPage;
            }
            set
            {
                _MagPage = value;
            }
        }
        
        private string _PagesLayout;
        public string PagesLayout
        {
            get
            {
                return _PagesLayout;
            }
            set
            {
                _PagesLayout = value;
            }
        }
        
        /// <summary>
        /// The only non-string value. When never assigned it reads as 0, so callers must treat 0 as
        /// unset if that matters.
        /// </summary>
        private int _Resolution;
        public int Resolution
        {
            get
            {
                return _Resolution;
            }
            set
            {
                _Resolution = value;
            }
        }
        
        /// <summary>
        /// Both view sizes are kept as raw strings. No parsing or checking happens here, so any
        /// format rule lives with whoever reads them.
        /// </summary>
        private string _VerticalViewSize;
        public string VerticalViewSize
        {
            get
            {
                return _VerticalViewSize;
            }
            set
            {
                _VerticalViewSize = value;
            }
        }
        
        private string _HorizontalViewSize;
        public string HorizontalViewSize
        {
            get
            {
                return _HorizontalViewSize;
            }
            set
            {
                _HorizontalViewSize = value;
            }
        }
        
        private string _PageDirection;
        public string PageDirection
        {
            get
            {
                return _PageDirection;
            }
            set
            {
                _PageDirection = value;
            }
        }
        
        /// <summary>
        /// Each base location is stored apart from its matching name (DocInfoName, PageInfoName,
        /// AdPageInfoName). Nothing here joins them into a path.
        /// </summary>
        private string _DocBaseLoc;
        public string DocBaseLoc
        {
            get
            {
                return _DocBaseLoc;
            }
            set
            {
                _DocBaseLoc = value;
            }
        }
        
        private string _DocInfoName;
        public string DocInfoName
        {
            get
            {
                return _DocInfoName;
            }
            set
            {
                _DocInfoName = value;
            }
        }
        
        private string _PageBaseLoc;
        public string PageBaseLoc
        {
            get
            {
                return _PageBaseLoc;
            }
            set
            {
                _PageBaseLoc = value;
            }
        }
        
        private string _PageInfoName;
        public string PageInfoName
        {
            get
            {
                return _PageInfoName;
            }
            set
            {
                _PageInfoName = value;
            }
        }
        
        private string _AdBaseLoc;
        public string AdBaseLoc
        {
            get
            {
                return _AdBaseLoc;
            }
            set
            {
                _AdBaseLoc = value;
            }
        }
        
        private string _AdPageInfoName;
        public string AdPageInfoName
        {
            get
            {
                return _AdPageInfoName;
            }
            set
            {
                _AdPageInfoName = value;
            }
        }

        /// <summary>
        /// Stored like the other locations, with no separator or existence check.
        /// </summary>
        private string _PluginResBaseLoc;
        public string PluginResBaseLoc
        {
            get
            {
                return _PluginResBaseLoc;
            }
            set
            {
                _PluginResBaseLoc = value;
            }
        }
    }
}
