/*
 * Manages the GL lifetime of a linked shader program across context loss. Id is -1 while no GL
 * program exists. Link stores the sources and builds at once only on a normal device, and
 * OnContextReady rebuilds from the stored sources after a loss. Subclasses supply attribute
 * bindings, uniform lookups and the projection location, which Initialize calls in the order GL
 * requires.
 */
using System;
using System.Text;
using System.Runtime.CompilerServices;
using Evtero.Graphics;
using Evtero.Graphics.Buffers;
using Evtero.Graphics.VertexLayout;
using Evtero.Internal.OpenGL.States;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
	abstract class OpenGlShaderProgram: AbstractProgram
	{
		/// <summary>
		/// Attribute location of a vertex element the program does not read.
		/// </summary>
		protected const int InvalidValue = -1;

		string _vertexShaderSource;
		string _fragmentShaderSource;
		OpenGlProjectionState _projectionState;
		float _veticalScale;
		int _projectionLocation;
		protected abstract void InitializeAttributeLocations();
		protected abstract void InitializeUniformLocations();
		protected abstract int ProjectionLocation();
		public abstract int VertexElementLocation (VertexElement ve);

		internal int Id;

		protected OpenGlShaderProgram (OpenGlAbstractGraphicsDevice device, UInt64 defines): base (device, defines) 
		{
			Id = -1;
		}

		protected override void OnContextReady ()
		{
			if (Id == -1) {
				Initialize();
			}
		}

		protected override void OnContextLost ()
		{
			if (Id != -1) {
				DeInitialize ();
			}
		}

		public void Link (ShaderSources shaderSources)
		{
			_vertexShaderSource = shaderSources.VertexShaderSource;
			_fragmentShaderSource = shaderSources.FragmentShaderSource;
			if (GraphicsDevice.Status == GraphicsDeviceStatus.Normal && Id == -1) { 
				Initialize ();
			}
		}

		void Initialize()
		{
			// Clearing the cached projection forces ApplyProjection to upload again into the new
			// program.
			_projectionState = null;
			Id = GL.CreateProgram ();
			if (Id <= 0) {
				throw new ArgumentException (GL.GetError ().ToString());
			}

			using (var vs = new VertexShader(_vertexShaderSource))
				using (var fs = new FragmentShader(_fragmentShaderSource)) {
					GL.AttachShader (Id, vs.Id);
					GL.AttachShader (Id, fs.Id);

					// Attribute locations take effect at link time, so they must be bound after
					// attaching and before LinkProgram.
					InitializeAttributeLocations();

					GL.LinkProgram (Id);
			}

			int logLength;
			GL.GetProgram (Id, ProgramParameter.InfoLogLength, out logLength);
			var log = new StringBuilder(logLength);
			if (logLength > 0)
			{
				GL.GetProgramInfoLog(Id, logLength, out logLength, log);
				Dev.Log.WriteLine ("Program link log:\n{0}", (Object)log);
			}
			{
				int linked;
				GL.GetProgram (Id, ProgramParameter.LinkStatus, out linked);
				if(linked == 0) {
					throw new Exception(log.ToString());
				}

			}

			// Uniform calls target the current program, so the program is made current before
			// subclasses set sampler units.
			GL.UseProgram (Id);
			InitializeUniformLocations ();
			_projectionLocation = ProjectionLocation ();
		}

		void DeInitialize()
		{
			GL.DeleteProgram (Id);
			Id = -1;
		}

		protected override void Dispose (bool disposing)
		{
			if (disposing && Id != -1) {
				DeInitialize ();
			}
			base.Dispose (disposing);
		}

		public void ApplyProjection (OpenGlProjectionState projectionState, float verticalScale)
		{
			// Skips the upload when the same projection state object, compared by reference, and
			// the same scale were last applied. For verticalScale -1 and a projection of {a, b, c,
			// d}, the uniform receives a, -b, c, -d.
			if (_projectionState != projectionState || _veticalScale != verticalScale) {
				float[] m = projectionState.Projection;
				GL.Uniform4 (_projectionLocation, m[0], m[1] * verticalScale, m[2], m[3] * verticalScale);
				_projectionState = projectionState;
				_veticalScale = verticalScale;
			}
		}
	}
}
