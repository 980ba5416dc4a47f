using System;

namespace ReelsEngine.BaseGame
{
    /// <summary>
    /// An icon on the stopped reels: its reel, line and drawable index, and whether it plays its
    /// win animation. Equal when reel, line and drawable index are equal.
    /// </summary>
    public class IconIndex : IEquatable<IconIndex>
    {
        public readonly int Reel;
        public readonly int Line;
        public readonly int DrawableIndex;
        public readonly bool IsAnimated;

        public IconIndex(int reel, int line, int drawableIndex, bool isAnimated)
        {
            Reel = reel;
            Line = line;
            DrawableIndex = drawableIndex;
            IsAnimated = isAnimated;
        }

        public bool Equals(IconIndex other)
        {
            return other != null && Reel == other.Reel && Line == other.Line && DrawableIndex == other.DrawableIndex;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as IconIndex);
        }

        public override int GetHashCode()
        {
            return (Reel * 397 ^ Line) * 397 ^ DrawableIndex;
        }
    }
}
