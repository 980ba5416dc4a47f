/*
 * Shows one render pass. Each refresh pushes that pass's timing, truncated to an int, into a
 * 60-sample rolling average, hides the line while the average is below 1, and prints the pass name
 * with the average right-aligned to width 2 and no decimals.
 */
using SF.Common.DebugInfo;
using Evtero;
using Evtero.Utils;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class PassesTimingsDebugLine : DebugLine
	{
		public PassesTimingsDebugLine(int priority, int passWindowIndex)
			: base(priority, updateAfter: 1)
		{
			_passWindowIndex = passWindowIndex;
			_intTimingsCounter = new IntTimingsCounter(60);
		}

		protected override void UpdateDebugLine(float gameTime)
		{
			_intTimingsCounter.Push((int)PerformanceCollector.PassTimings[_passWindowIndex]);
			// Visibility is set here, so the manager sees it change during this line's update and
			// rebuilds its slots.
			IsVisible = _intTimingsCounter.Average >= 1;
			var str = string.Format("{0}: {1,2:F0}", PerformanceCollector.Passes[_passWindowIndex],
				_intTimingsCounter.Average);
			base.Update(str, null);
		}

		private readonly int _passWindowIndex;
		private readonly IntTimingsCounter _intTimingsCounter;

		public class IntTimingsCounter
		{
			private readonly int _count;
			private readonly int[] _data;
			private int _index;
			private double _average;

			public IntTimingsCounter(int count)
			{
				_count = count;
				_data = new int[count];
				_average = 0;
			}

			/// <summary>
			/// This uses the same rolling-mean scheme as the FPS counter, but with int samples.
			/// </summary>
			public void Push(int item)
			{
				var oldItem = _data[_index%_count];
				_data[_index%_count] = item;
				++_index;

				if (_index <= _count)
				{
					_average = ((_index - 1)*_average + item)/_index;
					return;
				}

				// The cast keeps the step fractional. A difference of 2 over 60 would otherwise
				// divide to 0.
				_average += (item - oldItem)/(double) _count;
			}

			public double Average
			{
				get { return _average; }
			}
		}
	}
}
