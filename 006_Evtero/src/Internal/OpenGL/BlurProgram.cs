/*
 * Describes the blur shader pair to the shared program base: which attribute locations to bind
 * before linking, which uniforms to look up after linking, which vertex element feeds which
 * location, and which capability names the defines turn on. The base class binds attributes,
 * links, makes the program current, then calls InitializeUniformLocations and ProjectionLocation.
 * SetSize and SetParameters write uniforms through GL, so they take effect only on a linked
 * program that is currently in use.
 */
using System;
using System.Collections.Generic;
using Evtero.Graphics;
using Evtero.Graphics.VertexLayout;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
	class BlurProgram: OpenGlShaderProgram, IBlurProgram
	{
		/// <summary>
		/// Built once from the constants below. A slot-0 element with usage index 3 or more, or any
		/// slot above 1, falls outside the table and throws IndexOutOfRangeException.
		/// </summary>
		static readonly int[][] Locations = GetLocations();

		const int VPos = 0;
		const int VTex = 1;
		
		const int VPosInstance = 3;
		const int VTexInstance = 4;
		const int VOriginInstance = 5;
		const int VTransformInstance = 6;

		const ulong InstancingDefine = 1UL;
		const ulong ReplaceDefine = 256UL;
		
		// Indexed by vertex slot, then by vertex element usage.
		static int[][] GetLocations()
		{
			var arr = new int[2][];
			{
				arr[0] = new int[3];
				arr[1] = new int[5];
				arr[0][0] = VPos;
				arr[0][2] = VTex;
				// Usage index 1 gets -1 in both slots because the blur shaders bind no colour
				// attribute; -1 is the marker OpenGlVertexAttributeArray.Bind checks to skip an
				// element.
				arr[0][1] = -1;
				arr[1][0] = VPosInstance;
				arr[1][2] = VTexInstance;
				arr[1][3] = VOriginInstance;
				arr[1][4] = VTransformInstance;
				arr[1][1] = -1;
			}
			return arr;
		}
		int _cm, _lblurSize, _lcolor, _alphaMultiplier;

		public BlurProgram (OpenGlAbstractGraphicsDevice device, ulong defines)
			:base(device, defines)
		{ }

		protected override void InitializeAttributeLocations()
		{
			GL.BindAttribLocation (Id, VPos, "av_Pos");
			GL.BindAttribLocation (Id, VTex, "av_TexCoord");

			// Instance attributes are bound only when bit 1 of the defines is set, the same bit
			// that adds INSTANCING in Capabilities.
			if((Defines & InstancingDefine) != 0) {
				GL.BindAttribLocation (Id, VPosInstance, "av_PosInstance");
				GL.BindAttribLocation (Id, VTexInstance, "av_TexInstance");
				GL.BindAttribLocation (Id, VOriginInstance, "av_Origin");
				GL.BindAttribLocation (Id, VTransformInstance, "av_Transform");
			}
		}

		public override int VertexElementLocation (VertexElement ve)
		{
			return Locations [ve.Slot] [(int)ve.Usage];
		}

		public override string VertexProgramName {
			get { return "BlurVertexShader.glsl"; }
		}
		
		public override string FragmentProgramName {
			get { return "BlurPixelShader.glsl"; }
		}
		
		protected override int ProjectionLocation ()
		{
			return _cm;
		}
		
		protected override void InitializeUniformLocations()
		{
			_cm = GL.GetUniformLocation (Id, "uv_Projection");
			_lblurSize = GL.GetUniformLocation (Id, "v_size");
			
			// The colour and alpha-multiplier uniforms are looked up only for the replace variant,
			// and SetParameters writes to these locations.
			if ((Defines & ReplaceDefine) != 0) {
				_lcolor = GL.GetUniformLocation (Id, "incolor");
				_alphaMultiplier = GL.GetUniformLocation (Id, "alphaMultiplier");
			}
			
			// Points sampler us_0 at texture unit 0. This works only because the base makes the
			// program current before calling here.
			GL.Uniform1 (GL.GetUniformLocation (Id, "us_0"), 0);
		}

		public override void Capabilities (List<string> capsList)
		{
			var defs = (BlurProgramDefines)Defines;
			if ((defs & BlurProgramDefines.PremultAlpha) != 0) {
				capsList.Add ("PREMULTALPHA");
			}
			if ((defs & BlurProgramDefines.Radius1) != 0) {
				capsList.Add ("R1");
			}
			if ((defs & BlurProgramDefines.Radius2) != 0) {
				capsList.Add ("R2");
			}
			if ((defs & BlurProgramDefines.Radius3) != 0) {
				capsList.Add ("R3");
			}
			if ((defs & BlurProgramDefines.Radius4) != 0) {
				capsList.Add ("R4");
			}
			if ((defs & BlurProgramDefines.Radius5) != 0) {
				capsList.Add ("R5");
			}
			if ((defs & BlurProgramDefines.Radius6) != 0) {
				capsList.Add ("R6");
			}
			if ((defs & BlurProgramDefines.Radius7) != 0) {
				capsList.Add ("R7");
			}
			if ((defs & BlurProgramDefines.Replace) != 0) {
				capsList.Add ("REPLACE");
			}
			if ((defs & (BlurProgramDefines)InstancingDefine) != 0) {
				capsList.Add ("INSTANCING");
			}
		}


		public void SetParameters (ref BlurReplaceParameters parameters)
		{
			GL.Uniform3 (_lcolor, parameters.Color.R, parameters.Color.G, parameters.Color.B);
			GL.Uniform1 (_alphaMultiplier, parameters.AlphaMultiplier);
		}

		public void SetSize (ref Vector2D size)
		{
			GL.Uniform2 (_lblurSize, size.X, size.Y);
		}
	}
}
