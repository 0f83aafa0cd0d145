/*
 * Extends CommonBaseModel with a file type, main and alternate file locations and an
 * FPO_Content_Image string; data only.
 */
using System;


namespace CustomControls.Repeater
{
    public class RepeaterModel:CustomControls.Common.CommonBaseModel
    {
    public String File_Type { get; set; }
    public String Main_File_Loc { get; set; }
    public String Alternate_File_Loc { get; set; }
    public String FPO_Content_Image { get; set; }
    }
}
