/*
 * Computes scroll bar geometry: from a page size, a content size and a scroll position it derives
 * the thumb size and the thumb position on a track of VirtContentSize units. NumericBar keeps the
 * inputs in a BarParameters value. Each setter passes that value by reference to the current
 * strategy, which writes the thumb values into a BarResult, and then ValueChange is raised with
 * position, thumb size and track size. FixedStrategy keeps a constant thumb size, while
 * ProportionalStrategy sizes the thumb by the visible share of the content.
 */
using System;
using OpenTK.Graphics;

namespace Evtero.Utils {

    public abstract class AbstractBarStrategy {
        /// <summary>
        /// The slot index this strategy occupies in a BarStrategyCollection.
        /// </summary>
        public readonly int IntType;

        public abstract void Calculate(ref BarParameters parameters, ref BarResult result);

        protected AbstractBarStrategy(int intType) {
            IntType = intType;
        }
    }

    public class BarStrategyCollection {
        public const int FixedStrategy = 0;
        public const int ProportionalStrategy = 1;

        public BarStrategyCollection() : this(2) {}

        /// <summary>
        /// A larger size leaves slots beyond the two built-in strategies for derived collections to
        /// fill.
        /// </summary>
        protected BarStrategyCollection(int size) {
            Strategies = new AbstractBarStrategy[size];
            Strategies[FixedStrategy] = new Utils.FixedStrategy(FixedStrategy);
            Strategies[ProportionalStrategy] = new Utils.ProportionalStrategy(ProportionalStrategy);
        }

        public AbstractBarStrategy this[int index] {
            get { return Strategies[index]; }
        }

        protected AbstractBarStrategy[] Strategies;

        /// <summary>
        /// A shared instance created once, when the type is initialized.
        /// </summary>
        public static BarStrategyCollection DefaultStrategyCollection = new BarStrategyCollection();
    }

    public class NumericBar {
        public NumericBar(AbstractBarStrategy strategy) {
            _strategy = strategy;
            // The minimum thumb size is read from the static default at construction, so later
            // changes to DefaultMinVirtualPageSize do not affect existing bars. No calculation
            // runs until an input is set.
            _barParameters = new BarParameters {
                                                   MinDefaultVirtPageSize = DefaultMinVirtualPageSize,
                                               };
            _result = new BarResult();
        }

        public AbstractBarStrategy Strategy {
            get { return _strategy; }
            set {
                // The new strategy is applied to the current inputs at once, so listeners see the
                // new geometry without another setter call.
                if(!ReferenceEquals(_strategy, value)) {
                    _strategy = value;

                    _strategy.Calculate(ref _barParameters, ref _result);
                    DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
                }
            }
        }

        public int MinDefaultVirtualPageSize {
            get { return _barParameters.MinDefaultVirtPageSize; }
            set {
                // Recalculates only when the minimum actually changes.
                if(_barParameters.MinDefaultVirtPageSize != value) {
                    _barParameters.MinDefaultVirtPageSize = value;

                    _strategy.Calculate(ref _barParameters, ref _result);
                    DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
                }
            }
        }

        public void SetContentParameters(int pageSize, int contentSize) {
            _barParameters.PageSize = pageSize;
            _barParameters.ContentSize = contentSize;

            _strategy.Calculate(ref _barParameters, ref _result);
            DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
        }

        public void SetVirtualContentSize(int minDefaultVirtPageSize, int virtContentSize) {
            _barParameters.VirtContentSize = virtContentSize;
            // A value of zero or less keeps the current minimum thumb size and updates only the
            // track size.
            if(minDefaultVirtPageSize > 0)
                _barParameters.MinDefaultVirtPageSize = minDefaultVirtPageSize;

            _strategy.Calculate(ref _barParameters, ref _result);
            DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
        }

        public void SetParameters(int pageSize, int contentSize, int virtContentSize) {
            _barParameters.VirtContentSize = virtContentSize;
            _barParameters.PageSize = pageSize;
            _barParameters.ContentSize = contentSize;

            _strategy.Calculate(ref _barParameters, ref _result);
            DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
        }

        public float VirtualContentPosition { get { return _result.VirtPos; } }

        public float ContentPosition {
            get { return _barParameters.Position; }
            set {
                // The position is stored as given and any clamping happens in the strategy, so the
                // getter can return a value outside the content range.
                _barParameters.Position = value;

                _strategy.Calculate(ref _barParameters, ref _result);
                DoChange(_result.VirtPos, _result.VirtPageSize, _barParameters.VirtContentSize);
            }
        }

        protected void DoChange(float virtPos, int virtPageSize, int virtContentSize) {
            if(ValueChange != null)
                ValueChange(virtPos, virtPageSize, virtContentSize);
        }

        public bool HasScrollingContent() {
            return _barParameters.ContentSize > _barParameters.PageSize;
        }

        public event Action<float, int, int> ValueChange;

        private AbstractBarStrategy _strategy;
        private BarParameters _barParameters;
        private BarResult _result;

        public static int DefaultMinVirtualPageSize = 10;
    }

    public class FixedStrategy : AbstractBarStrategy {
        public FixedStrategy(int intType) : base(intType) {}

        /// <summary>
        /// The thumb keeps a constant size. The position is scaled from the content range [0,
        /// ContentSize - PageSize] to the track range [0, VirtContentSize -
        /// MinDefaultVirtPageSize]. Example: content 1000, page 200, track 110, thumb 10 gives
        /// factor 100/800, so position 400 maps to 50. If ContentSize equals PageSize, the factor
        /// is 0 and the position maps to 0.
        /// </summary>
        public override void Calculate(ref BarParameters parameters, ref BarResult result) {
            float virtMaxPos = parameters.VirtContentSize - parameters.MinDefaultVirtPageSize;
            float factor = parameters.ContentSize != parameters.PageSize ? virtMaxPos / (parameters.ContentSize - parameters.PageSize) : 0;

            // Positions outside the content range are clamped, so the thumb stops at an end of the
            // track.
            result.VirtPos = MathHelper.Clamp(parameters.Position * factor, 0, virtMaxPos);
            result.VirtPageSize = parameters.MinDefaultVirtPageSize;
        }
    }

    public class ProportionalStrategy : AbstractBarStrategy {
        public ProportionalStrategy(int intType) : base(intType) {}

        public override void Calculate(ref BarParameters parameters, ref BarResult result) {
            float position = parameters.Position;
            int contentSize = parameters.ContentSize;
            // Scrolling past either end is treated as extra content. A negative position adds its
            // magnitude to the content and pins the position to 0, so the thumb shrinks while
            // staying at the start.
            if(position < 0) {
                contentSize -= (int)position;
                position = 0;
            }
            // Past the far end, the content is stretched to position + PageSize and the position
            // is pinned to the new end. When ContentSize is not larger than PageSize this branch
            // also runs and makes the content exactly one page.
            if(position > contentSize - parameters.PageSize) {
                contentSize = (int)position + parameters.PageSize;
                position = contentSize - parameters.PageSize;
            }

            // Example: page 200, content 1000, track 100 and minimum 10 give a thumb of 20; at
            // position 400 the thumb sits at 400 * 80 / 800 = 40. At position -100 the content
            // becomes 1100, and the thumb is 18 at 0.
            result.VirtPageSize = (int)Math.Max(parameters.MinDefaultVirtPageSize, (float)parameters.PageSize / contentSize * parameters.VirtContentSize);
            result.VirtPos = position * (parameters.VirtContentSize - result.VirtPageSize);

            // When the content is no larger than a page, the thumb is at least the track size, the
            // position is 0, and the division is skipped.
            if(contentSize - parameters.PageSize > 0)
                result.VirtPos /= (contentSize - parameters.PageSize);
        }
    }
}
