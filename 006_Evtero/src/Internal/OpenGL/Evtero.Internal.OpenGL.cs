/*
 * Contracts between the platform view and the OpenGL renderer. The view raises events when its
 * context becomes ready or is lost, when a frame begins (passing the target view) and when buffers
 * are swapped. A per-device bundle carries the device info together with the extension wrappers.
 */
using System;
using Evtero.Platform;
using Evtero.Graphics;
using Evtero.Internal.OpenGL.Extensions;

namespace Evtero.Internal.OpenGL
{
	internal interface IOpenGlGameView : IGameView
	{
		event Action ContextReady;
		event Action ContextLost;

		event Action<OpenGlAbstractTargetView> BeginFrame;
		event Action SwappingBuffers;

		OpenGlAbstractTargetView FrameBufferView { get; }

		int OpenGLContextClientVersion { get; }
	}

	public struct ShaderSources
	{
		public string VertexShaderSource;
		public string FragmentShaderSource;
	}

	/// <summary>
	/// Keeps the device info and the extension wrappers together so that they travel as one value.
	/// </summary>
	internal struct GraphicsDeviceSpecific
	{
		public GraphicsDeviceInfo Info;
		public IGlInstancedArrays InstancedArrays;
		public IGlMapBufferRange MapBufferRange;
		public IGlBlendEquation BlendEquation;
		public IOpenGlVertexAttributeFactory VertexAttributeFactory;
	}

	internal interface IOpenGlVertexAttributeFactory
	{
		OpenGlAbstractVertexAttribute CreateVertexAttribute (int location);
	}
}
