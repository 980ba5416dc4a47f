/*
 * Wraps the light-map shader pair. Position and texture-coordinate attributes are bound to fixed
 * locations 0 and 1. Uniform locations are looked up after linking, and SetParameters then pushes
 * a center, spot size, inverse length and width, two colors and a blur value into them. The static
 * Locations table tells callers which attribute location each vertex element feeds. Only
 * per-vertex position and texture coordinate have one; every other entry is InvalidValue.
 * Capabilities turns the three blur-radius bits of Defines into R1, R2 and R3.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class LightMapProgram : OpenGlShaderProgram, ILightMapProgram
    {
        private const int VPos = 0;
        private const int VTex = 1;
        private int _cm;
        private int _lcenter;
        private int _linvLength;
        private int _ldiffuseColor;
        private int _lambientColor;
        private int _linvWidth;
        private int _lblurDepth,_lspotSize;

        /// <summary>
        /// Builds a table indexed first by vertex slot and then by element usage. Row 0 holds 3
        /// usages and row 1 holds 5, and nothing in row 1 is fed by this program.
        /// </summary>
        private static int[][] GetLocations()
        {
            var ret = new int[2][];
            ret[0] = new int[3];
            ret[1] = new int[5];
            ret[0][VertexLayout.SlotPos] = VPos;
            ret[0][VertexLayout.SlotTexCoord] = VTex;
            ret[0][VertexLayout.SlotColor] = InvalidValue;
            ret[1][VertexLayout.SlotPos] = InvalidValue;
            ret[1][VertexLayout.SlotTexCoord] = InvalidValue;
            ret[1][VertexLayout.SlotOrigin] = InvalidValue;
            ret[1][VertexLayout.SlotTransform] = InvalidValue;
            ret[1][VertexLayout.SlotColor] = InvalidValue;
            return ret;
        }

        private static readonly int[][] Locations = GetLocations();

        public LightMapProgram(OpenGlAbstractGraphicsDevice device, ulong defines)
            : base(device, defines)
        {
        }

        public override string VertexProgramName { get { return "LightMapVertexShader.glsl"; } }

        public override string FragmentProgramName { get { return "LightMapPixelShader.glsl"; } }

        protected override void InitializeAttributeLocations()
        {
            GL.BindAttribLocation(Id, VPos, "av_Pos");
            GL.BindAttribLocation(Id, VTex, "av_TexCoord");
        }

        /// <summary>
        /// Looks the element up in Locations. A slot above 1, or a usage past its row's length,
        /// throws IndexOutOfRangeException.
        /// </summary>
        public override int VertexElementLocation(Graphics.VertexLayout.VertexElement ve)
        {
            return Locations[ve.Slot][(int)ve.Usage];
        }

        public override void Capabilities(List<string> capsList)
        {
            // Adds no base-class entries. Each of the three blur bits that is set adds its own
            // name, so several can be listed together.
            var lDefines = (Graphics.LightMapProgramDefines)Defines;
            if ((lDefines & Graphics.LightMapProgramDefines.BlurRadius1) != 0) capsList.Add("R1");
            if ((lDefines & Graphics.LightMapProgramDefines.BlurRadius2) != 0) capsList.Add("R2");
            if ((lDefines & Graphics.LightMapProgramDefines.BlurRadius3) != 0) capsList.Add("R3");
        }

        protected override int ProjectionLocation()
        {
            return _cm;
        }

        protected override void InitializeUniformLocations()
        {
            _cm = GL.GetUniformLocation(Id, "uv_Projection");
            _lcenter = GL.GetUniformLocation(Id, "center");
            _linvLength = GL.GetUniformLocation(Id, "invLength");
            _ldiffuseColor = GL.GetUniformLocation(Id, "diffuseColor");
            _lambientColor = GL.GetUniformLocation(Id, "ambientColor");
            _linvWidth = GL.GetUniformLocation(Id, "invWidth");
            _lblurDepth = GL.GetUniformLocation(Id, "blurDepth");
            _lspotSize = GL.GetUniformLocation(Id, "spotSize");

            // Ties sampler us_0 to texture unit 0. Like every glUniform call, this writes to the
            // program currently in use, so this program must be bound when it runs.
            GL.Uniform1(GL.GetUniformLocation(Id, "us_0"), 0);
        }
        
        public void SetParameters(ref LightMapParameters parameters)
        {
            GL.Uniform2(_lcenter, parameters.Center.X, parameters.Center.Y);
            GL.Uniform2(_lspotSize, parameters.SpotSize.X, parameters.SpotSize.Y);
            GL.Uniform1(_linvLength, parameters.InvLength);
            // Both colors are sent with alpha as vec4, unlike LightProgram, which uploads only
            // RGB.
            GL.Uniform4(_ldiffuseColor, parameters.DiffuseColor.R, parameters.DiffuseColor.G, parameters.DiffuseColor.B, parameters.DiffuseColor.A);
            GL.Uniform4(_lambientColor, parameters.AmbientColor.R, parameters.AmbientColor.G, parameters.AmbientColor.B, parameters.AmbientColor.A);
            GL.Uniform1(_linvWidth, parameters.InvWidth);
            // BlurMultiplier is written to the uniform named blurDepth.
            GL.Uniform1(_lblurDepth, parameters.BlurMultiplier);
        }
    }
}
