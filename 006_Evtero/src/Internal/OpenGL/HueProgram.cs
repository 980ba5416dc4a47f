/*
 * Drives a color-effect shader that takes a 3x3 hue matrix. After linking,
 * InitializeUniformLocations finds the "hue" uniform, and each set of Hue rebuilds the matrix and
 * uploads it. Capabilities adds HUE after the base class's entries.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class HueProgram : OpenGl20BaseProgram, IHueProgram
    {
        private int _mtxLocation;
        /// <summary>
        /// Scratch 3x3 buffer that every set of Hue overwrites in full before the upload.
        /// </summary>
        private readonly float[] _matrix = new float[9];

        public HueProgram(OpenGlAbstractGraphicsDevice device, ulong defines) : base(device, defines)
        {
        }

        protected override void InitializeUniformLocations()
        {
            _mtxLocation = GL.GetUniformLocation(Id, "hue");
            base.InitializeUniformLocations();
        }

        public override void Capabilities(List<string> capsList)
        {
            base.Capabilities(capsList);
            capsList.Add("HUE");
        }

        public float Hue
        {
            set
            {
                // The third argument is held at 1 here; SetColorParams in OpenGl20DefaultProgram
                // passes saturation in that place.
                Graphics.Hue.CreateHueTransformFlashColorSpace(_matrix, value, 1f);
                GL.UniformMatrix3(_mtxLocation, 1, false, _matrix);
            }
        }

        public override string FragmentProgramName { get { return "EffectsShader.glsl"; } }
    }
}
