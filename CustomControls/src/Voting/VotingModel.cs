/*
 * Settings for a voting control. Vote_Content resolves to the ImageModel in this same namespace,
 * not the one in CustomControls.Core, so each entry holds only an option's text.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using CustomControls.Common;
using CustomControls.Core;

namespace CustomControls.Voting
{
    public class VotingModel : CommonBaseModel
    {
        public Boolean Multi_Check { get; set; }
        
       
        public String Font_Color { get; set; }
        public int Font_Size { get; set; }
        public string Vote_Result_Style { get; set; }
        public List<ImageModel> Vote_Content { get; set; }
        public string Voting_Dead_Line { get; set; }
    }
}
