/*
 * Opens manifest resources embedded in this library's assembly under a folder-like prefix,
 * throwing when a resource is missing.
 */
using System.IO;
using System.Reflection;

namespace Evtero.Utils
{
    public class EmbeddedResource
    {
        public static readonly Assembly Assembly = typeof (EmbeddedResource).GetTypeInfo().Assembly;
        public static readonly string Name = Assembly.GetName().Name + ".";

        private readonly string _path;

        public EmbeddedResource(string path)
        {
            // Builds the prefix from the assembly name, the path and a dot. For path "Shaders" and
            // file "a.txt", Open asks for "<assembly>.Shaders.a.txt".
            _path = Name  + path +".";
        }

        public Stream Open(string fileName)
        {
            var stream = Assembly.GetManifestResourceStream(_path + fileName);

            // A missing resource is logged before FileNotFoundException is thrown.
            if (stream == null)
            {
                var msg = "Embedded resource " + fileName + "  not found";
                Dev.Log.WriteLine(msg);
                throw new FileNotFoundException(msg);
            }

            return stream;
        }
    }
}
