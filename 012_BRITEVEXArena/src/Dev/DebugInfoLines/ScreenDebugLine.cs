/*
 * Each refresh formats the display mode size, its width-to-height ratio, and the device's parallel
 * projection into one line, using a format string that has resFormat appended.
 */
using SF.Common.DebugInfo;
using BRITEVEX.Shared.Common;
using Evtero;
using Evtero.Graphics;
using Evtero.Platform;
using Evtero.Utils;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class ScreenDebugLine : DebugLine
	{
		public ScreenDebugLine(int priority, ResourceFormat resFormat, IGameView adapter, IGraphicsDevice device)
			: base(priority, updateAfter: 60)
		{
			_adapter = adapter;
			_device = device;
			// resFormat becomes part of the format string, so any braces in it are read as
			// placeholders.
			_format = "Size(@{0:F3}) Mode({1:x}@{2:F3}) Coord{3:x}" + resFormat;
		}
		protected override void UpdateDebugLine(float gameTime)
		{
			var display = _adapter.CurrentDisplayMode.Size;
			var projection = _device.ProjectionState.Description.ParallelProjection;
			var hResFactor = (float)display.Width / display.Height;
			// This is the same ratio as the line above; 1920 by 1080 gives 1.778 for both.
			float vRESFactor = 1.0f * display.Width / display.Height;
			var str = string.Format(_format, hResFactor, display, vRESFactor, projection);
			base.Update(str, null);
		}

		private readonly string _format;
		private readonly IGameView _adapter;
		private readonly IGraphicsDevice _device;
	}
}
