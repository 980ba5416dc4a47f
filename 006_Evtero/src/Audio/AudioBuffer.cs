/*
 * Base for backend audio buffers whose capacity Size is fixed at construction; SetData forwards
 * the format, array and count unchanged to the backend's SetDataInternal.
 */
using Evtero.Utils;

namespace Evtero.Audio
{
	public abstract class AudioBuffer : Disposable
	{
		#region Fields

		public readonly int Size;

		#endregion Fields

		#region Constructors

		protected AudioBuffer(int size)
		{
			Size = size;
		}

		#endregion Constructors

		#region Methods

		protected abstract void SetDataInternal(PcmFormat format, byte[] data, int dataSize);

		public void SetData(PcmFormat format, byte[] data, int size)
		{
			SetDataInternal(format, data, size);
		}

		protected override void Dispose(bool disposing)
		{
		}

		#endregion Methods
	}
}
