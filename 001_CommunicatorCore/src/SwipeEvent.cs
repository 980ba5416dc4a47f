/*
 * Defines swipe command payloads with direction, acceleration, interval and indent.
 * SwipeEventCommand targets one node and SwipeToEventCommand goes from one node to another, both
 * through the SwipeEvent base; SwipeReelEventCommand stands alone with its own copies of these
 * properties plus a reel index.
 */
using System;

namespace Communicator.Core
{
    public class SwipeReelEventCommand
    {
        public NodePath Path { get; set; }
        public Int32 ReelIndex { get; set; }
        public Direction Direction { get; set; }
        public Double Acceleration { get; set; }
        public Int32 Interval { get; set; }
        public Int32 Indent { get; set; }

        public SwipeReelEventCommand()
        {
            // Defaults to up where the other swipes default to right; ReelIndex is left at 0.
            Direction = Direction.Up;
            Acceleration = 0.0048996773803978399;
            Indent = 5;
            Interval = 20;
        }
    }

    public abstract class SwipeEvent
    {
        public Direction Direction { get; set; }
        public Double Acceleration { get; set; }
        public Int32 Interval { get; set; }
        public Int32 Indent { get; set; }
    }

    public class SwipeEventCommand: SwipeEvent
    {
        public NodePath Path { get; set; }

        public  SwipeEventCommand()
        {
            Direction = Direction.Right;
            Acceleration = 0.0048996773803978399;
            Indent = 5;
            Interval = 20;
        }
    }

    public class SwipeToEventCommand : SwipeEvent
    {
        public NodePath From { get; set; }
        public NodePath To { get; set; }

        public  SwipeToEventCommand()
        {
            Direction = Direction.Right;
            Acceleration = 0.0048996773803978399;
            // Indent defaults to 0 here, while the other swipe commands use 5.
            Indent = 0;
            Interval = 20;
        }
    }
}
