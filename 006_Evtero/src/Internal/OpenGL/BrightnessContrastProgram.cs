/*
 * Two image effects that reuse the base program's vertex shader, attribute bindings and defines
 * but switch to EffectsShader.glsl, each adding a capability name for its effect. Each looks up
 * its own uniforms first and then lets the base fetch the projection and sampler locations.
 * Setting Brightness or Contrast writes uniforms straight to whichever program is current in GL.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
	class BrightnessProgram: OpenGl20BaseProgram, IBrightnessProgram
	{
		int _brLocation;

		public BrightnessProgram (OpenGlAbstractGraphicsDevice device, ulong defines): base (device, defines)
		{ }
		
		protected override void InitializeUniformLocations()
		{
			_brLocation = GL.GetUniformLocation (Id, "br");
			base.InitializeUniformLocations();
		}

		public override void Capabilities (List<string> capsList)
		{
			base.Capabilities (capsList);
			capsList.Add ("BRIGHTNESS");
		}

		public float Brightness {
			set { GL.Uniform3(_brLocation, value, value, value); }
		}
		
		public override string FragmentProgramName {
			get { return "EffectsShader.glsl"; }
		}
	}


	class ContrastProgram: OpenGl20BaseProgram, IContrastProgram
	{
		int _ctrLocation, _middleLocation;

		public ContrastProgram (OpenGlAbstractGraphicsDevice device, ulong defines): base (device, defines)
		{ }
		
		protected override void InitializeUniformLocations()
		{
			_ctrLocation = GL.GetUniformLocation (Id, "ctr");
			_middleLocation = GL.GetUniformLocation (Id, "middle");
			base.InitializeUniformLocations();
		}

		public override void Capabilities (List<string> capsList)
		{
			base.Capabilities (capsList);
			capsList.Add ("CONTRAST");
		}
		
		public float Contrast {
			set {
				// The midpoint comes from Contrast.FlashMiddlePoint and goes to all three channels
				// of middle, while the raw contrast value goes to ctr.
				var fm = Evtero.Graphics.Contrast.FlashMiddlePoint(value);
				GL.Uniform3(_middleLocation, fm, fm, fm);
				GL.Uniform1(_ctrLocation, value);
			}
		}
		
		public override string FragmentProgramName {
			get { return "EffectsShader.glsl"; }
		}
	}
}
