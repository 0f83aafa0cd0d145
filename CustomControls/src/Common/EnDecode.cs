/*
 * Wraps native routines from WrapEndecode.dll that encode or decode files, and gates each call on
 * a flag. The Exfc pair writes to a separate output file using a fixed key, or copies the file
 * unchanged when the flag is false. The Reso pair works in place on one file and does nothing when
 * the flag is false. The views in this document call ResoDecode on load and ResoEncode on unload
 * for the same paths, so those calls have to stay paired.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;

namespace CustomControls.Common
{
    /// FPC Provider exfc res加解密访问
    public  static class EnDecode
    {
        [DllImport("WrapEndecode.dll", EntryPoint = "_ResDecode@4", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ResDecode(String szFileName);

        [DllImport("WrapEndecode.dll", EntryPoint = "_ResEncode@4", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
        public static extern Int32 ResEncode(String szFileName);

        [DllImport("WrapEndecode.dll", EntryPoint = "_TxtDecode@12", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
		public static extern Int32 TxtDecode(String inFilename, String outFilename, String key);
		
		[DllImport("WrapEndecode.dll", EntryPoint = "_TxtEncode@12", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.StdCall)]
		public static extern Int32 TxtEncode(String inFilename, String outFilename, String key);

        /// <summary>
        /// Returns 0 whichever branch runs, because the Int32 from TxtEncode is not passed on. With
        /// Encoded false, File.Copy overwrites any existing outFileName. ExfcDecode follows the
        /// same pattern with TxtDecode.
        /// </summary>
        public static Int32 ExfcEncode(String inFileName, String outFileName, bool Encoded)
        {
            const String key = "YOUR_ENCRYPTION_KEY";
            if (Encoded)
            {
                TxtEncode(inFileName, outFileName, key);
            }
            else
            {
                File.Copy(inFileName, outFileName, true);
            }
            return 0;
        }

        public static Int32 ExfcDecode(String inFileName, String outFileName, bool Encoded)
        {
            const String key = "YOUR_ENCRYPTION_KEY";
            if (Encoded)
            {
                TxtDecode(inFileName, outFileName, key);
            }
            else
            {
                File.Copy(inFileName, outFileName, true);
            } 
           return 0;
        }

        public static Int32 ResoEncode(String inFileName, bool Encoded)
        {
            Int32 iRet = 0;
            // Forward slashes become backslashes before the native call, so "data/img/a.png"
            // becomes "data\img\a.png". With Encoded false the result stays 0 and the file is not
            // touched.
            String _FilePath = inFileName.Replace("/", "\\");
            if (Encoded)
            {
                iRet = ResEncode(_FilePath);
            }
            return iRet;
        }
        public static Int32 ResoDecode(String inFileName, bool Encoded)
        {
			Int32 iRet = 0;
            String _FilePath = inFileName.Replace("/","\\");
			if (Encoded)
			{
				iRet = ResDecode(_FilePath);
			}
            return iRet;
        }

    }
}
