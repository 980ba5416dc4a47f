namespace Evtero.Resource.Scene.V3
{
    /// <summary>
    /// Time function codes, in the order of the JSON scene's TimeFunctionType.
    /// </summary>
    public static class TimeFunctionType
    {
        public const int Linear = 0;
        public const int CubicBezier = 1;
        public const int EaseInQuad = 2;
        public const int EaseOutQuad = 3;
        public const int ParametricEaseIn = 4;
        public const int ParametricEaseOut = 5;
    }
}
