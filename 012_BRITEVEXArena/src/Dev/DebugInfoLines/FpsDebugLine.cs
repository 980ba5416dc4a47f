/*
 * Every frame, Update records the gap between successive TotalTime readings into a 60-sample
 * rolling average before calling the base Update. UpdateDebugLine turns that average into frames
 * per second and computes overdraw against the default projection area. It formats these with the
 * frame's draw-call count and uses the warning colour when any fixed limit is crossed.
 */
using System;
using SF.Common.DebugInfo;
using Evtero;
using Evtero.Utils;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class FpsDebugLine : DebugLine
	{
		private const string Format = "Batches: {0} FPS: {1:N1} OD:{2:F1}";

		public FpsDebugLine(int priority, Evtero.Game game) : base(priority, updateAfter: 10)
		{
			_game = game;
			_samplesPassed = 0;
			_previousSpan = TimeSpan.Zero;

			_doubleTimingsCounter = new DoubleTimingsCounter(60);
		}

		private bool IsPerfWarning(float fps, float odRate)
		{
			// The line is flagged when there are more than 30 draw calls, FPS is below 50, or
			// overdraw is above 5.
			return _game.Platform.GraphicsDevice.FrameStatistic.DrawCallsCount > 30 ||fps < 50 || odRate > 5;
		}

		public override void Update(float frameTime)
		{
			var currentTotalTime = _game.TotalTime;
			// The timing comes from the game clock between calls, not from the frameTime argument.
			var deltaTime = currentTotalTime - _previousSpan;
			_previousSpan = _game.TotalTime;
			_doubleTimingsCounter.Push(deltaTime.TotalMilliseconds);

			base.Update(frameTime);
		}

		protected override void UpdateDebugLine(float gameTime)
		{
			var averageMillis = _doubleTimingsCounter.Average;
			var fps = 1000f; // Number of milliseconds per second
			fps /= averageMillis;
			// Round to the nearest half
			fps = (float)Math.Round(fps*2)/2;
			RectangleF projection = _game.RenderSupport.DefaultProjectionState.Description.ParallelProjection;
			RectangleF viewport = projection;
			var viewportArea = viewport.Width*viewport.Height;
			// Overdraw is drawn pixels divided by the projection area, so 1.0 means the area was
			// filled exactly once.
			var fillRate = (float)PerformanceCollector.DrawnPixels/viewportArea;
            var formattedText = string.Format(Format,_game.Platform.GraphicsDevice.FrameStatistic.FrameDrawCallsCount, fps, fillRate);
			var color = IsPerfWarning(fps, fillRate) ? DebugColors.WarningColor : DebugColors.InfoColor;
			base.Update(formattedText, color);
			_samplesPassed = 0;
		}

		private readonly Evtero.Game _game;
		private readonly DoubleTimingsCounter _doubleTimingsCounter;
		private int _samplesPassed;
		private TimeSpan _previousSpan;
	}

	public class DoubleTimingsCounter
	{
		private readonly int _count;
		private readonly double[] _data;
		private int _index;
		private double _average;

		public DoubleTimingsCounter(int count)
		{
			_count = count;
			_index = 0;
			_data = new double[_count];
		}

		public void Push(double item)
		{
			var oldItem = _data[_index%_count];
			_data[_index%_count] = item;
			++_index;

			if (_index <= _count)
			{
				// Until the buffer is full, this is the plain mean of the samples so far. Pushing
				// 10 and then 20 gives (1*10+20)/2 = 15.
				_average = ((_index - 1) *_average + item) / _index;
				return;
			}

			// Once the buffer is full, each push replaces the oldest sample and shifts the mean by
			// their difference divided by the count.
			_average += (item - oldItem) / _count;
		}

		public float Average => (float)_average;
	}
}
