/*
 * On each refresh, the line reads used and total memory from the device info. It shows both in
 * megabytes together with texture memory, Bink memory and the number of loaded content managers,
 * and uses the critical colour above 80% usage.
 */
using System;
using SF.Common.DebugInfo;
using BRITEVEX.Shared.Common;
using Evtero;
using Evtero.Utils;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class MemoryDebugLine : DebugLine
	{
		private const string Format = "Memory: {0}Mb (T: {2} ({4}) | V: {3}) / {1} Mb";

		private readonly IDeviceInfo _deviceInfo;

		public MemoryDebugLine(int priority, IDeviceInfo deviceInfo)
			: base(priority, updateAfter: 60)
		{
			_deviceInfo = deviceInfo;
		}

		private static double ToMb(long bytes)
		{
			// Bytes are rounded to whole megabytes, so 1,572,864 bytes shows as 2.
			return Math.Round(bytes/1024.0/1024.0,0);
		}

		private static double ToMb(int bytes)
		{
			return Math.Round(bytes/1024.0/1024.0,0);
		}

		private static bool IsMemoryLimit(long usage, long total)
		{
			// 850 of 1000 gives 0.85, which is flagged. A zero total gives infinity, which is
			// flagged, unless usage is also zero, which gives NaN and is not flagged.
			return (float) usage/total > 0.8f;
		}

		protected override void UpdateDebugLine(float gameTime)
		{
			var currentMemoryUsage = _deviceInfo.MemoryUsage;
			var totalMemory = _deviceInfo.TotalMemory;
			var color = IsMemoryLimit(currentMemoryUsage, totalMemory)
				? DebugColors.CriticalColor
				: DebugColors.InfoColor;
			// The argument order differs from the display order: placeholder 1 is the total, shown
			// last, 2 is texture, 3 is Bink, and 4 is the manager count.
			var str = string.Format(Format, ToMb(currentMemoryUsage), ToMb(totalMemory), ToMb(PerformanceCollector.TextureMemory), ToMb(PerformanceCollector.BinkMemory), PerformanceCollector.LoadedContentManagers.Count);
			base.Update(str, color);
		}
	}
}
