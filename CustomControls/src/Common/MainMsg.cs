namespace CustomControls.Common
{
    /// <summary>
    /// 主窗口信息：由宿主在创建任何组件之前设置。
    /// </summary>
    public static class MainMsg
    {
        /// <summary>
        /// Screen DPI of the millimetre-to-pixel conversion (mm * maindpi / 25.4). At 144 a Panim
        /// page lays out its nested widgets at half size.
        /// </summary>
        public static double maindpi = 96;
    }
}
