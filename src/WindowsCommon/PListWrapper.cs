/*
 * Turns an XML property list file in the application's folder into nested dictionaries, lists and
 * primitive values, then serves top-level entries by key. Load parses the first child of the
 * document root recursively through parseElement and replaces root, so the indexer throws
 * KeyNotFoundException for every key until a Load succeeds.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace WindowsCommon
{
    // reads an XML property list: dict -> Dictionary<String, Object>, array -> List<Object>, integer -> int, real -> float, true/false -> bool, string -> String
    public class PListWrapper
    {
        private Dictionary<String, Object> root = new Dictionary<String, Object>();

        public Object this[String key]
        {
            get { return root[key]; }
        }

        // path is relative to the application's folder
        public void Load(String path)
        {
            XDocument document = XDocument.Load(Path.Combine(AppContext.BaseDirectory, path));
            // root is only replaced after parsing succeeds, so a failed Load keeps the previous
            // contents; a non-dict first element throws InvalidCastException.
            root = (Dictionary<String, Object>)parseElement(document.Root.Elements().First());
        }

        private Object parseElement(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "dict":
                    var dictionary = new Dictionary<String, Object>();
                    var children = element.Elements().ToList();
                    // children alternate key and value, so 3 children give one pair and the
                    // trailing key is dropped; a repeated key keeps its last value.
                    for (int i = 0; i + 1 < children.Count; i += 2)
                    {
                        dictionary[children[i].Value] = parseElement(children[i + 1]);
                    }
                    return dictionary;
                case "array":
                    return element.Elements().Select(parseElement).ToList();
                case "integer":
                    return int.Parse(element.Value, CultureInfo.InvariantCulture);
                case "real":
                    // invariant culture keeps "." as the decimal separator on any system locale.
                    return float.Parse(element.Value, CultureInfo.InvariantCulture);
                case "true":
                    return true;
                case "false":
                    return false;
                case "string":
                    return element.Value;
            }

            // any other tag aborts the whole Load.
            throw new FormatException("PListWrapper: unsupported element " + element.Name.LocalName);
        }
    }
}
