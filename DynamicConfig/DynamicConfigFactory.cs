using System.IO;
using System.Text;
using YamlDotNet.RepresentationModel;

namespace DynamicConfig
{
    public static class DynamicConfigFactory
    {
        /// <summary>
        /// Parses the YAML document of the stream, which stays open. Malformed YAML throws
        /// YamlException; an empty document gives a config without keys.
        /// </summary>
        public static IDynamicConfig CreateConfig(Stream stream)
        {
            var yaml = new YamlStream();
            using (var reader = new StreamReader(stream, Encoding.UTF8, true, 4096, true))
            {
                yaml.Load(reader);
            }

            var root = yaml.Documents.Count > 0 ? yaml.Documents[0].RootNode as YamlMappingNode : null;
            return new YamlDynamicConfig(root);
        }
    }
}
