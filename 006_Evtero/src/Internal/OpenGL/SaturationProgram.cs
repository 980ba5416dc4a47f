/*
 * Drives the saturation part of the effects fragment shader: it adds SATURATION so the shader is
 * built with that define, and sets the sat and yconv uniforms.
 */
using System;
using System.Collections.Generic;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class SaturationProgram : OpenGl20BaseProgram, Evtero.Graphics.ISaturationProgram
    {
        private int _yconvLocation;
        private int _satLocation;

        public SaturationProgram(OpenGlAbstractGraphicsDevice device, UInt64 defines) 
            : base(device, defines) { }
        
        public float Saturation
        {
            set
            {
                // Luma weights scaled by 1 minus saturation: 0.5 gives 0.1495, 0.2935, 0.057, and
                // 1 gives all zeros. GL.Uniform targets the program in use, so this one must be
                // bound.
                var ysat = 0.299f * (1.0f - value);
                var ygrn = 0.587f * (1.0f - value);
                var yblu = 0.114f * (1.0f - value);
                GL.Uniform1(_satLocation, value);
                GL.Uniform3(_yconvLocation, ysat, ygrn, yblu);
            }
        }

        protected override void InitializeUniformLocations()
        {
            _yconvLocation = GL.GetUniformLocation(Id, "yconv");
            _satLocation = GL.GetUniformLocation(Id, "sat");
            base.InitializeUniformLocations();
        }

        public override void Capabilities(List<string> capsList)
        {
            base.Capabilities(capsList);
            capsList.Add("SATURATION");
        }

        public override string FragmentProgramName { get { return "EffectsShader.glsl"; } }
    }
}
