/*
 * Sets up GL vertex attribute pointers for a draw. OpenGlVertexAttributeArray holds one attribute
 * object for each location from 0 to 7, made by a factory that picks plain, cached, instanced or
 * cached-instanced behaviour. Bind points each used location at its buffer, then enables or
 * disables only the locations whose use changed since the previous call. The instanced variants
 * also set each location's divisor from the element's Step.
 */
using System;
using Evtero.Graphics;
using Evtero.Graphics.Buffers;
using OpenTK.Graphics.ES20;
using Evtero.Internal.OpenGL.Extensions;

namespace Evtero.Internal.OpenGL
{
	abstract class OpenGlAbstractVertexAttribute
	{
		
		public readonly int Location;
		
		public abstract void Set(VertexBuffer buffer, OpenGlInputElement element, int stride);
		
		protected OpenGlAbstractVertexAttribute(int location)
		{
			Location = location;
		}

		public void Enable()
		{
			GL.EnableVertexAttribArray (Location);
		}
		
		public void Disable()
		{
			GL.DisableVertexAttribArray (Location);
		}
	}

	class OpenGlVertexAttribute: OpenGlAbstractVertexAttribute
	{
		public OpenGlVertexAttribute(int location): base(location)
		{ }

		/// <summary>
		/// VertexAttribPointer reads from whatever buffer is bound to the array target at call
		/// time, so the caller binds the element's buffer first.
		/// </summary>
		public override void Set(VertexBuffer buffer, OpenGlInputElement element, int stride)
		{
			GL.VertexAttribPointer (Location, element.Size, element.Type, 
			                        element.Normalized, stride, new IntPtr (element.Offset));
		}

	}

	class OpenGlCachedVertexAttribute: OpenGlAbstractVertexAttribute
	{
		VertexBuffer _buffer;
		VertexAttribPointerType _type;
		int _offset, _stride;

		public OpenGlCachedVertexAttribute(int location): base(location)
		{ }
		
		public override void Set(VertexBuffer buffer, OpenGlInputElement element, int stride)
		{
			// The call is skipped when the buffer (compared by reference), stride, offset and type
			// all match the previous call at this location.
			if (_buffer != buffer || _stride != stride || _offset != element.Offset || _type != element.Type) {
				_buffer = buffer;
				_type = element.Type;
				_stride = stride;
				_offset = element.Offset;
				GL.VertexAttribPointer (Location, element.Size, element.Type, 
				                        element.Normalized, stride, new IntPtr (element.Offset));
			}
		}
	}

	class OpenGlInstancedVertexAttribute: OpenGlAbstractVertexAttribute
	{
		readonly IGlInstancedArrays _instancedArrays;
		
		public OpenGlInstancedVertexAttribute(int location, IGlInstancedArrays instancedArrays)
			:base(location)
		{
			_instancedArrays = instancedArrays;
		}
				
		public override void Set(VertexBuffer buffer, OpenGlInputElement element, int stride)
		{
			GL.VertexAttribPointer (Location, element.Size, element.Type, 
			                        element.Normalized, stride, new IntPtr (element.Offset));
			// Under GL instanced arrays, a divisor of 0 advances the attribute per vertex, and N
			// advances it once every N instances.
			_instancedArrays.VertexAttribDivisor(Location, element.Step);
		}
	}

	class OpenGlCachedInstancedVertexAttribute: OpenGlAbstractVertexAttribute
	{
		readonly IGlInstancedArrays _instancedArrays;
		VertexBuffer _buffer;
		VertexAttribPointerType _type;
		int _offset, _stride, _step;
		
		public OpenGlCachedInstancedVertexAttribute(int location, IGlInstancedArrays instancedArrays)
			:base(location)
		{
			_instancedArrays = instancedArrays;
		}
		
		public override void Set(VertexBuffer buffer, OpenGlInputElement element, int stride)
		{
			// Step is one of the compared values, so a changed divisor alone also resends both the
			// pointer and the divisor.
			if (_buffer != buffer || _stride != stride || _offset != element.Offset
			    || _type != element.Type || _step != element.Step) {
				_buffer = buffer;
				_type = element.Type;
				_stride = stride;
				_offset = element.Offset;
				_step = element.Step;
				GL.VertexAttribPointer (Location, element.Size, element.Type, 
				                        element.Normalized, stride, new IntPtr (element.Offset));
				_instancedArrays.VertexAttribDivisor(Location, element.Step);
			}
		}
	}

	class OpenGlVertexAttributeArray
	{
		const int MaxVertexArrayAttributes = 8;

		readonly OpenGlAbstractGraphicsDevice _device;
		readonly OpenGlAbstractVertexAttribute[] _vertexAttributeArray;
		
		/// <summary>
		/// Bit n set means location n is enabled in GL, as far as this array has recorded.
		/// </summary>
		int _mask;

		public OpenGlVertexAttributeArray(OpenGlAbstractGraphicsDevice device, IOpenGlVertexAttributeFactory factory)
		{	
			_device = device;
			_vertexAttributeArray = new OpenGlAbstractVertexAttribute[MaxVertexArrayAttributes];
			for (int i = 0; i < MaxVertexArrayAttributes; i++) {
				_vertexAttributeArray [i] = factory.CreateVertexAttribute(i);
			}
		}

		public void DisableAll()
		{
			// Clears the record as well, so the next Bind enables every location it uses.
			_mask = 0;
			for (int i = 0; i < _vertexAttributeArray.Length; i++) {
				if (_vertexAttributeArray[i] != null) {
					_vertexAttributeArray [i].Disable ();
				}
			}
		}

		public void Bind(OpenGlInputLayout layout, VertexBuffer [] buffers)
		{	
			int newMask = 0;
			int currentSlot = -1;
			VertexBuffer vertexBuffer = null;
			int stride = 0;
			foreach (var element in layout.Elements) {
				if (element.Location != -1) {
					// The buffer and stride are looked up and bound only when the slot changes
					// between consecutive elements, so a run of elements from one slot shares one
					// bind.
					if (element.Slot != currentSlot) {
						currentSlot = element.Slot;
						stride = layout.Stride[currentSlot];
						vertexBuffer = buffers[currentSlot];
						_device.BindVertexBuffer (vertexBuffer);
					}
					// element.Location must be 0 to 7, the size of the attribute array, or the
					// lookup throws.
					_vertexAttributeArray[element.Location].Set (vertexBuffer, element, stride);
					newMask |= 1 << element.Location; 
				}
			}

			// Only differences are sent to GL. With _mask 0b0111 and newMask 0b0011, disable is
			// 0b0100 and enable is 0, so only location 2 is disabled.
			int disable = ~newMask & _mask;
			int enable = newMask & ~_mask;
			if ((disable | enable) > 0) {
				for (int i = 0; i < MaxVertexArrayAttributes; i++) {
					if ((disable & 1) != 0) {
						_vertexAttributeArray[i].Disable();
					} 
					if ((enable & 1) != 0) {
						_vertexAttributeArray[i].Enable();	
					}
					disable >>= 1;
					enable >>= 1;
				}
				// When nothing changed, newMask already equals _mask, so skipping the update loses
				// nothing.
				_mask = newMask;

			}
		}
	}

	/// <summary>
	/// Each factory returns one attribute variant per location; the instanced factories hand every
	/// attribute the same instancing extension object.
	/// </summary>
	class OpenGlVertexAttributeFactory : IOpenGlVertexAttributeFactory
	{
		public OpenGlAbstractVertexAttribute CreateVertexAttribute (int location)
		{
			return new OpenGlVertexAttribute(location);
		}
	}

	class OpenGlCachedVertexAttributeFactory : IOpenGlVertexAttributeFactory
	{
		public OpenGlAbstractVertexAttribute CreateVertexAttribute (int location)
		{
			return new OpenGlCachedVertexAttribute(location);
		}
	}

	class OpenGlInstancedVertexAttributeFactory : IOpenGlVertexAttributeFactory
	{
		readonly IGlInstancedArrays _instancedArrays;
		
		public OpenGlInstancedVertexAttributeFactory (IGlInstancedArrays instancedArrays)
		{
			_instancedArrays = instancedArrays;
		}
		
		public OpenGlAbstractVertexAttribute CreateVertexAttribute (int location)
		{
			return new OpenGlInstancedVertexAttribute(location, _instancedArrays);
		}
	}

	class OpenGlCachedInstancedVertexAttributeFactory : IOpenGlVertexAttributeFactory
	{
		readonly IGlInstancedArrays _instancedArrays;
		
		public OpenGlCachedInstancedVertexAttributeFactory (IGlInstancedArrays instancedArrays)
		{
			_instancedArrays = instancedArrays;
		}
		
		public OpenGlAbstractVertexAttribute CreateVertexAttribute (int location)
		{
			return new OpenGlCachedInstancedVertexAttribute(location, _instancedArrays);
		}
	}

}
