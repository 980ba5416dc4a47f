using System;
using System.Linq;

namespace SF.Common.Screen
{
    /// <summary>
    /// Picks the supported proportion nearest to the screen's; scenes are looked up in that order.
    /// </summary>
    public class ScreenSettings
    {
        public static readonly AspectType[] DefaultSupportedAspectTypes =
        {
            AspectType.Ratio4to3, AspectType.Ratio3to2, AspectType.Ratio5to3, AspectType.Ratio16to9,
        };

        public ScreenSettings(int screenWidth, int screenHeight) : this(screenWidth, screenHeight, DefaultSupportedAspectTypes)
        {
        }

        public ScreenSettings(int screenWidth, int screenHeight, AspectType[] supportedAspectTypes)
        {
            var value = (float)Math.Max(screenWidth, screenHeight) / Math.Max(1, Math.Min(screenWidth, screenHeight));
            SupportedAspectTypesByProximity = supportedAspectTypes
                .OrderBy(t => Math.Abs(AspectRatio.FromType(t).Value - value))
                .ToArray();
            ScreenRatio = AspectRatio.FromType(SupportedAspectTypesByProximity[0]);
        }

        public AspectRatio ScreenRatio { get; }

        public AspectType[] SupportedAspectTypesByProximity { get; }
    }
}
