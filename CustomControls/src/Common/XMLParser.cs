/*
 * Converts a plist file into plain XML whose elements mirror its key/value pairs, saves that XML
 * beside the plist, and then deserializes it with XmlSerializer into the matching model class.
 * When encryption is on, the plist is first decoded into a temporary .exfc copy, and that copy is
 * deleted afterwards. ConvertPlistToStdXML and its Popup variant build the XML. GenerateModelObj
 * and GenerateModelObjForPopup call them, work out the model type from the saved file's name
 * through the two lookup tables, and delete the intermediate file. ParseAnimationArray and
 * ParseHotAreaList handle two array keys for both builders, and GetControlType only reads the
 * Function_Type value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace CustomControls.Common
{
    /// <summary>
    /// XML转换器
    /// </summary>
    public static class XMLParser
    {
        /// <summary>
        /// 组件名字（公文包用）与组合模型映射表
        /// </summary>
        static Dictionary<string, string> _comptToModel = new Dictionary<string, string>()
        {
            {"PANOR","PanorModel"},
            {"FRAMESEQ","FrameseqModel"},
            {"IMCMP","ImCmpModel"},
            {"STATS","StatsModel"},
            {"MAGICPIC","MagicPicModel"},
            {"VIDEO","VideoModel"},
            {"AUDIO","AudioModel"},
            {"PANIM","PanimModel"},
            {"SLIDE","SlideModel"},
            {"LABEL","LabelModel"},
            {"HYLNK","HylnkModel"},
            {"POPUP","PopupModel"},
            {"PUZZLE","PuzzleModel"},
            {"VOTING","VotingModel"},
            {"PICTURE","PictureModel"},
            {"MAP","MapModel"},
            {"3D","ThreeDimensionModel"},//槽糕的3D，要转换成ThreeDimensionModel
            {"QUIZ","QuizModel"},
            {"CLICKPLAY","ClickPlayModel"},
            {"ELF","ELFModel"},
            {"TEXTFRAME","TextFrameModel"},
            {"PPT","PPTModel"},
            {"WEIBO","WeiBoModel"},
            {"SLIDELINE","SlideLineModel"},
            {"RECORDER","RecorderModel"},
            {"REPEATER","RepeaterModel"}
        };
        /// <summary>
        /// Maps a plist Function_Type value to the root element name of the generated XML, and that
        /// name is also used as the XML file name. The setter replaces the whole table for every
        /// later conversion. A value missing from the table makes TryGetValue leave the model name
        /// null.
        /// </summary>
        public static Dictionary<string, string> ComptToModelMap
        {
            get { return _comptToModel; }
            set { _comptToModel = value; }
        }

        /// <summary>
        /// 组件名字对组件模型名字映射表
        /// </summary>
        static Dictionary<string, string> _comptToModelName = new Dictionary<string, string>()
        {
            {"PanorModel","Panor.PanorModel"},
            {"FrameseqModel","Frameseq.FrameseqModel"},
            {"ImCmpModel","Imcmp.ImCmpModel"},
            {"StatsModel","Stats.StatsModel"},
            {"MagicPicModel","MagicPic.MagicPicModel"},
            {"VideoModel","Video.VideoModel"},
            {"AudioModel","Audio.AudioModel"},
            {"PanimModel","Panim.PanimModel"},
            {"SlideModel","Slide.SlideModel"},
            {"LabelModel","Label.LabelModel"},
            {"HylnkModel","Hylnk.HylnkModel"},
            {"PopupModel","Popup.PopupModel"},
            {"PuzzleModel","Puzzle.PuzzleModel"},
            {"VotingModel","Voting.VotingModel"},
            {"PictureModel","Picture.PictureModel"},
            {"MapModel","Map.MapModel"},
            {"ThreeDimensionModel","_3D.ThreeDimensionModel"},
            {"QuizModel","Quiz.QuizModel"},
            {"ClickPlayModel","ClickPlay.ClickPlayModel"},
            {"ELFModel","ELF.ELFModel"},
            {"TextFrameModel","TextFrame.TextFrameModel"},
            {"PPTModel","PPT.PPTModel"},
            {"WeiBoModel","WeiBo.WeiBoModel"},
            {"SlideLineModel","SlideLine.SlideLineModel"},
            {"RecorderModel","Recorder.RecorderModel"},
            {"RepeaterModel","Repeater.RepeaterModel"}
        };
        /// <summary>
        /// Maps that model name to a class path under the CustomControls namespace, e.g.
        /// ThreeDimensionModel to _3D.ThreeDimensionModel. The generators look it up using the
        /// saved XML file name, so its keys must match the values of the first table.
        /// </summary>
        public static Dictionary<string, string> ComptToModelNameMap
        {
            get { return _comptToModelName; }
            set { _comptToModelName = value; }
        }

        /// <summary>
        /// 将plist文件转换为标准XML
        /// </summary>
        /// <param name="plistFileName">plist文件名，包含路径</param>
        /// <returns>生成的XML文件路径</returns>
        public static string ConvertPlistToStdXML(string plistFileName)
        {
            // 如果exfc文件被加密
            bool excfEncrypt = ControlHelper.ExtendModel.EncryptedExfc;
            // The decoded copy's name is the full plist path plus .exfc, e.g. a.plist becomes
            // a.plist.exfc. Whichever branch runs, any file left at that path is deleted at the
            // end.
            string unEncryptExfc = plistFileName + ".exfc";
            // 如果解密成功
            if (excfEncrypt)
            {
                // Decoding is judged only by whether the output file exists afterwards. Without it
                // the method returns an empty string, which the generators turn into a null model.
                EnDecode.ExfcDecode(plistFileName, unEncryptExfc, excfEncrypt);
                if (!File.Exists(unEncryptExfc))
                {
                    return String.Empty;
                }
            }

            XmlDocument newXMLdoc = new XmlDocument();
            XmlDeclaration decNode = newXMLdoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            newXMLdoc.AppendChild(decNode);

            //ignore white space when loading
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            // Comments, processing instructions and whitespace are dropped while loading, so
            // FirstChild and NextSibling below land directly on key and value elements rather than
            // on text or comment nodes.
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreProcessingInstructions = true;
            xmlReaderSettings.IgnoreWhitespace = true;
            xmlReaderSettings.ProhibitDtd = true;

            XmlReader xmlRdr = null;
            if (excfEncrypt)
            {
                // Reads the decoded copy when encryption is on, otherwise the plist itself.
                xmlRdr = XmlReader.Create(unEncryptExfc, xmlReaderSettings);
            }
            else
            {
                xmlRdr = XmlReader.Create(plistFileName, xmlReaderSettings);
            }
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlRdr);

            XmlNode xmlRootNode = xmlDoc.DocumentElement;
            // The root's first child is taken as the top-level dict, whose children alternate
            // between a key element and its value element.
            XmlNode dictNode = xmlRootNode.FirstChild;

            string keyName, valueName;
            // Only the first pair is read here, and it decides the root element. The loop below
            // appends every later pair to rootNode, so the first key has to be Function_Type for
            // rootNode to exist.
            XmlNode keyNode = dictNode.FirstChild;
            XmlNode valueNode = keyNode.NextSibling;
            keyName = keyNode.InnerText;
            valueName = valueNode.InnerText;

            string modelName = String.Empty;
            String functionType = string.Empty;
            XmlElement rootNode = null;
            if (keyName == "Function_Type")
            {
                functionType = valueName;
                // 转换组件名字为对应模型名字
                ComptToModelMap.TryGetValue(functionType,out modelName);

                // write the root node
                rootNode = newXMLdoc.CreateElement(modelName);
                // The root is named after the model, e.g. Function_Type PANOR gives <PanorModel>,
                // matching the class that GenerateModelObj later deserializes.
                newXMLdoc.AppendChild(rootNode);
                // Function_Type node
                XmlNode functionNode = newXMLdoc.CreateNode(XmlNodeType.Element, "Function_Type", "");
                // The raw component name, e.g. PANOR, is also written as a child element under the
                // root.
                functionNode.InnerText = functionType;
                rootNode.AppendChild(functionNode);
            }

            // convert the remaining <key .../>element-name and <value .../>element-value
            // pair into XML elements
            while (true)
            {
                //first step: get next Key-Value pair
                keyNode = valueNode.NextSibling;
                // Each pass moves two siblings on from the last value. This expects at least one
                // pair after Function_Type, and a value element after every key.
                valueNode = keyNode.NextSibling;

                //second step: build conrresponding X-T
                keyName = keyNode.InnerText;
                valueName = valueNode.InnerText;

                // XML element names cannot begin with a digit, so a key such as 3x becomes _3x. An
                // empty key would throw on keyName[0].
                if (char.IsNumber(keyName[0]))
                    keyName = keyName.Insert(0, "_");
                XmlNode keyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");

                // The value's element name decides the output: an array becomes a list of child
                // elements, a dict becomes one element with a child per pair, and anything else
                // becomes text.
                if (valueNode.Name == "array")
                {
                    if (keyName == "Animation_Array")
                    {
                        // Two array keys get their own per-item element names through the helpers.
                        // Every other array is written as a list of ImageModel entries.
                        keyXMLNode = ParseAnimationArray(keyName, valueNode, newXMLdoc);
                        rootNode.AppendChild(keyXMLNode);
                    }
                    else if (keyName == "Hot_Area_List")
                    {
                        keyXMLNode = ParseHotAreaList(keyName, valueNode, newXMLdoc);
                        rootNode.AppendChild(keyXMLNode);
                    }
                    else
                    {
                        foreach (XmlNode imgMdlNode in valueNode.ChildNodes)
                        {
                            XmlNode imgMdlElemNode = newXMLdoc.CreateNode(XmlNodeType.Element, "ImageModel", "");
                            keyXMLNode.AppendChild(imgMdlElemNode);
                            // Pairs are read by position, with ChildNodes[2*i] as the key and its
                            // next sibling as the value. With 5 children, 5/2 = 2 pairs are read
                            // and the fifth node is dropped.
                            for (int i = 0; i < imgMdlNode.ChildNodes.Count / 2; i++)
                            {
                                XmlNode subKeyNode = imgMdlNode.ChildNodes[2 * i];
                                XmlNode subValueNode = subKeyNode.NextSibling;

                                keyName = subKeyNode.InnerText;
                                valueName = subValueNode.InnerText;
                                if (char.IsNumber(keyName[0]))
                                    keyName = keyName.Insert(0, "_");
                                XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                                // Booleans are lower-cased, so True becomes true, because
                                // XmlSerializer parses bool text in XML Schema form, which accepts
                                // true and false but not True.
                                if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                                {
                                    subKeyXMLNode.InnerText = valueName.ToLower();
                                }
                                else
                                {
                                    subKeyXMLNode.InnerText = valueName;
                                }
                                imgMdlElemNode.AppendChild(subKeyXMLNode);
                            }
                        }
                        rootNode.AppendChild(keyXMLNode);
                    }
                }
                else if (valueNode.Name == "dict")
                {
                    // A dict value is flattened one level: each inner pair becomes a child element
                    // whose text is the value's InnerText, so any deeper array or dict collapses
                    // into concatenated text.
                    for (int i = 0; i < valueNode.ChildNodes.Count / 2; i++)
                    {
                        XmlNode subKeyNode = valueNode.ChildNodes[2 * i];
                        XmlNode subValueNode = subKeyNode.NextSibling;

                        keyName = subKeyNode.InnerText;
                        valueName = subValueNode.InnerText;
                        if (char.IsNumber(keyName[0]))
                            keyName = keyName.Insert(0, "_");
                        XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                        if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                        {
                            subKeyXMLNode.InnerText = valueName.ToLower();
                        }
                        else
                        {
                            subKeyXMLNode.InnerText = valueName;
                        }
                        keyXMLNode.AppendChild(subKeyXMLNode);
                    }
                    rootNode.AppendChild(keyXMLNode);
                }
                else
                {
                    // A scalar value becomes the element's text, with booleans normalized as
                    // above.
                    if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                    {
                        keyXMLNode.InnerText = valueName.ToLower();
                    }
                    else
                    {
                        keyXMLNode.InnerText = valueName;
                    }
                    rootNode.AppendChild(keyXMLNode);
                }

                // conditional check: if the end of the list
                if (valueNode.NextSibling == null)
                {
                    break;
                }
            }
            // The output path is the plist's folder (everything up to and including the last
            // backslash) plus the model name plus .xml. For example, C:\d\x.plist with PanorModel
            // gives C:\d\PanorModel.xml. A path with no backslash gives LastIndexOf -1 and an
            // empty prefix, so the file lands in the current directory.
            string filePath = plistFileName.Substring(0, plistFileName.LastIndexOf("\\") + 1);
            filePath += modelName;
            filePath += ".xml";
            newXMLdoc.Save(filePath);

            // Closing the reader releases its hold on the decoded copy, which lets that copy be
            // deleted next.
            xmlRdr.Close();
            // 删除临时创建的exfc文件
            if (File.Exists(unEncryptExfc))
            {
                File.Delete(unEncryptExfc);
            }
            return filePath;
        }

        /// <summary>
        /// 通知标准XML的AnimationArray节点
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueNode"></param>
        /// <param name="newXMLdoc"></param>
        /// <returns></returns>
        public static XmlNode ParseAnimationArray(string keyName, XmlNode valueNode, XmlDocument newXMLdoc)
        {
            // Builds an element named keyName that holds one AnimationModel per dict in the array,
            // each with one child per key/value pair. Key prefixing and boolean lower-casing match
            // ConvertPlistToStdXML, and the caller appends the result to its root.
            XmlNode keyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
            foreach (XmlNode animationDict in valueNode.ChildNodes)
            {
                XmlNode animationNode = newXMLdoc.CreateNode(XmlNodeType.Element, "AnimationModel", "");
                keyXMLNode.AppendChild(animationNode);
                // Pair count is ChildNodes.Count / 2, so an odd trailing child is ignored.
                for (int i = 0; i < animationDict.ChildNodes.Count / 2; i++)
                {
                    XmlNode subKeyNode = animationDict.ChildNodes[2 * i];
                    XmlNode subValueNode = subKeyNode.NextSibling;

                    string subKey = subKeyNode.InnerText;
                    String subValue = subValueNode.InnerText;
                    if (char.IsNumber(subKey[0]))
                        subKey = subKey.Insert(0, "_");
                    XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, subKey, "");
                    if (subValue.ToLower() == "false" || subValue.ToLower() == "true")
                    {
                        subKeyXMLNode.InnerText = subValue.ToLower();
                    }
                    else
                    {
                        subKeyXMLNode.InnerText = subValue;
                    }
                    animationNode.AppendChild(subKeyXMLNode);
                }
            }
            return keyXMLNode;
        }

        /// <summary>
        /// 通知标准XML的HotAreaList节点
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="valueNode"></param>
        /// <param name="newXMLdoc"></param>
        /// <returns></returns>
        public static XmlNode ParseHotAreaList(string keyName, XmlNode valueNode, XmlDocument newXMLdoc)
        {
            // Same shape as ParseAnimationArray, but each dict in the array becomes a HotAreaModel
            // element. The caller appends the returned element.
            XmlNode keyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
            foreach (XmlNode hotAreaDict in valueNode.ChildNodes)
            {
                XmlNode hotAreaNode = newXMLdoc.CreateNode(XmlNodeType.Element, "HotAreaModel", "");
                keyXMLNode.AppendChild(hotAreaNode);
                for (int i = 0; i < hotAreaDict.ChildNodes.Count / 2; i++)
                {
                    XmlNode subKeyNode = hotAreaDict.ChildNodes[2 * i];
                    XmlNode subValueNode = subKeyNode.NextSibling;

                    string subKey = subKeyNode.InnerText;
                    String subValue = subValueNode.InnerText;
                    if (char.IsNumber(subKey[0]))
                        subKey = subKey.Insert(0, "_");
                    XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, subKey, "");
                    if (subValue.ToLower() == "false" || subValue.ToLower() == "true")
                    {
                        subKeyXMLNode.InnerText = subValue.ToLower();
                    }
                    else
                    {
                        subKeyXMLNode.InnerText = subValue;
                    }
                    hotAreaNode.AppendChild(subKeyXMLNode);
                }
            }
            return keyXMLNode;
        }

        /// <summary>
        /// 从Plist构建模型对象
        /// </summary>
        /// <param name="plistFilePath">Plist文件路径</param>
        /// <returns></returns>
        public static object GenerateModelObj(string plistFilePath)
        {
            // Convert Plist to standard xml
            string stdXMLStr = ConvertPlistToStdXML(plistFilePath);
            // Decoding left no file: no model.
            if (stdXMLStr == string.Empty)
            {
                return null;
            }

            // Get model class name
            int index = stdXMLStr.LastIndexOf('\\');
            // Takes the file name without .xml, because Length - index - 5 is the name length
            // minus four extension characters. For C:\d\PanorModel.xml (length 19, last backslash
            // at 4) this is Substring(5, 10), which gives PanorModel.
            string nameProp = stdXMLStr.Substring(index + 1, stdXMLStr.Length - index - 5);

            // convert component name to model name and add model name space
            string comptName = string.Empty;
            // For example, PanorModel maps to Panor.PanorModel, which becomes
            // CustomControls.Panor.PanorModel with a trailing comma ready for the assembly name.
            ComptToModelNameMap.TryGetValue(nameProp, out comptName);
            nameProp = "CustomControls." + comptName + ",";

            // add assembly signature
            Assembly assy = Assembly.Load("CustomControls");
            // Appending the assembly's full display name gives an assembly-qualified type name, so
            // Type.GetType looks the class up in the CustomControls assembly loaded just above.
            string compClassName = nameProp + assy.FullName;

            Type modelClassType = Type.GetType(compClassName);
            XmlSerializer formatter = new XmlSerializer(modelClassType);
            // On both paths below the stream is closed before the XML file is deleted, since the
            // file cannot be removed while this stream holds it open.
            FileStream xmlStream = new FileStream(stdXMLStr, FileMode.Open, FileAccess.Read);
            try
            {
                object model = formatter.Deserialize(xmlStream);
                xmlStream.Close();
                File.Delete(stdXMLStr);
                return model;
            }
            catch (Exception e)
            {
                // On any deserialization failure the user sees a warning box with the plist path
                // and the exception message, the intermediate XML is deleted, and null is
                // returned, just as for a failed decode.
                xmlStream.Close();
                string msg = "解析plist文件时发生异常,无法构建组件对象.程序即将关闭.\r\n\r\n文件:" + plistFilePath + "\r\n\r\n错误:" + e.Message;
                MessageBox.Show(msg, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                File.Delete(stdXMLStr);
                return null;
            }
        }

        /// <summary>
        /// 获取Plist的组件类型
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public static string GetControlType(string filePath)
        {
            // Plist is used through dynamic, so its Function_Type member is resolved at run time
            // and then cast to string.
            dynamic plistHandler = null;
            string unEncryptExfc = filePath + ".exfc";
            if (ControlHelper.ExtendModel.EncryptedExfc)
            {
                // If decoding leaves no file, plistHandler stays null and the method returns an
                // empty string. In the unencrypted case the plist itself must exist for the same
                // reason.
                EnDecode.ExfcDecode(filePath, unEncryptExfc, ControlHelper.ExtendModel.EncryptedExfc);
                if (File.Exists(unEncryptExfc))
                {
                    plistHandler = new MainFrame.Service.Plist(unEncryptExfc);
                }
            }
            else if (File.Exists(filePath))
            {
                plistHandler = new MainFrame.Service.Plist(filePath);
            }
            string funcType = plistHandler == null ? string.Empty : (string)plistHandler.Function_Type;
            // 删除临时创建的exfc文件
            if (File.Exists(unEncryptExfc))
            {
                File.Delete(unEncryptExfc);
            }
            return funcType;
        }

        /// <summary>
        ///  将plist文件转换为标准XML
        /// </summary>
        /// <param name="plistFileName">plist文件名，包含路径</param>
        /// <returns>生成的XML文件路径</returns>
        public static string ConvertPlistToStdXMLForPopup(string plistFileName)
        {
            // 如果exfc文件被加密
            bool excfEncrypt = ControlHelper.ExtendModel.EncryptedExfc;
            // Same pipeline as ConvertPlistToStdXML, with the same temporary .exfc copy, reader
            // settings, Function_Type root and output path. The differences are the ICOModel item
            // name for generic arrays and the handling of arrays nested inside dict values.
            string excfTempFile = plistFileName + ".exfc";
            // 如果解密成功
            if (excfEncrypt)
            {
                EnDecode.ExfcDecode(plistFileName, excfTempFile, excfEncrypt);
                if (!File.Exists(excfTempFile))
                {
                    return string.Empty;
                }
            }

            XmlDocument newXMLdoc = new XmlDocument();
            XmlDeclaration decNode = newXMLdoc.CreateXmlDeclaration("1.0", "UTF-8", null);
            newXMLdoc.AppendChild(decNode);

            //ignore white space when loading
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = true;
            xmlReaderSettings.IgnoreProcessingInstructions = true;
            xmlReaderSettings.IgnoreWhitespace = true;
            xmlReaderSettings.ProhibitDtd = true;

            XmlReader xmlRdr = null;
            if (excfEncrypt)
            {
                xmlRdr = XmlReader.Create(excfTempFile, xmlReaderSettings);
            }
            else
            {
                xmlRdr = XmlReader.Create(plistFileName, xmlReaderSettings);
            }

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(xmlRdr);

            XmlNode xmlRootNode = xmlDoc.DocumentElement;
            XmlNode dictNode = xmlRootNode.FirstChild;

            string keyName, valueName;
            XmlNode keyNode = dictNode.FirstChild;
            XmlNode valueNode = keyNode.NextSibling;
            keyName = keyNode.InnerText;
            valueName = valueNode.InnerText;

            string modelName = string.Empty;
            string functionType = string.Empty;
            XmlElement rootNode = null;
            if (keyName == "Function_Type")
            {
                functionType = valueName;
                // 转换组件名字为对应模型名字
                ComptToModelMap.TryGetValue(functionType, out modelName);
                // write the root node
                rootNode = newXMLdoc.CreateElement(modelName);
                newXMLdoc.AppendChild(rootNode);
                // Function_Type node
                XmlNode functionNode = newXMLdoc.CreateNode(XmlNodeType.Element, "Function_Type", "");
                functionNode.InnerText = functionType;
                rootNode.AppendChild(functionNode);
            }

            // convert the remaining <key .../>element-name and <value .../>element-value
            // pair into XML elements
            while (true)
            {
                //first step: get next Key-Value pair
                keyNode = valueNode.NextSibling;
                valueNode = keyNode.NextSibling;

                //second step: build conrresponding X-T
                keyName = keyNode.InnerText;
                valueName = valueNode.InnerText;

                if (char.IsNumber(keyName[0]))
                    keyName = keyName.Insert(0, "_");
                XmlNode keyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");

                if (valueNode.Name == "array")
                {
                    if (keyName == "Animation_Array")
                    {
                        keyXMLNode = ParseAnimationArray(keyName, valueNode, newXMLdoc);
                        rootNode.AppendChild(keyXMLNode);
                    }
                    else if (keyName == "Hot_Area_List")
                    {
                        keyXMLNode = ParseHotAreaList(keyName, valueNode, newXMLdoc);
                        rootNode.AppendChild(keyXMLNode);
                    }
                    else
                    {
                        foreach (XmlNode icoNode in valueNode.ChildNodes)
                        {
                            // Generic array items become ICOModel elements, the element name for
                            // the ICOModel class in the Popup namespace.
                            XmlNode icoElemNode = newXMLdoc.CreateNode(XmlNodeType.Element, "ICOModel", "");
                            keyXMLNode.AppendChild(icoElemNode);
                            for (int i = 0; i < icoNode.ChildNodes.Count / 2; i++)
                            {
                                XmlNode subKeyNode = icoNode.ChildNodes[2 * i];
                                XmlNode subValueNode = subKeyNode.NextSibling;

                                keyName = subKeyNode.InnerText;
                                valueName = subValueNode.InnerText;
                                if (char.IsNumber(keyName[0]))
                                    keyName = keyName.Insert(0, "_");
                                XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                                if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                                {
                                    subKeyXMLNode.InnerText = valueName.ToLower();
                                }
                                else
                                {
                                    subKeyXMLNode.InnerText = valueName;
                                }
                                icoElemNode.AppendChild(subKeyXMLNode);
                            }
                        }
                        rootNode.AppendChild(keyXMLNode);
                    }
                }
                else if (valueNode.Name == "dict")
                {
                    for (int i = 0; i < valueNode.ChildNodes.Count / 2; i++)
                    {
                        XmlNode subKeyNode = valueNode.ChildNodes[2 * i];
                        XmlNode subValueNode = subKeyNode.NextSibling;

                        keyName = subKeyNode.InnerText;
                        valueName = subValueNode.InnerText;
                        // Inside a dict value, an array value becomes an element named by its key
                        // that holds one StatusModel per dict in the array.
                        if (subValueNode.Name == "array")
                        {
                            XmlNode statusDictNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                            keyXMLNode.AppendChild(statusDictNode);
                            foreach (XmlNode statusDict in subValueNode.ChildNodes)
                            {
                                XmlNode subArrayElemNode = newXMLdoc.CreateNode(XmlNodeType.Element, "StatusModel", "");
                                statusDictNode.AppendChild(subArrayElemNode);
                                for (int k = 0; k < statusDict.ChildNodes.Count / 2; k++)
                                {
                                    // This reuses the outer loop's subKeyNode and subValueNode.
                                    // The outer loop reads them again from
                                    // valueNode.ChildNodes[2*i] on each pass, so its position is
                                    // unaffected.
                                    subKeyNode = statusDict.ChildNodes[2 * k];
                                    subValueNode = subKeyNode.NextSibling;

                                    keyName = subKeyNode.InnerText;
                                    valueName = subValueNode.InnerText;

                                    if (subValueNode.Name == "array")
                                    {
                                        // An array inside a status entry becomes an element named
                                        // by its key that holds one ObjectModel per dict, each
                                        // with one child per pair.
                                        XmlNode subSubArrayElemNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                                        subArrayElemNode.AppendChild(subSubArrayElemNode);
                                        foreach (XmlNode elem in subValueNode.ChildNodes)
                                        {
                                            XmlNode objModelNode = newXMLdoc.CreateNode(XmlNodeType.Element, "ObjectModel", "");
                                            subSubArrayElemNode.AppendChild(objModelNode);
                                            for (int j = 0; j < elem.ChildNodes.Count / 2; j++)
                                            {
                                                XmlNode _subKeyNode = elem.ChildNodes[2 * j];
                                                XmlNode _subValueNode = _subKeyNode.NextSibling;

                                                keyName = _subKeyNode.InnerText;
                                                valueName = _subValueNode.InnerText;
                                                if (char.IsNumber(keyName[0]))
                                                    keyName = keyName.Insert(0, "_");
                                                XmlNode subArraySubKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                                                if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                                                {
                                                    subArraySubKeyXMLNode.InnerText = valueName.ToLower();
                                                }
                                                else
                                                {
                                                    subArraySubKeyXMLNode.InnerText = valueName;
                                                }
                                                objModelNode.AppendChild(subArraySubKeyXMLNode);
                                            }
                                        }
                                        // continue skips the scalar handling below, so the array
                                        // key gets no text element of its own.
                                        continue;
                                    }

                                    if (char.IsNumber(keyName[0]))
                                        keyName = keyName.Insert(0, "_");
                                    XmlNode subArraySubKeyNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                                    if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                                    {
                                        subArraySubKeyNode.InnerText = valueName.ToLower();
                                    }
                                    else
                                    {
                                        subArraySubKeyNode.InnerText = valueName;
                                    }
                                    subArrayElemNode.AppendChild(subArraySubKeyNode);

                                    // Appending a node that is already a child moves it to the
                                    // end. subArrayElemNode was appended when it was created and
                                    // is still the last child, so the order stays the same.
                                    statusDictNode.AppendChild(subArrayElemNode);
                                }
                            }
                            // continue skips the scalar text for this key, because its content is
                            // the StatusModel list already appended.
                            continue;
                        }

                        if (char.IsNumber(keyName[0]))
                            keyName = keyName.Insert(0, "_");
                        XmlNode subKeyXMLNode = newXMLdoc.CreateNode(XmlNodeType.Element, keyName, "");
                        if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                        {
                            subKeyXMLNode.InnerText = valueName.ToLower();
                        }
                        else
                        {
                            subKeyXMLNode.InnerText = valueName;
                        }
                        keyXMLNode.AppendChild(subKeyXMLNode);
                    }
                    rootNode.AppendChild(keyXMLNode);
                }
                else
                {
                    if (valueName.ToLower() == "false" || valueName.ToLower() == "true")
                    {
                        keyXMLNode.InnerText = valueName.ToLower();
                    }
                    else
                    {
                        keyXMLNode.InnerText = valueName;
                    }
                    rootNode.AppendChild(keyXMLNode);
                }
                // conditional check: if the end of the list
                if (valueNode.NextSibling == null)
                {
                    break;
                }
            }
            string filePath = plistFileName.Substring(0, plistFileName.LastIndexOf("\\") + 1);
            filePath = string.Concat(filePath, modelName, ".xml");
            newXMLdoc.Save(filePath);

            // The reader is closed before the decoded copy is deleted, so the file is no longer
            // held open.
            xmlRdr.Close();
            // 删除临时创建的exfc文件
            if (File.Exists(excfTempFile))
            {
                File.Delete(excfTempFile);
            }
            return filePath;
        }

        /// <summary>
        /// 从Plist构建模型对象
        /// </summary>
        /// <param name="plistFilePath">Plist文件路径</param>
        /// <returns></returns>
        public static object GenerateModelObjForPopup(string plistFilePath)
        {
            // Convert Plist to standard xml
            string stdXMLStr = ConvertPlistToStdXMLForPopup(plistFilePath);
            // Decoding left no file: no model.
            if (stdXMLStr == string.Empty)
            {
                return null;
            }

            // Get model class name
            int index = stdXMLStr.LastIndexOf('\\');
            // Same name extraction as GenerateModelObj: the file name minus .xml, e.g. PopupModel.
            string nameProp = stdXMLStr.Substring(index + 1, stdXMLStr.Length - index - 5);

            // convert component name to model name and add model name space
            string comptName = string.Empty;
            ComptToModelNameMap.TryGetValue(nameProp, out comptName);
            nameProp = string.Concat("CustomControls.", comptName, ",");

            // add assembly signature
            Assembly assy = Assembly.Load("CustomControls");
            string compClassName = string.Concat(nameProp, assy.FullName);

            Type modelClassType = Type.GetType(compClassName);
            XmlSerializer formatter = new XmlSerializer(modelClassType);
            // As in GenerateModelObj, the stream is closed before the XML is deleted on success
            // and on failure, and a failure shows the same warning and returns null.
            FileStream xmlStream = new FileStream(stdXMLStr, FileMode.Open, FileAccess.Read);
            try
            {
                object model = formatter.Deserialize(xmlStream);
                xmlStream.Close();
                File.Delete(stdXMLStr);
                return model;
            }
            catch (Exception e)
            {
                xmlStream.Close();
                string msg = string.Concat("解析plist文件时发生异常,无法构建组件对象.程序即将关闭.\r\n\r\n文件:", plistFilePath, "\r\n\r\n错误:", e.Message);
                MessageBox.Show(msg, "错误信息", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                File.Delete(stdXMLStr);
                return null;
            }
        }
    }
}
