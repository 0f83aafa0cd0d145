/*
 * Loads an XML property list into nested dictionaries and lists, and serves its top-level entries
 * through dynamic member access. The constructor parses the file and hands the root's dict child
 * to ReadDict, which pairs each key with the element after it and converts that element through
 * ReadValue. ReadValue recurses into dict and array, so the whole tree is built once, up front.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Globalization;
using System.Xml;

namespace MainFrame.Service
{
    /// <summary>
    /// 读取 XML 属性列表（plist）文件。顶层键可作为 dynamic 成员读取，缺少的键读为 null。
    /// dict 为 Dictionary&lt;string, object&gt;，array 为 List&lt;object&gt;，integer 为 long，real 为 double，
    /// true/false 为 bool，date 为 DateTime，data 为 byte[]，string 为 string。
    /// </summary>
    public class Plist : DynamicObject
    {
        public Dictionary<string, object> Values { get; private set; }

        public Plist(string filePath)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Plist files usually carry a DOCTYPE, which the default Prohibit setting would reject
            // with an exception; Ignore skips it, and the null resolver keeps the reader from
            // loading anything the document refers to.
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            XmlDocument doc = new XmlDocument();
            using (XmlReader reader = XmlReader.Create(filePath, settings))
            {
                doc.Load(reader);
            }
            // The indexer gives the root's first child element named dict; a root without one,
            // such as a top-level array, yields an empty Values.
            XmlElement dict = doc.DocumentElement["dict"];
            Values = dict == null ? new Dictionary<string, object>() : ReadDict(dict);
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Returning true even on a miss makes the binder accept the null result instead of
            // raising a binding error.
            Values.TryGetValue(binder.Name, out result);
            return true;
        }

        private static Dictionary<string, object> ReadDict(XmlElement dict)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            string key = null;
            foreach (XmlNode node in dict.ChildNodes)
            {
                XmlElement element = node as XmlElement;
                if (element == null)
                {
                    continue;
                }
                if (element.Name == "key")
                {
                    // A second key before any value replaces the first, so keys a then b followed
                    // by integer 1 store only b = 1; a value with no pending key is dropped, and a
                    // repeated key keeps its last value.
                    key = element.InnerText;
                }
                else if (key != null)
                {
                    values[key] = ReadValue(element);
                    key = null;
                }
            }
            return values;
        }

        private static object ReadValue(XmlElement element)
        {
            switch (element.Name)
            {
                case "dict":
                    return ReadDict(element);
                case "array":
                    List<object> array = new List<object>();
                    foreach (XmlNode node in element.ChildNodes)
                    {
                        if (node is XmlElement)
                        {
                            array.Add(ReadValue((XmlElement)node));
                        }
                    }
                    return array;
                // Invariant culture keeps the dot as the decimal mark whatever the locale; text
                // that is not a number, or an integer beyond long's range, throws and aborts the
                // whole load.
                case "integer":
                    return long.Parse(element.InnerText, CultureInfo.InvariantCulture);
                case "real":
                    return double.Parse(element.InnerText, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "date":
                    return DateTime.Parse(element.InnerText, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                case "data":
                    return Convert.FromBase64String(element.InnerText);
                default:
                    // Strings and any tag not listed above end up as their inner text.
                    return element.InnerText;
            }
        }
    }
}
