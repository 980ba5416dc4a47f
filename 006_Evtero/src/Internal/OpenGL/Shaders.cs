/*
 * Compiles one GL shader object from source text in the constructor: create, attach the source,
 * compile, log any info-log text, then check the compile status. If compilation failed, it deletes
 * the object and throws. When disposing, it deletes the shader and sets the id to -1 so later
 * calls skip the deletion. The two subclasses only fix the shader stage.
 */
using System;
using System.Text;
using OpenTK.Graphics.ES20;
using Evtero.Dev;

namespace Evtero.Internal.OpenGL
{
    internal abstract class AbstractOpenGlShader : Disposable
    {
        private int _id;

        public int Id { get { return _id; } }

        protected AbstractOpenGlShader(string src, ShaderType type)
        {
            _id = GL.CreateShader(type);

            OpenGlHelper.ShaderSource(_id, src);

            GL.CompileShader(_id);

            int loglength;
            GL.GetShader(_id, ShaderParameter.InfoLogLength, out loglength);
            // The log is written whenever it is non-empty, so warnings from a successful compile
            // are logged too.
            if (loglength > 0)
            {
                StringBuilder loginfo = new StringBuilder(loglength);
                GL.GetShaderInfoLog(_id, loglength, out loglength, loginfo);
                Log.WriteLine("Shader compile log:\n{0}", loginfo);
            }

            int compiled;
            GL.GetShader(_id, ShaderParameter.CompileStatus, out compiled);
            if (compiled == 0)
            {
                GL.DeleteShader(_id);
                throw new Exception("Failed to create shader");
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _id > -1)
            {
                GL.DeleteShader(_id);
                _id = -1;
            }
        }
    }

    internal class VertexShader : AbstractOpenGlShader
    {
        public VertexShader(string src) : base(src, ShaderType.VertexShader)
        { 
        }
    }

    internal class FragmentShader : AbstractOpenGlShader
    {
        public FragmentShader(string src) : base(src, ShaderType.FragmentShader)
        {
        }
    }
}
