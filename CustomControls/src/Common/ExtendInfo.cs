/*
 * Holds per-application switches for whether the whole exfc file, plugin resource files and the
 * logo are encrypted, and how plugin resource paths are given.
 */
using System;

namespace CustomControls.Common
{
     public class ExtendInfo
    {
         public String AppName { get; set; }

         public Boolean EncryptedExfc { get; set; }           // 是否对整个杂志的exfc文件进行加密

         public Boolean EncryptedPluginRes { get; set; }           //插件的资源文件（图片音频等）

         public Boolean EncryptedLogo { get; set; }             // logo进行加解密处理

         public Boolean AbsolutePluginResPath { get; set; }   //  plugin资源文件的路径由打包工具生成，默认指定为绝对路径，当此属性设为true时，插件使用的资源文件会采用part_name方式指定的路径
    }

}
