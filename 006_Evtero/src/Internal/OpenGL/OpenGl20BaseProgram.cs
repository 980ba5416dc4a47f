/*
 * Default sprite program. It binds position, and optionally texture coordinates, colour and
 * per-instance attributes, to fixed locations before linking, maps vertex elements to those
 * locations, and reports capability names from the defines. InitializeAttributeLocations follows
 * bits 1, 2 and 4 of the raw defines, while Capabilities reads ProgramDefines flags, so the shader
 * sources and these bits have to agree.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using Evtero.Graphics.VertexLayout;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
	/// <summary>
	/// This program supports "instancing". If the instancing define is set,
	/// the *Instance attributes are bound as well.
	/// </summary>
	class OpenGl20BaseProgram : OpenGlShaderProgram
	{
		const int VPos = 0;
		const int VTex = 1;
		const int VColor = 2;
		
		const int VPosInstance = 3;
		const int VTexInstance = 4;
		const int VOriginInstance = 5;
		const int VTransformInstance = 6;

		const ulong InstancingDefine = 1UL;
		const ulong ColoringDefine = 2UL;
		const ulong TexturingDefine = 4UL;

		int _cm;

		/// <summary>
		/// Slot 0 holds per-vertex elements and slot 1 per-instance ones. Usage index 1 maps to
		/// VColor in both slots, so instance colour shares location 2 with vertex colour.
		/// </summary>
		static readonly int[][] Locations = GetLocations();
		
		// Indexed by vertex slot, then by vertex element usage.
		static int[][] GetLocations()
		{
			var arr = new int[2][];
			{
				arr[0] = new int[3];
				arr[1] = new int[5];
				arr[0][0] = VPos;
				arr[0][2] = VTex;
				arr[0][1] = VColor;
				arr[1][0] = VPosInstance;
				arr[1][2] = VTexInstance;
				arr[1][3] = VOriginInstance;
				arr[1][4] = VTransformInstance;
				arr[1][1] = VColor;
			}
			return arr;
		}

		public OpenGl20BaseProgram (OpenGlAbstractGraphicsDevice device, ulong defines)
			:base (device, defines)
		{ }

		public override int VertexElementLocation (VertexElement ve)
		{
			return Locations [ve.Slot] [(int)ve.Usage];
		}

		public override string VertexProgramName {
			get { return "VertexShader.glsl"; }
		}

		public override string FragmentProgramName {
			get { return "PixelShader.glsl"; }
		}

		protected override int ProjectionLocation ()
		{
			return _cm;
		}

		public override void Capabilities (List<string> capsList)
		{
			var defines = (ProgramDefines)Defines;
			if ((defines & ProgramDefines.Coloring) != 0) {
				capsList.Add ("COLORING");
			}
			if ((defines & ProgramDefines.Texturing) != 0) {
				capsList.Add ("TEXTURING");
			}
			if ((defines & ProgramDefines.AlphaTexture) != 0) {
				capsList.Add ("ALPHATEXTURE");
			}
			if ((defines & ProgramDefines.PremultAlpha) != 0) {
				capsList.Add ("PREMULTALPHA");
			}
			if ((defines & (ProgramDefines)InstancingDefine) != 0) {
				capsList.Add ("INSTANCING");
			}
		}

		protected override void InitializeAttributeLocations()
		{
			GL.BindAttribLocation (Id, VPos, "av_Pos");          
			if ((Defines & TexturingDefine) != 0) {
				GL.BindAttribLocation (Id, VTex, "av_TexCoord"); 
			}
			if ((Defines & ColoringDefine) != 0) {
				GL.BindAttribLocation (Id, VColor, "av_Color");      
			}
			if ((Defines & InstancingDefine) != 0) {
				GL.BindAttribLocation (Id, VPosInstance, "av_PosInstance");
				// av_TexInstance is bound only for a program that is both instanced and textured.
				if ((Defines & TexturingDefine) != 0) {
					GL.BindAttribLocation (Id, VTexInstance, "av_TexInstance");		
				}
				GL.BindAttribLocation (Id, VOriginInstance, "av_Origin");
				GL.BindAttribLocation (Id, VTransformInstance, "av_Transform");
			}
		}

		/// <summary>
		/// Derived programs call this after fetching their own uniforms. It stores the location
		/// that ProjectionLocation hands back and points sampler us_0 at texture unit 0.
		/// </summary>
		protected override void InitializeUniformLocations()
		{
			_cm = GL.GetUniformLocation (Id, "uv_Projection");
			GL.Uniform1 (GL.GetUniformLocation (Id, "us_0"), 0);
		}
	}
}
