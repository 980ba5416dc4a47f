/*
 * Defines scroll command payloads that share direction, duration, interval and indent. Subclasses
 * differ in what the scroll targets: one node path, two vector positions, or a from node and a to
 * node.
 */
using System;

namespace Communicator.Core
{
    public abstract class ScrollEvent
    {
        public Direction Direction { get; set; }
        public Int32 Duration { get; set; }
        public Int32 Interval { get; set; }
        public Int32 Indent { get; set; }
    }

    public class ScrollEventCommand : ScrollEvent
    {
        public NodePath Path {get; set;}
        public ScrollEventCommand()
        {
            // Each subclass repeats the same defaults (down, duration 700, indent 5, interval 50);
            // changing one does not change the others.
            Direction = Direction.Down;
            Duration = 700;
            Indent = 5;
            Interval = 50;
        }
    }

    public class ScrollPositionsCommand : ScrollEvent
    {
        public Vector2DSubstitute From { get; set; }
        public Vector2DSubstitute To { get; set; }

        public ScrollPositionsCommand()
        {
            Direction = Direction.Down;
            Duration = 700;
            Indent = 5;
            Interval = 50;
        }
    }

    public class ScrollToEventCommand : ScrollEvent
    {
        public NodePath From { get; set; }
        public NodePath To { get; set; }

        public ScrollToEventCommand()
        {
            Direction = Direction.Down;
            Duration = 700;
            Indent = 5;
            Interval = 50;
        }
    }
}
