using System;
using System.Threading;
using Evtero;

namespace SF.Common.DebugInfo
{
    /// <summary>
    /// A line of text in one colour.
    /// </summary>
    public struct LineWithColor : IEquatable<LineWithColor>
    {
        public readonly string Text;
        public readonly Color Color;

        public LineWithColor(string text, Color color)
        {
            Text = text;
            Color = color;
        }

        public bool Equals(LineWithColor other)
        {
            return Text == other.Text && Color.Equals(other.Color);
        }

        public override bool Equals(object obj)
        {
            return obj is LineWithColor && Equals((LineWithColor)obj);
        }

        public override int GetHashCode()
        {
            return (Text ?? string.Empty).GetHashCode() ^ Color.GetHashCode();
        }
    }

    public class DebugColors
    {
        public Color InfoColor = Color.White;
        public Color WarningColor = Color.Yellow;
        public Color CriticalColor = Color.Red;
    }

    /// <summary>
    /// A line of the debug overlay. Lines sort by priority, highest first; lines of equal priority
    /// keep the order they were made in. The text is rebuilt on every updateAfter-th Update.
    /// </summary>
    public class DebugLine : IComparable<DebugLine>
    {
        private static long _created;

        private readonly long _order;
        private readonly int _updateAfter;
        private int _updates;

        public DebugLine(int priority, string text) : this(priority, updateAfter: 0)
        {
            LineWithColor = new LineWithColor(text, DebugColors.InfoColor);
        }

        protected DebugLine(int priority, int updateAfter)
        {
            Priority = priority;
            _updateAfter = updateAfter;
            _order = Interlocked.Increment(ref _created);
            DebugColors = new DebugColors();
            IsVisible = true;
        }

        public int Priority { get; }

        public bool IsVisible { get; protected set; }

        public LineWithColor LineWithColor { get; private set; }

        protected DebugColors DebugColors { get; }

        public virtual void Update(float frameTime)
        {
            if (_updateAfter <= 0)
            {
                return;
            }
            if (++_updates >= _updateAfter)
            {
                _updates = 0;
                UpdateDebugLine(frameTime);
            }
        }

        protected virtual void UpdateDebugLine(float gameTime)
        {
        }

        /// <summary>
        /// Without a colour the line is shown in the info colour.
        /// </summary>
        protected void Update(string text, Color? color)
        {
            LineWithColor = new LineWithColor(text, color ?? DebugColors.InfoColor);
        }

        public int CompareTo(DebugLine other)
        {
            var byPriority = other.Priority.CompareTo(Priority);
            return byPriority != 0 ? byPriority : _order.CompareTo(other._order);
        }
    }

    /// <summary>
    /// A line whose text and colour come from a function.
    /// </summary>
    public class CustomDebugLine : DebugLine
    {
        private readonly Func<float, DebugColors, LineWithColor> _line;

        public CustomDebugLine(int priority, Func<float, DebugColors, LineWithColor> line, int updateAfter) : base(priority, updateAfter)
        {
            _line = line;
        }

        protected override void UpdateDebugLine(float gameTime)
        {
            var line = _line(gameTime, DebugColors);
            Update(line.Text, line.Color);
        }
    }

    /// <summary>
    /// The debug overlay; its running log is shown while ShowRunningLog is on.
    /// </summary>
    public interface IDebugDisplay
    {
        bool ShowRunningLog { get; set; }
    }
}
