// Stand-in for the Xamarin.Android host (Mono.Android): android.hardware's sensors.
// The stand-in device has no sensors: none is found, so no reading ever arrives.
using System;
using System.Collections.Generic;
using Android.Runtime;

namespace Android.Hardware
{
	public enum SensorType
	{
		Accelerometer = 1,
		MagneticField = 2,
	}

	public enum SensorDelay
	{
		Game = 1,
	}

	public enum SensorStatus
	{
	}

	public sealed class Sensor : Java.Lang.Object
	{
		Sensor ()
		{
		}

		public float MaximumRange { get; }
	}

	public sealed class SensorEvent : Java.Lang.Object
	{
		SensorEvent ()
		{
		}

		public IList<float> Values { get; }
	}

	public interface ISensorEventListener : IJavaObject
	{
		void OnAccuracyChanged (Sensor sensor, [GeneratedEnum] SensorStatus accuracy);

		void OnSensorChanged (SensorEvent e);
	}

	public class SensorManager : Java.Lang.Object
	{
		internal SensorManager ()
		{
		}

		public Sensor GetDefaultSensor (SensorType type)
		{
			return null;
		}

		public bool RegisterListener (ISensorEventListener listener, Sensor sensor, SensorDelay rateUs)
		{
			return sensor != null;
		}

		public void UnregisterListener (ISensorEventListener listener)
		{
		}

		public void UnregisterListener (ISensorEventListener listener, Sensor sensor)
		{
		}

		/// <summary>
		/// Fills R (3x3, row by row) with the rotation from the device's frame to the world's (x east,
		/// y north, z up), from gravity and the geomagnetic field. Answers false, leaving R as it
		/// was, when the readings give no direction (free fall, or a field along gravity).
		/// I, the inclination matrix, is not asked for here.
		/// </summary>
		public static bool GetRotationMatrix (float[] R, float[] I, float[] gravity, float[] geomagnetic)
		{
			float ax = gravity [0], ay = gravity [1], az = gravity [2];
			float ex = geomagnetic [0], ey = geomagnetic [1], ez = geomagnetic [2];
			float hx = ey * az - ez * ay, hy = ez * ax - ex * az, hz = ex * ay - ey * ax;
			var normH = (float) Math.Sqrt (hx * hx + hy * hy + hz * hz);
			var normA = (float) Math.Sqrt (ax * ax + ay * ay + az * az);
			if (normH < 0.1f || normA == 0)
				return false;
			hx /= normH; hy /= normH; hz /= normH;
			ax /= normA; ay /= normA; az /= normA;
			float mx = ay * hz - az * hy, my = az * hx - ax * hz, mz = ax * hy - ay * hx;
			R [0] = hx; R [1] = hy; R [2] = hz;
			R [3] = mx; R [4] = my; R [5] = mz;
			R [6] = ax; R [7] = ay; R [8] = az;
			return true;
		}

		/// <summary>
		/// Azimuth, pitch and roll, in radians, of the rotation matrix R.
		/// </summary>
		public static float[] GetOrientation (float[] R, float[] values)
		{
			values [0] = (float) Math.Atan2 (R [1], R [4]);
			values [1] = (float) Math.Asin (-R [7]);
			values [2] = (float) Math.Atan2 (-R [6], R [8]);
			return values;
		}
	}
}
