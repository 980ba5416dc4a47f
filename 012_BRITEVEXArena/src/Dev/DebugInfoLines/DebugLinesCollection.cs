/*
 * Keeps debug lines in key order, each mapped to a slot index where -1 means no slot. Add, Remove
 * and AddRange set IsCollectionModified so that the consumer rebuilds its slots, and the indexer
 * reads and writes a line's slot.
 */
using System.Collections;
using System.Collections.Generic;
using SF.Common.DebugInfo;

namespace BRITEVEX.Arena.Dev.DebugInfoLines
{
	public class DebugLinesCollection : IEnumerable<DebugLine>
	{
		public DebugLinesCollection()
		{
			_debugLines = new SortedDictionary<DebugLine, int>();
			IsCollectionModified = true;
		}

		public void Add(DebugLine line)
		{
			// A new line starts with no slot. Adding a line that is already present throws, as
			// SortedDictionary.Add does.
			_debugLines.Add(line, -1);
			IsCollectionModified = true;
		}

		public void Remove(DebugLine line)
		{
			_debugLines.Remove(line);
			IsCollectionModified = true;
		}

		public IEnumerator<DebugLine> GetEnumerator()
		{
			return _debugLines.Keys.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public int this[DebugLine line]
		{
			get { return _debugLines[line]; }
			set { _debugLines[line] = value; }
		}

		public void AddRange(IEnumerable<DebugLine> debugLines)
		{
			foreach (var line in debugLines)
			{
				Add(line);
			}
		}

		private readonly SortedDictionary<DebugLine, int> _debugLines;
		public bool IsCollectionModified;
	}
}
