/*
 * Converts a time-list plist into plain XML and deserializes that XML into a PPTTimeList object.
 * The plist is a root whose first child is an array of dict elements holding key/value pairs.
 * ConvertTimePlistToStdXML writes each dict as a Time element whose children are named by its
 * keys, saving the result to a fixed temp file. GenerateTimeListModelObj calls it, feeds that file
 * to XmlSerializer and deletes it afterward. Open and deserialize failures show a message box and
 * return null, while errors from loading or converting the plist propagate.
 */
#region using

using System;
using System.Xml;
using System.IO;
using CustomControls.Common;
using CustomControls.Slide;
using System.Windows.Forms;
using CustomControls.PPT;
using System.Xml.Serialization;
using System.Reflection;

#endregion
namespace CustomControls.PPT
{
    public class TimeListPlistParser
    {
        public static string ConvertTimePlistToStdXML(string plistFileName)
        {
            // When Exf_Container is set, the plist is first decoded to a sibling file with an
            // .exfc suffix, which is read in its place; a missing decoded file yields an empty
            // string.
            bool Exf_Container = false;
            string Decoded_Plist_File = plistFileName + ".exfc";
            if (Exf_Container)
            {
                EnDecode.ExfcDecode(plistFileName, Decoded_Plist_File, Exf_Container);
                if (!File.Exists(Decoded_Plist_File))
                {
                    return string.Empty;
                }

            }
            XmlDocument destXMLDoc = new XmlDocument();
            XmlDeclaration XmlDeclare = destXMLDoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            destXMLDoc.AppendChild(XmlDeclare);

            // Dropping comments, processing instructions and whitespace leaves only element nodes,
            // which the FirstChild lookup and the index-based key/value pairing below rely on;
            // with ProhibitDtd, input carrying a DTD makes Load throw.
            XmlReaderSettings setting = new XmlReaderSettings();
            setting.IgnoreComments = true;
            setting.IgnoreProcessingInstructions = true;
            setting.IgnoreWhitespace = true;
            setting.ProhibitDtd = true;
            XmlReader reader = null;
            if (Exf_Container)
            {
                reader = XmlReader.Create(Decoded_Plist_File, setting);
            }
            else
            {
                try
                {
                    reader = XmlReader.Create(plistFileName, setting);
                }
                catch (Exception)
                {
                    string msg = "解析plist文件时发生异常,无法构建组件对象";
                    MessageBox.Show(msg, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return null;
                }
            }

            XmlDocument slideConfigDoc = new XmlDocument();
            //now we open and load the setup xml!!!!!
            try
            {
                // The reader is closed in finally, so a load exception still releases the file
                // before reaching the caller.
                slideConfigDoc.Load(reader);
            }
            finally
            {
                reader.Close();
            }

            XmlNode rootNode = slideConfigDoc.DocumentElement;
            XmlNode arrayNode = rootNode.FirstChild;

            // If the root's first child is not array, no PPTTimeList element is added.
            if (arrayNode.Name == "array")
            {
                XmlElement PPTTimeListNode = null;
                PPTTimeListNode = destXMLDoc.CreateElement("PPTTimeList");
                destXMLDoc.AppendChild(PPTTimeListNode);

                XmlNode timeListNode = destXMLDoc.CreateNode(XmlNodeType.Element, "TimeList", "");
                PPTTimeListNode.AppendChild(timeListNode);

                foreach (XmlNode dictNode in arrayNode.ChildNodes)
                {
                    if (dictNode.Name == "dict")
                    {
                        XmlNode timeNode = destXMLDoc.CreateNode(XmlNodeType.Element, "Time", "");
                        timeListNode.AppendChild(timeNode);

                        // dict children alternate key then value: six children give three pairs,
                        // and an odd trailing key is ignored.
                        for (int i = 0; i < dictNode.ChildNodes.Count / 2; i++)
                        {
                            XmlNode keyNode = dictNode.ChildNodes[2 * i];
                            XmlNode valueNode = keyNode.NextSibling;

                            string keyString = keyNode.InnerText;
                            string valueString = valueNode.InnerText;

                            //类名，属性名的第一个字符不能是数字
                            if (Char.IsNumber(keyString[0]) == true)
                            {
                                // For example, key 3D becomes element _3D; an empty key fails on
                                // the character check above.
                                keyString = keyString.Insert(0, "_");
                            }
                            XmlNode destNode = destXMLDoc.CreateNode(XmlNodeType.Element, keyString, "");
                            // Booleans in any letter case are lowercased because XmlSerializer
                            // accepts only lowercase true and false; other values are copied
                            // unchanged.
                            if (valueString.ToLower() == "false" || valueString.ToLower() == "true")
                            {
                                destNode.InnerText = valueString.ToLower();
                            }
                            else
                            {
                                destNode.InnerText = valueString;
                            }
                            timeNode.AppendChild(destNode);
                        }
                        // The Time node is already attached, and re-appending an attached node
                        // moves it rather than duplicating it.
                        timeListNode.AppendChild(timeNode);
                    }
                }
            }

            // Every call writes to the same TimeList.xml under the temp folder, replacing any
            // earlier output.
            string tempFolderPath = System.IO.Path.GetTempPath() + "DRAVOLIXViewerTemp\\";
            string sldTempXmlFolderPath = tempFolderPath +"PPT\\";
            if(!Directory.Exists(sldTempXmlFolderPath))
            {
                Directory.CreateDirectory(sldTempXmlFolderPath);
            }
            string ttlSavePath = sldTempXmlFolderPath + "TimeList";
            ttlSavePath += ".xml";
            destXMLDoc.Save(ttlSavePath);
            if (File.Exists(Decoded_Plist_File))
            {
                File.Delete(Decoded_Plist_File);
            }

            return ttlSavePath;
        }

        /// <summary>
        /// PPT画网对象(ppt时间序列)模型xml反序列化
        /// </summary>
        /// <param name="plistFilePath"></param>
        /// <returns></returns>
        public static object GenerateTimeListModelObj(string plistFilePath)
        {
            string stdXmlFilePath = ConvertTimePlistToStdXML(plistFilePath);
            // Only a null result stops here; the converter returns null when the plist cannot be
            // opened.
            if(stdXmlFilePath == null)
            {
                return null;
            }
            int slash_Pos = stdXmlFilePath.LastIndexOf('\\');
            string comType = stdXmlFilePath.Substring(slash_Pos + 1, stdXmlFilePath.Length - (slash_Pos + 1) - 4);

            // The target type is fixed as PPTTimeList and qualified with the loaded assembly's
            // full name, so Type.GetType can resolve it outside the calling assembly.
            comType = "CustomControls.PPT.PPTTimeList,";
            Assembly customControlsAssembly = Assembly.Load("CustomControls");

            string assemblyQualifiedName = comType + customControlsAssembly.FullName;
            Type modelObjType = Type.GetType(assemblyQualifiedName);
            XmlSerializer serializer = new XmlSerializer(modelObjType);
            FileStream modelStream = new FileStream(stdXmlFilePath, FileMode.Open, FileAccess.Read);
            try
            {
                // The temporary XML is deleted on both success and failure, after its stream is
                // closed.
                object modelObj = serializer.Deserialize(modelStream);
                modelStream.Close();
                File.Delete(stdXmlFilePath);
                return modelObj;
            }
            catch (Exception ex)
            {
                modelStream.Close();
                string msg = "解析plist文件时发生异常,无法构建组件对象.程序即将关闭.\r\n\r\n文件:" + plistFilePath + "\r\n\r\n错误:" + ex.Message;
                MessageBox.Show(msg, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                File.Delete(stdXmlFilePath);
                return null;
            }
        }

    }


}
