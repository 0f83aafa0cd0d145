using System;
using System.IO;
namespace CustomControls.Core
{//methods for checking the Extension of a File so as to distinguish which code be used to read
    class CheckFileExtension
    {
        /// <summary>
        /// Compares the first two bytes, written as decimal digits and joined, with fileExt. For
        /// example, bytes 12 and 34 give "1234".
        /// </summary>
        public static bool CheckTextFile(string filein, FileExtension fileExt)
        {//返回true表示读入文件成功,否则失败

            bool result = true;//返回值变量
            // Opening happens outside the try, so a missing file throws to the caller instead of
            // returning false.
            FileStream fs = new FileStream(filein, FileMode.Open, FileAccess.Read);
            BinaryReader br = new BinaryReader(fs); //创建刘对象用于读取已打开的文件

            string strReadCode = string.Empty;
            try
            {

                byte bRead = br.ReadByte();//读取第一个字节,读出来的文件格式代号一定和FileExtension里面声明的前两位一样
                strReadCode += bRead.ToString();
                bRead = br.ReadByte();
                strReadCode += bRead.ToString();
                //由于读出的是没有小数点的四位数的格式代码,没有办法用(FileExtension)(int)确定的代码查找其字符串名,故串下面几句
                FileExtension readExtension;//读取出的文件格式
                try
                {
                    // Enum.Parse takes the digit string as a numeric enum value.
                    readExtension = (FileExtension)Enum.Parse(typeof(FileExtension), strReadCode);
                }
                catch
                {
                    readExtension = FileExtension.VALLDFILE;
                }

                if (readExtension != fileExt) //说明读取的文件和要求的文件格式不符合
                {
                    result = false;
                }
                    
 
            }
            catch (Exception)
            {
                // A file shorter than two bytes ends up here and returns false.
                result = false;
            }
            finally
            {
                //必须关闭文件
                if (fs != null)
                {
                    fs.Close();
                    br.Close();
                }
            }
            return result;

        }
    }

    /// <summary>
    /// File kinds by their first two bytes, written as decimal digits and joined (see
    /// CheckTextFile): a text file by its byte-order mark, an image by its signature.
    /// </summary>
    public enum FileExtension
    {
        /// <summary>无效文件：读出的代码无法转换时使用</summary>
        VALLDFILE = 0,
        /// <summary>UTF-8 (EF BB)</summary>
        UTF8 = 239187,
        /// <summary>UTF-16 little endian (FF FE)</summary>
        UNICODE = 255254,
        /// <summary>UTF-16 big endian (FE FF)</summary>
        BIGENDIANUNICODE = 254255,
        JPG = 255216,
        PNG = 13780,
        GIF = 7173,
        BMP = 6677
    }
}
