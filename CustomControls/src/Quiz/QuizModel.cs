/*
 * Extends CommonBaseModel with one settable Index_Loc string and no logic of its own.
 */
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Threading;
using CustomControls.Common;
using System.Drawing.Drawing2D;
namespace CustomControls.Quiz
{
    public class QuizModel : CommonBaseModel
    {
        public string Index_Loc
        {
            set; get;
        }
    }

}
