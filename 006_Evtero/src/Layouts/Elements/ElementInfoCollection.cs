/*
 * Caches a two-axis layout. Element infos are kept in a list, and a pluggable strategy turns them
 * into an overall size estimate and into per-element Element rectangles. Two dirty flags track
 * which result is stale. Padding, spacing and strategy changes mark both, while alignment, Size
 * and MaxSize mark only the element pass. Results are computed lazily when OverallElementInfo or
 * Elements is read, and Elements reuses the overall info as input to the strategy.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Layouts.Elements
{
	/// <summary>
	/// Collection, which holds reference to currently used strategy. Once some of arguments changes, collection becomes dirty
	/// and all internal structures for single element size and position values are recalculated. Callection provides
	/// alignment specification for both axes.
	/// </summary>
	public class ElementInfoCollection
	{
		#region Constructors

		public ElementInfoCollection(int capacity, AbstractStrategy strategy)
		{
			// MaxSize starts at int.MaxValue on both axes, so no clamping or alignment offset
			// happens until a caller sets it.
			_maxSize = new Size(int.MaxValue, int.MaxValue);
			_strategy = strategy;
			_elementInfos = new List<ElementInfo>(capacity);
			_elements = new Element[capacity];
			_dirty = DirtyFlags.All;
		}

		#endregion Constructors

		#region Properties

		public Rectangle Padding
		{
			get { return _padding; }
			set
			{
				_padding = value;
				_dirty |= DirtyFlags.All;
			}
		}

		public Size Spacing
		{
			get { return _spacing; }
			set
			{
				_spacing = value;
				_dirty |= DirtyFlags.All;
			}
		}

		public Segments.SegmentAlignMode HAlignMode
		{
			get { return _hAlignMode; }
			set
			{
				_hAlignMode = value;
				_dirty |= DirtyFlags.Element;
			}
		}

		public Segments.SegmentAlignMode VAlignMode
		{
			get { return _vAlignMode; }
			set
			{
				_vAlignMode = value;
				_dirty |= DirtyFlags.Element;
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

		public SizeF Size
		{
			get { return _size; }
			set
			{
				if (!_size.Equals(value))
				{
					_size = value;
					_dirty |= DirtyFlags.Element;
				}
			}
		}
		
		public Size MaxSize
		{
			get { return _maxSize; }
			set
			{
				if (!_maxSize.Equals(value))
				{
					_maxSize = value;
					_dirty |= DirtyFlags.Element;
				}
			}
		}

		public int Count
		{
			get { return _elementInfos.Count; }
		}

		public void Add(ElementInfo info)
		{
			// Raises the preferred size to at least the minimum, so strategies never see a
			// preferred size below the minimum; for example, minimum 40 and preferred 10 becomes
			// preferred 40. Insert and Set apply the same clamp.
			info.Width.PrefferedSize = Math.Max(info.Width.MinimumSize, info.Width.PrefferedSize);
			info.Height.PrefferedSize = Math.Max(info.Height.MinimumSize, info.Height.PrefferedSize);

			_elementInfos.Add(info);
			_dirty = DirtyFlags.All;
		}

		public void Insert(int index, ElementInfo info)
		{
			info.Width.PrefferedSize = Math.Max(info.Width.MinimumSize, info.Width.PrefferedSize);
			info.Height.PrefferedSize = Math.Max(info.Height.MinimumSize, info.Height.PrefferedSize);

			_elementInfos.Insert(index, info);
			_dirty = DirtyFlags.All;
		}

		public void RemoveAt(int index)
		{
			_elementInfos.RemoveAt(index);
			_dirty = DirtyFlags.All;
		}

		public void Set(int index, ElementInfo info)
		{
			info.Width.PrefferedSize = Math.Max(info.Width.MinimumSize, info.Width.PrefferedSize);
			info.Height.PrefferedSize = Math.Max(info.Height.MinimumSize, info.Height.PrefferedSize);
			// The comparison runs after clamping, so setting an info equal to the stored one keeps
			// the cached results.
			if (!_elementInfos[index].Equals(info))
			{
				_elementInfos[index] = info;
				_dirty = DirtyFlags.All;
			}
		}

		public void Clear()
		{
			_elementInfos.Clear();
			_dirty = DirtyFlags.All;
		}

		public ElementInfo OverallElementInfo
		{
			get
			{
				var info = GetElementInfo();
				// Only the returned copy is clamped to MaxSize; the cached value and the info
				// passed to CalculateElements stay unclamped.
				if (info.Width.PrefferedSize > _maxSize.Width)
				{
					info.Width.PrefferedSize = _maxSize.Width;
				}
				if (info.Height.PrefferedSize > _maxSize.Height)
				{
					info.Height.PrefferedSize = _maxSize.Height;
				}
				return info;
			}
		}

		private ElementInfo GetElementInfo()
		{
			if ((_dirty & DirtyFlags.ElementInfo) != 0)
			{
				_elementInfo = _strategy.CalculateOverallElementInfo(_padding, _spacing, _elementInfos);
				_dirty &= ~DirtyFlags.ElementInfo;
			}

			return _elementInfo;
		}

		public Element[] Elements
		{
			get
			{
				if ((_dirty & DirtyFlags.Element) != 0)
				{
					// Grows to twice the count so repeated adds do not reallocate each time. The
					// array can be longer than Count, and entries past Count keep values from
					// earlier passes, so readers should stop at Count.
					if (_elements.Length < _elementInfos.Count)
					{
						_elements = new Element[_elementInfos.Count * 2];
					}
					
					var origin = Vector2D.Zero;
					var size = _size;

					// When the requested size exceeds MaxSize, layout runs inside MaxSize and is
					// shifted by the alignment mode; width 300, max 200 and Middle give origin.X
					// 50 and width 200.
					if (size.Width > _maxSize.Width)
					{
						origin.X = Evtero.Layouts.Segments.SegmentAlignment.CalculateOffset(_hAlignMode, _size.Width, _maxSize.Width);
						size.Width = _maxSize.Width;
					}
					if (size.Height > _maxSize.Height)
					{
						origin.Y = Evtero.Layouts.Segments.SegmentAlignment.CalculateOffset(_vAlignMode, _size.Height, _maxSize.Height);
						size.Height = _maxSize.Height;
					}

					_strategy.CalculateElements(
						new StrategyParameters
						{
							Origin = origin,
							HAlignMode = _hAlignMode,
							VAlignMode = _vAlignMode,
							Padding = _padding,
							Spacing = _spacing,
							Size = size
						},
						GetElementInfo(), _elementInfos, _elements);

					_dirty &= ~DirtyFlags.Element;
				}

				return _elements;
			}
		}

		/// <summary>
		/// ElementInfo marks the strategy's overall estimate as stale, and Element marks the
		/// positioned elements as stale.
		/// </summary>
		[Flags]
		private enum DirtyFlags
		{
			ElementInfo = 1 << 0,
			Element = 1 << 1,
			All = ElementInfo | Element
		}

		private readonly List<ElementInfo> _elementInfos;
		private AbstractStrategy _strategy;
		private ElementInfo _elementInfo;
		private Element[] _elements;

		private Evtero.Layouts.Segments.SegmentAlignMode _hAlignMode;
		private Evtero.Layouts.Segments.SegmentAlignMode _vAlignMode;
		private SizeF _size;
		private Rectangle _padding;
		private Size _spacing;
		private Size _maxSize;

		private DirtyFlags _dirty;

		#endregion Properties
	}
}
