/*
 * Accelerometer that can be started and stopped, reports whether it is supported and emits
 * readings; a factory creates it asynchronously.
 */
using System;
using System.Threading.Tasks;

namespace Core.Device.Sensors
{
	public interface IAccelerometer : IDisposable
	{
		void Start();
		void Stop();
		bool IsSupported { get; }
		event Action<AccelerometerReading> CurrentValueChanged;
	}

	public interface IAccelerometerFactory
	{
		Task<IAccelerometer> Create();
	}
}
