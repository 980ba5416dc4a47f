/*
 * Creates shader programs by requested interface type. A table maps each program interface to a
 * constructor of its GL class. CreateProgram builds the instance, collects its capability strings,
 * fetches vertex and fragment sources by the program's names and those capabilities, and links the
 * program before returning it. Lookup uses the exact Type, so any unregistered type, including a
 * concrete class or a derived interface, yields null rather than an exception.
 */
using System;
using System.Collections.Generic;
using Evtero.Graphics;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGlProgramFactory : AbstractProgramFactory
    {
        /// <summary>
        /// Keyed by program interface; each value takes the device and the defines value and
        /// returns an unlinked program.
        /// </summary>
        private readonly Dictionary<Type, Func<OpenGlAbstractGraphicsDevice, ulong, OpenGlShaderProgram>> _funcs;
        private readonly ShaderSourceProvider _shaderSourceProvider;

        public OpenGlProgramFactory(ShaderSourceProvider provider)
        {
            _shaderSourceProvider = provider;
            _funcs = new Dictionary<Type, Func<OpenGlAbstractGraphicsDevice, ulong, OpenGlShaderProgram>>();

            _funcs.Add(typeof(IBaseProgram), (gd, defs) => new OpenGl20BaseProgram(gd, defs));
            _funcs.Add(typeof(IDefaultProgram), (gd, defs) => new OpenGl20DefaultProgram(gd, defs));
            _funcs.Add(typeof(IBrightnessProgram), (gd, defs) => new BrightnessProgram(gd, defs));
            _funcs.Add(typeof(IContrastProgram), (gd, defs) => new ContrastProgram(gd, defs));
            _funcs.Add(typeof(ISaturationProgram), (gd, defs) => new SaturationProgram(gd, defs));
            _funcs.Add(typeof(IHueProgram), (gd, defs) => new HueProgram(gd, defs));
            _funcs.Add(typeof(IBlurProgram), (gd, defs) => new BlurProgram(gd, defs));
            _funcs.Add(typeof(ILightProgram), (gd, defs) => new LightProgram(gd, defs));
            _funcs.Add(typeof(IOcclusionProgram), (gd, defs) => new OcclusionProgram(gd, defs));
            _funcs.Add(typeof(ILightMapProgram), (gd, defs) => new LightMapProgram(gd, defs));
        }

        public override AbstractProgram CreateProgram(IGraphicsDevice device, Type type, ulong defines)
        {
            Func<OpenGlAbstractGraphicsDevice, ulong, OpenGlShaderProgram> func;
            if (_funcs.TryGetValue(type, out func))
            {
                // The device cast throws InvalidCastException for a device that is not an
                // OpenGlAbstractGraphicsDevice.
                OpenGlShaderProgram program = func((OpenGlAbstractGraphicsDevice) device, defines);
                List<string> capabilities = new List<string>();
                // Capabilities must fill the list before GetShaderSources, because the sources are
                // chosen from it, and Link needs those sources.
                program.Capabilities(capabilities);
                ShaderSources sources = _shaderSourceProvider.GetShaderSources(program.VertexProgramName, program.FragmentProgramName, capabilities);
                program.Link(sources);
                return program;
            }
            return null;
        }
    }
}
