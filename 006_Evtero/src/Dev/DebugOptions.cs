/*
 * Process-wide static switches; the bools start false and TargetObject starts null until code
 * assigns them.
 */
namespace Evtero.Dev
{
    public static class DebugOptions
    {
        public static bool DrawBounds;
        public static bool DrawTouchArea;
        public static bool DisableEffectProgram;
        public static bool DisableBatchState;
        public static object TargetObject;
        public static bool MarkTransformedSprites;
        public static bool MarkTransformedText;
    }
}
