/*
 * Flags for which resources are stored encrypted. WeiBoView, for one, passes EncryptedPluginRes
 * when it encodes its share image again.
 */
using System;

namespace MainFrame.Model
{
    /// <summary>
    /// 杂志的扩展设置，由宿主复制到 ControlHelper.ExtendModel
    /// </summary>
    public class FXModel
    {
        public String AppName { get; set; }
        public Boolean EncryptedExfc { get; set; }
        public Boolean EncryptedPluginRes { get; set; }
        public Boolean EncryptedLogo { get; set; }
        public Boolean AbsolutePluginResPath { get; set; }
    }
}
