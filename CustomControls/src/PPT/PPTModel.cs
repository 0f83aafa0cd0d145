/*
 * PPTModel extends CommonBaseModel with a package location, a content image and a list of numbered
 * start/end times.
 */
using System.Collections.Generic;
using CustomControls.Common;

namespace CustomControls.PPT
{
    public class PPTModel:CommonBaseModel
    {
        public string PPT_PACKAGE_Loc
        {
            get;
            set;
        }

        public string FPO_Content_Image
        {
            get;
            set;
        }

        public PPTTimeList PPT_TimeList
        {
            get;
            set;
        }
    }

    public class Time
    {
        public int Num
        {
            get;
            set;
        }
        /// <summary>
        /// Times stay strings here and are never parsed or compared in this file.
        /// </summary>
        public string startTime
        {
            get;
            set;
        }
        public string endTime
        {
            get;
            set;
        }
    }

    public class PPTTimeList
    {
        /// <summary>
        /// Null until something assigns it, since nothing here creates the list.
        /// </summary>
        public List<Time> TimeList
        {
            get;
            set;
        }
       
    }
}
