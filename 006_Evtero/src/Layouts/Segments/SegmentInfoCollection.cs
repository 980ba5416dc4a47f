/*
 * Holds one axis of layout. Segment infos go through a replaceable strategy that produces an
 * overall SegmentInfo and per-segment positions and sizes. Results are cached behind two dirty
 * flags and recomputed lazily when OverallSegmentInfo or Segments is read. Padding, spacing and
 * strategy changes invalidate both, while alignment, Size and MaxSize invalidate only the segment
 * pass, which feeds the unclamped overall info into the strategy.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Layouts.Segments
{
	/// <summary>
	/// Collection, which holds reference to currently used strategy. Once some of arguments changes, collection becomes dirty
	/// and all internal structures for single element size and position values are recalculated. Single collection stores
	/// one axis.
	/// </summary>
	public class SegmentInfoCollection
	{
		#region Constructors

		public SegmentInfoCollection(int capacity, AbstractStrategy strategy)
		{
			// int.MaxValue means no clamping or offset until MaxSize is set.
			_maxSize = int.MaxValue;
			_strategy = strategy;
			_segmentInfos = new List<SegmentInfo>(capacity);
			_segments = new Segment[capacity];
			_dirty = DirtyFlags.All;
		}

		#endregion Constructors

		#region Properties

		public Size Padding
		{
			get { return _padding; }
			set
			{
				_padding = value;
				_dirty |= DirtyFlags.All;
			}
		}

		public int Spacing
		{
			get { return _spacing; }
			set
			{
				_spacing = value;
				_dirty |= DirtyFlags.All;
			}
		}

		public SegmentAlignMode AlignMode
		{
			get { return _alignMode; }
			set
			{
				_alignMode = value;
				_dirty |= DirtyFlags.Segment;
			}
		}

		public AbstractStrategy Strategy
		{
			get { return _strategy; }
			set
			{
				_strategy = value;
				_dirty |= DirtyFlags.All;
			}
		}

		public float Size
		{
			get { return _size; }
			set
			{
				if (_size != value)
				{
					_size = value;
					_dirty |= DirtyFlags.Segment;
				}
			}
		}

		public int MaxSize
		{
			get { return _maxSize; }
			set
			{
				if (_maxSize != value)
				{
					_maxSize = value;
					_dirty |= DirtyFlags.Segment;
				}
			}
		}

		public int Count
		{
			get { return _segmentInfos.Count; }
		}

		public void Add(SegmentInfo info)
		{
			// Keeps PrefferedSize at least MinimumSize, so the strategies never see a preferred
			// size below the minimum; Insert and Set do the same.
			info.PrefferedSize = Math.Max(info.MinimumSize, info.PrefferedSize);
			_segmentInfos.Add(info);
			_dirty = DirtyFlags.All;
		}

		public void Insert(int index, SegmentInfo info)
		{
			info.PrefferedSize = Math.Max(info.MinimumSize, info.PrefferedSize);
			_segmentInfos.Insert(index, info);
			_dirty = DirtyFlags.All;
		}

		public void RemoveAt(int index)
		{
			_segmentInfos.RemoveAt(index);
			_dirty = DirtyFlags.All;
		}

		public void Set(int index, SegmentInfo info)
		{
			info.PrefferedSize = Math.Max(info.MinimumSize, info.PrefferedSize);
			// The comparison runs after clamping, so an equal info leaves the caches intact.
			if (!_segmentInfos[index].Equals(info))
			{
				_segmentInfos[index] = info;
				_dirty = DirtyFlags.All;
			}
		}

		public void Clear()
		{
			_segmentInfos.Clear();
			_dirty = DirtyFlags.All;
		}

		public SegmentInfo OverallSegmentInfo
		{
			get
			{
				var info = GetOverallSegmentInfo();
				// Clamps only the returned copy; the cached _segmentInfo stays as the strategy
				// computed it.
				if (info.PrefferedSize > _maxSize)
				{
					info.PrefferedSize = _maxSize;
				}
				return info;
			}
		}

		private SegmentInfo GetOverallSegmentInfo()
		{
			if ((_dirty & DirtyFlags.SegmentInfo) != 0)
			{
				_segmentInfo = _strategy.CalculateOverallSegmentInfo(_padding, _spacing, _segmentInfos);

				_dirty &= ~DirtyFlags.SegmentInfo;
			}

			return _segmentInfo;
		}

		public Segment[] Segments
		{
			get
			{
				if ((_dirty & DirtyFlags.Segment) != 0)
				{
					if (_segments.Length < _segmentInfos.Count)
					{
						// Capacity doubles relative to Count, and entries beyond Count are left
						// over from earlier passes.
						_segments = new Segment[_segmentInfos.Count * 2];
					}

					var origin = 0f;
					var size = _size;

					// Oversized requests are laid out within MaxSize and offset by alignment; size
					// 120, max 100 and End give origin 20 and size 100.
					if (size > _maxSize)
					{
						origin = SegmentAlignment.CalculateOffset(_alignMode, _size, _maxSize);
						size = _maxSize;
					}

					// GetOverallSegmentInfo refreshes the overall info first if it is dirty, so
					// both caches are current once this pass finishes.
					_strategy.CalculateSegments(
						new StrategyParameters
					   {
						   Origin = origin,
						   AlignMode = _alignMode,
						   Padding = _padding,
						   Spacing = _spacing,
						   Size = size
					   },
						GetOverallSegmentInfo(), _segmentInfos, _segments);

					_dirty &= ~DirtyFlags.Segment;
				}

				return _segments;
			}
		}

		/// <summary>
		/// SegmentInfo guards the overall estimate, and Segment guards the positioned segments.
		/// </summary>
		[Flags]
		private enum DirtyFlags
		{
			SegmentInfo = 1 << 0,
			Segment = 1 << 1,
			All = SegmentInfo | Segment
		}

		private readonly List<SegmentInfo> _segmentInfos;
		private AbstractStrategy _strategy;
		private SegmentInfo _segmentInfo;
		private Segment[] _segments;

		private SegmentAlignMode _alignMode;
		private float _size;
		private int _maxSize;
		private Size _padding;
		private int _spacing;

		private DirtyFlags _dirty;

		#endregion Properties
	}
}
