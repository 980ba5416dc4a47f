/*
 * Wraps the lighting shader pair, whose samplers serve main, normal, specular and occlusion
 * textures. Attribute locations are bound before linking; the four instanced ones are bound only
 * when the Instancing bit of Defines is set. Uniform locations are looked up after linking, and
 * the samplers are tied to texture units 0, 5, 6 and 7. SetParameters then uploads the light's
 * position, height, colors and spot values, and Capabilities turns Defines bits into feature
 * names.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class LightProgram : OpenGlShaderProgram, ILightProgram
    {
        // ReSharper disable InconsistentNaming
        private const int VPos = 0;
        private const int VTex = 1;
        /// <summary>
        /// Locations 3 to 6 carry the per-instance attributes; location 2 is not bound by this
        /// program.
        /// </summary>
        private const int VPosInstance = 3;
        private const int VTexInstance = 4;
        private const int VOriginInstance = 5;
        private const int VTransformInstance = 6;
        // ReSharper restore InconsistentNaming
        private int _projectionLocation;
        private int _mainSamplerLocation;
        private int _normalSamplerLocation;
        private int _specularSamplerLocation;
        private int _aoSamplerLocation;
        private int _lightPosLocation;
        private int _lightHeightLocation;
        private int _ambientColorLocation;
        private int _diffuseColorLocation;
        private int _diffuseSpotLocation;
        private int _specularColorLocation;
        private int _specularSpotLocation;

        /// <summary>
        /// Unlike the light-map and occlusion tables, row 1 maps position, texture coordinate,
        /// origin and transform to the instance locations 3 to 6. Only color has no location in
        /// either row.
        /// </summary>
        private static int[][] GetLocations()
        {
            var ret = new int[2][];
            ret[0] = new int[3];
            ret[1] = new int[5];
            ret[0][VertexLayout.SlotPos] = VPos;
            ret[0][VertexLayout.SlotTexCoord] = VTex;
            ret[0][VertexLayout.SlotColor] = InvalidValue;
            ret[1][VertexLayout.SlotPos] = VPosInstance;
            ret[1][VertexLayout.SlotTexCoord] = VTexInstance;
            ret[1][VertexLayout.SlotOrigin] = VOriginInstance;
            ret[1][VertexLayout.SlotTransform] = VTransformInstance;
            ret[1][VertexLayout.SlotColor] = InvalidValue;
            return ret;
        }

        private static readonly int[][] Locations = GetLocations();

        public LightProgram(OpenGlAbstractGraphicsDevice device, ulong defines)
            : base(device, defines)
        {
        }

        protected override void InitializeAttributeLocations()
        {
            // glBindAttribLocation takes effect at the next link, so these bindings hold only if
            // this runs before the program is linked.
            GL.BindAttribLocation(Id, VPos, "av_Pos");
            GL.BindAttribLocation(Id, VTex, "av_TexCoord");
            var lDefines = (Graphics.LightProgramDefines)Defines;
            // The instance attributes are bound only for the instancing variant. The Locations
            // table still returns 3 to 6 for slot 1 regardless of this bit.
            if ((lDefines & Graphics.LightProgramDefines.Instancing) != 0)
            {
                GL.BindAttribLocation(Id, VPosInstance, "av_PosInstance");
                GL.BindAttribLocation(Id, VTexInstance, "av_TexInstance");
                GL.BindAttribLocation(Id, VOriginInstance, "av_Origin");
                GL.BindAttribLocation(Id, VTransformInstance, "av_Transform");
            }
        }

        /// <summary>
        /// Example: an element in slot 1 whose usage index equals VertexLayout.SlotTransform maps
        /// to location 6. A slot above 1, or a usage past its row's length, throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override int VertexElementLocation(Graphics.VertexLayout.VertexElement ve)
        {
            return Locations[ve.Slot][(int)ve.Usage];
        }

        public override string VertexProgramName { get { return "LightVertexShader.glsl";} }

        public override string FragmentProgramName { get { return "LightPixelShader.glsl"; } }

        protected override int ProjectionLocation()
        {
            return _projectionLocation;
        }

        protected override void InitializeUniformLocations()
        {
            _projectionLocation = GL.GetUniformLocation(Id, "uv_Projection");
            _mainSamplerLocation = GL.GetUniformLocation(Id, "us_0");
            _normalSamplerLocation = GL.GetUniformLocation(Id, "us_1");
            _specularSamplerLocation = GL.GetUniformLocation(Id, "us_2");
            _aoSamplerLocation = GL.GetUniformLocation(Id, "us_3");
            _lightPosLocation = GL.GetUniformLocation(Id, "uv_LightPos");
            _lightHeightLocation = GL.GetUniformLocation(Id, "uv_LightHeight");
            _ambientColorLocation = GL.GetUniformLocation(Id, "uv_ambientColor");
            _diffuseColorLocation = GL.GetUniformLocation(Id, "uv_diffuseColor");
            _diffuseSpotLocation = GL.GetUniformLocation(Id, "uv_diffuseSpot");
            _specularColorLocation = GL.GetUniformLocation(Id, "uv_specularColor");
            _specularSpotLocation = GL.GetUniformLocation(Id, "uv_specularSpot");
            // Sets each sampler to a texture unit: main on 0, and normal, specular and occlusion
            // on 5, 6 and 7. These are the same units OpenGl20DefaultProgram gives us_1 to us_3.
            // The writes go to the program in use, so it must be bound here.
            GL.Uniform1(_mainSamplerLocation, 0);
            GL.Uniform1(_normalSamplerLocation, 5);
            GL.Uniform1(_specularSamplerLocation, 6);
            GL.Uniform1(_aoSamplerLocation, 7);
        }

        public override void Capabilities(List<string> capsList)
        {
            // Unlike HueProgram and OpenGl20DefaultProgram, no base entries are added. Each set
            // bit adds one name, and any mix of bits may be listed.
            var lDefines = (Graphics.LightProgramDefines)Defines;
            if ((lDefines & Graphics.LightProgramDefines.Reflect) != 0) capsList.Add("REFLECT");
            if ((lDefines & Graphics.LightProgramDefines.NormalMap) != 0) capsList.Add("NORMALMAP");
            if ((lDefines & Graphics.LightProgramDefines.SpecularAoMap) != 0) capsList.Add("SPECULARAOMAP");
            if ((lDefines & Graphics.LightProgramDefines.AmbientColor) != 0) capsList.Add("AMBIENTCOLOR");
            if ((lDefines & Graphics.LightProgramDefines.DiffuseColor) != 0) capsList.Add("DIFFUSECOLOR");
            if ((lDefines & Graphics.LightProgramDefines.SpecularColor) != 0) capsList.Add("SPECULARCOLOR");
            if ((lDefines & Graphics.LightProgramDefines.DiffuseSpot) != 0) capsList.Add("DIFFUSESPOT");
            if ((lDefines & Graphics.LightProgramDefines.SpecularSpot) != 0) capsList.Add("SPECULARSPOT");
            if ((lDefines & Graphics.LightProgramDefines.Instancing) != 0) capsList.Add("INSTANCING");
        }

        public void SetParameters(ref LightParameters parameters)
        {
            // Position.Z is split off as the light height, while X and Y go to uv_LightPos as a
            // vec2.
            GL.Uniform1(_lightHeightLocation, parameters.Position.Z);
            GL.Uniform2(_lightPosLocation, parameters.Position.X, parameters.Position.Y);
            // Colors are sent as vec3, so their alpha components are never uploaded.
            GL.Uniform3(_ambientColorLocation, parameters.AmbientColor.R, parameters.AmbientColor.G, parameters.AmbientColor.B);
            GL.Uniform3(_diffuseColorLocation, parameters.DiffuseColor.R, parameters.DiffuseColor.G, parameters.DiffuseColor.B);
            GL.Uniform3(_specularColorLocation, parameters.SpecularColor.R, parameters.SpecularColor.G, parameters.SpecularColor.B);
            GL.Uniform1(_diffuseSpotLocation, parameters.DiffuseSpot);
            GL.Uniform1(_specularSpotLocation, parameters.SpecularSpot);
        }
    }
}
