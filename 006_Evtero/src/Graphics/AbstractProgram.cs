/*
 * Represents a shader program identified by its define bits, and lazily builds and caches one
 * input layout per layout type for it. GetTextureDefines turns the bound texture into the define
 * bits that effects merge with their own when picking a program.
 */
using Evtero.Graphics.VertexLayout;

namespace Evtero.Graphics
{
	public abstract class AbstractProgram : GraphicsObject
	{
		private const int InputLayoutsCacheSize = 4;

		private readonly InputLayout[] _inputLayouts;

		public readonly ulong Defines;

		public abstract void Capabilities(System.Collections.Generic.List<string> capsList);

		public abstract string VertexProgramName { get; }

		public abstract string FragmentProgramName { get; }

		protected AbstractProgram(IGraphicsDevice device, ulong defines)
			: base(device)
		{
			Defines = defines;
			_inputLayouts = new InputLayout[InputLayoutsCacheSize];
		}

		public static ProgramDefines GetTextureDefines(Texture texture)
		{
			ProgramDefines result = ProgramDefines.None;
			if (texture != null)
			{
				result |= ProgramDefines.Texturing;
				if (texture.PremultipliedAlpha)
				{
					result |= ProgramDefines.PremultAlpha;
				}
				if (texture.Format == SurfaceFormat.Alpha)
				{
					result |= ProgramDefines.AlphaTexture;
				}
			}
			else
			{
				result |= ProgramDefines.Coloring;
			}

			return result;
		}

		/// <summary>
		/// Looks up the cache by description.IntType and only calls the device on a miss, so
		/// IntType must lie in 0..3 for the four-slot array. The layout is then owned here and
		/// disposed with the program.
		/// </summary>
		public InputLayout GetInputLayout(LayoutDescription description)
		{
			InputLayout result = _inputLayouts[description.IntType];
			if (result == null)
			{
				result = GraphicsDevice.CreateInputLayout(description, this);
				_inputLayouts[description.IntType] = result;
			}
			return result;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				for (int i = 0; i < _inputLayouts.Length; i++)
				{
					InputLayout layout = _inputLayouts[i];
					if (layout != null)
					{
						layout.Dispose();
					}
				}
			}
			base.Dispose(disposing);
		}
	}
}
