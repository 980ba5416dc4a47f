/*
 * Builds the device-specific description for an OpenTK ES20 context. It reads the renderer name,
 * version, texture unit count and maximum texture size from GL, then picks blend equation, buffer
 * range mapping and instancing helpers by context version. A version 3 context offers mapped
 * ranges and instancing and gets min/max blending outright. Other contexts get min/max blending
 * only when GL_EXT_blend_minmax is listed.
 */
using System;
using Evtero.Graphics;
using Evtero.Internal.OpenGL.Extensions;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
	internal class OpenGlGraphicsDeviceExt : OpenGlAbstractGraphicsDevice
	{
		public OpenGlGraphicsDeviceExt(IOpenGlGameView adapter, GraphicsDeviceCapabilities capabilities)
			: base(adapter, capabilities)
		{

		}

		protected override GraphicsDeviceSpecific GetDeviceSpecific(GraphicsDeviceCapabilities useCapabilities)
		{
			var info = new GraphicsDeviceInfo();
			info.GpuName = GL.GetString(StringName.Renderer);
			info.Version = GL.GetString(StringName.Version);
			GL.GetInteger(GetPName.MaxTextureImageUnits, out info.MaxTextureUnit);
			GL.GetInteger(GetPName.MaxTextureSize, out info.MaxTextureSize);
			info.RenderingApi = RenderingApi.OpenGlEs;

			IGlBlendEquation blendEquation = new GlEsBlendEquation();
			IGlInstancedArrays instancedArrays = null;
			IGlMapBufferRange mapBufferRange = null;
			// This plain factory is used unless instancing is granted, in which case the instanced
			// factory below replaces it.
			IOpenGlVertexAttributeFactory vertexAttrFactory = new OpenGlVertexAttributeFactory();

			var supportedCapabilities = GraphicsDeviceCapabilities.None;
			if (GameView.OpenGLContextClientVersion == 3)
			{
				blendEquation = new GlBlendEquation();
				supportedCapabilities |= GraphicsDeviceCapabilities.MapBufferRange | GraphicsDeviceCapabilities.Instancing;
				// BlendMinMax goes straight onto info, bypassing the useCapabilities filter.
				info.Capabilities |= GraphicsDeviceCapabilities.BlendMinMax;
			}
			else
			{
				for (int i = 0; i < Extensions.Length; i++)
				{
					if (String.Compare(Extensions[i], "GL_EXT_blend_minmax", StringComparison.OrdinalIgnoreCase) == 0)
					{
						info.Capabilities |= GraphicsDeviceCapabilities.BlendMinMax;
						blendEquation = new GlExtBlendEquation();
					}
				}
			}

			// Keeps only the requested features. For example, offering MapBufferRange|Instancing
			// when only Instancing is requested leaves just Instancing.
			supportedCapabilities &= useCapabilities;

			if (GameView.OpenGLContextClientVersion == 3)
			{
				if ((supportedCapabilities & GraphicsDeviceCapabilities.MapBufferRange) != GraphicsDeviceCapabilities.None)
					mapBufferRange = new GlMapBufferRange();

				if ((supportedCapabilities & GraphicsDeviceCapabilities.Instancing) != GraphicsDeviceCapabilities.None)
					instancedArrays = new GlInstancedArrays();
			}
			else
			{
				if ((supportedCapabilities & GraphicsDeviceCapabilities.MapBufferRange) != GraphicsDeviceCapabilities.None)
					mapBufferRange = new GlExtBufferRange();

				if ((supportedCapabilities & GraphicsDeviceCapabilities.Instancing) != GraphicsDeviceCapabilities.None)
					instancedArrays = new GlExtInstancedArrays();
			}

			if (instancedArrays != null)
				vertexAttrFactory = new OpenGlInstancedVertexAttributeFactory(instancedArrays);

			info.Capabilities |= supportedCapabilities;

			return new GraphicsDeviceSpecific
			{
				Info = info,
				InstancedArrays = instancedArrays,
				MapBufferRange = mapBufferRange,
				BlendEquation = blendEquation,
				VertexAttributeFactory = vertexAttrFactory
			};
		}
	}
}
