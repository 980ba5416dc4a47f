using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ScalarStyle = YamlDotNet.Core.ScalarStyle;
using YamlDotNet.RepresentationModel;

namespace DynamicConfig
{
    /// <summary>
    /// Holds every mapping of the document under its colon-joined path, so "payments" and
    /// "payments:disabled" are both keys. Plain scalars in lists and maps come back typed (bool,
    /// int, long, double, string); a scalar read as T is parsed from its text.
    /// </summary>
    internal class YamlDynamicConfig : IDynamicConfig
    {
        private const char Separator = ':';

        private readonly YamlMappingNode _root;

        private Dictionary<string, YamlNode> _values = new Dictionary<string, YamlNode>();

        public YamlDynamicConfig(YamlMappingNode root)
        {
            _root = root;
        }

        public IEnumerable<string> AllKeys
        {
            get { return _values.Keys; }
        }

        public void Build(DynamicConfigOptions options)
        {
            var all = new Dictionary<string, YamlNode>();
            if (_root != null)
            {
                Flatten(_root, null, all);
            }

            var overrides = new List<string>();
            if (_root != null && options.AppVersion != null && options.VersionComparer != null)
            {
                foreach (var key in _root.Children.Keys.OfType<YamlScalarNode>().Select(k => k.Value))
                {
                    Version version;
                    if (Version.TryParse(key, out version) && options.VersionComparer.Compare(version, options.AppVersion) == 0)
                    {
                        overrides.Add(key);
                    }
                }
            }
            if (options.Prefixes != null)
            {
                overrides.AddRange(options.Prefixes.Reverse());
            }

            var values = new Dictionary<string, YamlNode>(all);
            foreach (var section in overrides)
            {
                var start = section + Separator;
                foreach (var pair in all.Where(p => p.Key.StartsWith(start, StringComparison.Ordinal)))
                {
                    values[pair.Key.Substring(start.Length)] = pair.Value;
                }
            }
            _values = values;
        }

        public T Get<T>(string keyPath)
        {
            YamlNode node;
            if (!_values.TryGetValue(keyPath, out node))
            {
                throw new KeyNotFoundException(string.Format("Dynamic config has no key '{0}'", keyPath));
            }

            object value;
            if (!TryConvert(node, typeof(T), out value))
            {
                throw new InvalidCastException(string.Format("Dynamic config key '{0}' is not a {1}", keyPath, typeof(T).Name));
            }
            return (T)value;
        }

        public bool TryGet<T>(string keyPath, out T value)
        {
            YamlNode node;
            object result;
            if (_values.TryGetValue(keyPath, out node) && TryConvert(node, typeof(T), out result))
            {
                value = (T)result;
                return true;
            }

            value = default(T);
            return false;
        }

        private static void Flatten(YamlMappingNode mapping, string path, Dictionary<string, YamlNode> values)
        {
            foreach (var child in mapping.Children)
            {
                var key = child.Key as YamlScalarNode;
                if (key == null)
                {
                    continue;
                }

                var childPath = path == null ? key.Value : path + Separator + key.Value;
                values[childPath] = child.Value;

                var childMapping = child.Value as YamlMappingNode;
                if (childMapping != null)
                {
                    Flatten(childMapping, childPath, values);
                }
            }
        }

        private static bool TryConvert(YamlNode node, Type type, out object value)
        {
            var scalar = node as YamlScalarNode;
            if (scalar != null && type == typeof(string))
            {
                value = IsNull(scalar) ? null : scalar.Value;
                return true;
            }

            if (scalar != null && !IsNull(scalar) && (type.IsPrimitive || type.IsEnum || type == typeof(decimal)))
            {
                try
                {
                    value = type.IsEnum
                        ? Enum.Parse(type, scalar.Value, true)
                        : Convert.ChangeType(scalar.Value, type, CultureInfo.InvariantCulture);
                    return true;
                }
                catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException || e is InvalidCastException)
                {
                }
            }

            value = ToObject(node);
            if (value != null && type.IsInstanceOfType(value))
            {
                return true;
            }

            value = null;
            return false;
        }

        private static object ToObject(YamlNode node)
        {
            var sequence = node as YamlSequenceNode;
            if (sequence != null)
            {
                return sequence.Children.Select(ToObject).ToList();
            }

            var mapping = node as YamlMappingNode;
            if (mapping != null)
            {
                var map = new Dictionary<object, object>();
                foreach (var child in mapping.Children)
                {
                    var key = child.Key as YamlScalarNode;
                    if (key != null)
                    {
                        map[key.Value] = ToObject(child.Value);
                    }
                }
                return map;
            }

            var scalar = (YamlScalarNode)node;
            if (scalar.Style != ScalarStyle.Plain)
            {
                return scalar.Value;
            }
            if (IsNull(scalar))
            {
                return null;
            }

            bool boolValue;
            int intValue;
            long longValue;
            double doubleValue;
            if (bool.TryParse(scalar.Value, out boolValue))
            {
                return boolValue;
            }
            if (int.TryParse(scalar.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out intValue))
            {
                return intValue;
            }
            if (long.TryParse(scalar.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out longValue))
            {
                return longValue;
            }
            if (double.TryParse(scalar.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out doubleValue))
            {
                return doubleValue;
            }
            return scalar.Value;
        }

        private static bool IsNull(YamlScalarNode scalar)
        {
            return scalar.Style == ScalarStyle.Plain &&
                   (string.IsNullOrEmpty(scalar.Value) || scalar.Value == "~" || scalar.Value == "null" || scalar.Value == "Null" || scalar.Value == "NULL");
        }
    }
}
