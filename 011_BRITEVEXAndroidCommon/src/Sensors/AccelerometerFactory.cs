/*
 * Builds the platform accelerometer asynchronously on the main thread's task scheduler. It looks
 * up the default accelerometer sensor and wraps it together with the thread environment and root
 * event aggregator. Any exception during the lookup or the wrapping yields a stub accelerometer
 * instead of a faulted task.
 */
using System;
using System.Threading.Tasks;
using Android.Content;
using Android.Hardware;
using Android.Runtime;
using Evtero;
using Core.Device.Sensors;
using BRITEVEX.Shared;
using XLog;

namespace BRITEVEX.Android.Common.Sensors
{
    public class AccelerometerFactory : IAccelerometerFactory
    {
        private static readonly Logger Log = LogManager.Default.GetLogger("AccelerometerFactory");

        private readonly global::Android.App.Activity _activity;
        private readonly IThreadEnvironment _mainThreadEnvironment;
        private readonly RootEventAggregator _eventAggregator;

        public AccelerometerFactory(global::Android.App.Activity activity, RootEventAggregator eventAggregator, IThreadEnvironment mainThreadEnvironment)
        {
            _activity = activity;
            _mainThreadEnvironment = mainThreadEnvironment;
            _eventAggregator = eventAggregator;
        }

        public Task<IAccelerometer> Create()
        {
            // A TaskFactory over the main-thread scheduler runs the body on that thread, so the
            // returned task completes only after the main thread has run it.
            return new TaskFactory(_mainThreadEnvironment.TaskScheduler).
                StartNew(() =>
                    {
                        try
                        {
                            var sensorManager = (SensorManager)_activity.GetSystemService(Context.SensorService);

                            var sensor = sensorManager.GetDefaultSensor(SensorType.Accelerometer);

                            return (IAccelerometer)new AccelerometerWrapper(sensorManager, sensor, _mainThreadEnvironment, _eventAggregator);
                        }
                        catch (Exception ex)
                        {
                            Log.Error("Failed to get sensor service, returning stub accelerometer.", ex);
                            // The failure shows only in the log; callers still receive an
                            // IAccelerometer.
                            return new AccelerometerStub();
                        }
                    });
        }
    }
}
