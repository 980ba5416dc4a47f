/*
 * Update advances every debug line and maintains VisibleLines, which holds at most maxLines
 * visible lines in collection order. When only a visible line's text or colour changed, that one
 * slot is patched in place. A change in visibility or membership, or a missing array, rebuilds the
 * array and reassigns every slot.
 */
using System;
using System.Linq;
using SF.Common.DebugInfo;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class DebugLinesManager
	{
		private readonly int _maxLines;

		public DebugLinesManager(int maxLines)
		{
			_maxLines = maxLines;

			DebugLines = new DebugLinesCollection();
		}

		public DebugLinesCollection DebugLines { get; private set; }
		public LineWithColor[] VisibleLines { get; private set; }

		public void Update(float gameTime)
		{
			foreach (var line in DebugLines)
			{
				var wasVisible = line.IsVisible;
				var prevLinesWithColor = line.LineWithColor;
				line.Update(gameTime);
				DebugLines.IsCollectionModified |= line.IsVisible != wasVisible;

				// The patch is skipped once a change is flagged, because the rebuild below
				// rewrites every slot.
				if (!DebugLines.IsCollectionModified && line.IsVisible &&
				    !prevLinesWithColor.Equals(line.LineWithColor))
				{
					var index = DebugLines[line];
					if (index != -1)
					{
						VisibleLines[index] = line.LineWithColor;
					}
				}
			}

			if (DebugLines.IsCollectionModified || VisibleLines == null)
			{
				// With maxLines 3 and five visible lines, the length is 3: the first three lines
				// get slots 0 to 2 and the other two get -1.
				VisibleLines = new LineWithColor[Math.Min(DebugLines.Count(line => line.IsVisible), _maxLines)];

				var counter = 0;
				// The loop runs over a copy because it writes slots back into the same dictionary.
				foreach (var line in DebugLines.ToList())
				{
					if (line.IsVisible && counter < _maxLines)
					{
						VisibleLines[counter] = line.LineWithColor;
						DebugLines[line] = counter;
						++counter;
					}
					else
					{
						DebugLines[line] = -1;
					}
				}
				DebugLines.IsCollectionModified = false;
			}
		}
	}
}
