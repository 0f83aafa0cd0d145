using CustomControls.Common;

namespace CustomControls.Popup
{
    /// <summary>
    /// ICOModel model that mapping to ICO in plist
    /// </summary>
    public class ICOModel
    {
        /// <summary>
        /// Box
        /// </summary>
        public string ICO_Box { get; set; }

        /// <summary>
        /// width
        /// </summary>
        public int ICO_Width { get; set; }

        /// <summary>
        /// height
        /// </summary>
        public int ICO_Height { get; set; }

        /// <summary>
        /// full path
        /// </summary>
        public string ICO_Path { get; set; }

        /// <summary>
        /// highlight ICO full path
        /// </summary>
        public string Highlight_ICO_Path { get; set; }

        /// <summary>
        /// action of ICO
        /// </summary>
        public enumICOAction ICO_Action { get; set; }

        /// <summary>
        /// index of Action_Pos
        /// </summary>
        public int Action_Pos_Index { get; set; }
    }
}
