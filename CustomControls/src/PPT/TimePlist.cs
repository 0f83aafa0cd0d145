/*
 * Reads an XML property list into this dictionary. Load parses the file with DTDs ignored and no
 * resolver, takes the children of the top-level dict, and Parse reads them as key and value pairs.
 * ParseValue turns each value element into a string, int, float, bool, nested TimePlist or list of
 * objects, recursing through Parse and ParseArray.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace CustomControls.PPT
{
    class TimePlist : Dictionary<string, object>
    {
        public TimePlist() { }

        public TimePlist(string file)
        {
            Load(file);
        }

        public void Load(string file)
        {
            // Clearing first makes a reload replace the entries rather than merge them.
            Clear();
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Ignore;
            settings.XmlResolver = null;
            XDocument doc;
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                doc = XDocument.Load(reader);
            }

            var plist = doc.Element("plist");
            var rootNode = plist.Elements("dict").Elements();

            Parse(this, rootNode);
        }

        private void Parse(TimePlist dict, IEnumerable<XElement> elements)
        {
            // Children alternate key and value, so a key element holding a followed by an integer
            // element holding 1 sets this["a"] = 1. A failing pair, such as a trailing key with no
            // value or an unsupported type, is skipped by the catch, and a repeated key keeps the
            // later value.
            for (int i = 0; i < elements.Count(); i += 2)
            {
                try
                {
                    var keyNode = elements.ElementAt(i);
                    var valueNode = elements.ElementAt(i + 1);

                    dict[keyNode.Value] = ParseValue(valueNode);
                }
                catch(Exception ex) { }
            }
        }

        private List<object> ParseArray(IEnumerable<XElement> elements)
        {
            List<object> array = new List<object>();

            foreach (var element in elements)
            {
                array.Add(ParseValue(element));
            }

            return array;
        }
        private object ParseValue(XElement val)
        {
            // Names match case-sensitively. Date, data and any other element throw, and inside an
            // array that drops the whole enclosing pair.
            switch (val.Name.ToString())
            {
                case "string":
                    return val.Value;
                case "integer":
                    // Int32.Parse follows the current culture's number format; a real is read in
                    // the invariant culture, as plists write it.
                    return Int32.Parse(val.Value);
                case "real":
                    return Single.Parse(val.Value, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "dict":
                    var dict = new TimePlist();
                    Parse(dict, val.Elements());
                    return dict;
                case "array":
                    return ParseArray(val.Elements());
                default:
                    throw new ArgumentException("Unsupported");
            }
        }
    }
}
