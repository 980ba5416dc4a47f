/*
 * Wraps the occlusion shader pair. It takes per-vertex position and texture coordinate at
 * attribute locations 0 and 1, and after linking it looks up a projection, a center point and an
 * edge value. SetParameters uploads the center and edge for a draw. The projection location
 * reaches the base class through ProjectionLocation.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class OcclusionProgram : OpenGlShaderProgram, IOcclusionProgram
    {
        private const int VPos = 0;
        private const int VTex = 1;
        private int _cm;
        private int _lcenter;
        private int _ledge;

        /// <summary>
        /// Same shape as the light-map table: only slot 0 position and texture coordinate have
        /// locations. Slot 0 color and every slot 1 entry are InvalidValue.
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

        public OcclusionProgram(OpenGlAbstractGraphicsDevice device, ulong defines)
            : base(device, defines)
        {
        }

        protected override void InitializeAttributeLocations()
        {
            GL.BindAttribLocation(Id, VPos, "av_Pos");
            GL.BindAttribLocation(Id, VTex, "av_TexCoord");
        }

        public override int VertexElementLocation(Graphics.VertexLayout.VertexElement ve)
        {
            return Locations[ve.Slot][(int)ve.Usage];
        }

        /// <summary>
        /// Empty, so this program adds no feature names for any Defines value.
        /// </summary>
        public override void Capabilities(List<string> capsList)
        {
        }

        public override string VertexProgramName { get { return "OcclusionVertexShader.glsl"; } }
        public override string FragmentProgramName { get { return "OcclusionPixelShader.glsl"; } }

        protected override int ProjectionLocation()
        {
            return _cm;
        }

        protected override void InitializeUniformLocations()
        {
            _cm = GL.GetUniformLocation(Id, "uv_Projection");
            _lcenter = GL.GetUniformLocation(Id, "center");
            _ledge = GL.GetUniformLocation(Id, "edge");

            // Ties sampler us_0 to texture unit 0; the program must be in use for this write to
            // land on it.
            GL.Uniform1(GL.GetUniformLocation(Id, "us_0"), 0);
        }

        public void SetParameters(ref OcclusionParameters parameters)
        {
            GL.Uniform2(_lcenter, parameters.Center.X, parameters.Center.Y);
            // Edge is a single float, while Center goes in as a vec2.
            GL.Uniform1(_ledge, parameters.Edge);
        }
    }
}
