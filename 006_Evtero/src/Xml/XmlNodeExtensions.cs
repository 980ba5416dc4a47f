/*
 * Convenience readers for XmlNode: a flattening Elements over many nodes, and typed attribute
 * reads that fall back to a default when the attribute is missing or does not parse.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Evtero.Xml
{
    public static class XmlNodeExtensions
    {
        public static IEnumerable<XmlNode> Elements(this IEnumerable<XmlNode> elts, string name)
        {
            return elts.SelectMany(e => e.Elements(name));
        }

        /// <summary>
        /// A missing attribute gives null, which TryParse rejects, so the default is returned.
        /// Parsing uses the current culture.
        /// </summary>
        public static int ReadAttributeAsInt32(this XmlNode node, string name, int defaultValue = 0)
        {
            string attr = node.Attribute(name);
            int res;
            if (int.TryParse(attr, out res))
            {
                return res;
            }
            return defaultValue;
        }

        /// <summary>
        /// Parsing uses the invariant culture, so the decimal separator is a dot on every device.
        /// </summary>
        public static float ReadAttributeAsFloat(this XmlNode node, string name, float defaultValue = 0.0f)
        {
            string attr = node.Attribute(name);
            float res;
            // Thousands separators are accepted, so "1,234.5" reads as 1234.5.
            if (float.TryParse(attr, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out res))
            {
                return res;
            }
            return defaultValue;
        }

        public static string ReadAttributeAsString(this XmlNode node, string name)
        {
            return node.Attribute(name);
        }
    }
}
