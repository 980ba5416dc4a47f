/*
 * Assembles GLSL sources from embedded resources: every capability becomes a "#define" line, and
 * the same block is prepended to both the vertex and the fragment source.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using Evtero.Utils;

namespace Evtero.Internal.OpenGL
{
    public class ShaderSourceProvider
    {
        private const string ShaderFolder = "ShaderSource.GLSL";
        private const string DefineString = "#define ";

        private readonly EmbeddedResource _embeddedResource = new EmbeddedResource(ShaderFolder);
        /// <summary>
        /// Both builders are reused by every call, so one instance must not serve concurrent calls.
        /// </summary>
        private readonly StringBuilder _stringBuilder = new StringBuilder(1024);
        private readonly StringBuilder _stringBuilder2 = new StringBuilder(1024);

        public ShaderSources GetShaderSources(string vertexSourceName, string fragmentSourceName, IReadOnlyList<string> capsList)
        {
            // Example: caps holding SATURATION put "#define SATURATION" and a newline before each
            // file's text; an empty list leaves both sources as read.
            _stringBuilder.Clear();
            _stringBuilder2.Clear();
            for (int i = 0; i < capsList.Count; i++)
            {
                _stringBuilder.Append(DefineString);
                _stringBuilder.AppendLine(capsList[i]);
            }

            _stringBuilder2.Append(_stringBuilder);
            var vertexSource = _stringBuilder2.Append(ReadShaderSourceFromFile(vertexSourceName)).ToString();
            _stringBuilder2.Clear();
            _stringBuilder2.Append(_stringBuilder);

            var fragmentSource = _stringBuilder2.Append(ReadShaderSourceFromFile(fragmentSourceName)).ToString();
            return new ShaderSources
            {
                VertexShaderSource = vertexSource,
                FragmentShaderSource = fragmentSource
            };
        }


        private string ReadShaderSourceFromFile(string fileName)
        {
            string result;
            // The stream and reader are disposed even if reading throws.
            using (var stream = _embeddedResource.Open(fileName))
            using (var streamReader = new StreamReader(stream))
            {
                result = streamReader.ReadToEnd();
            }
            return result;
        }
    }
}
