namespace Evtero.Resource.Scene.V3
{
    /// <summary>
    /// Values of ActionResource.ActionType; they index the action builders' tables, so all stay
    /// below 9. Repeat and Method are the codes the scene builder's profile names give.
    /// </summary>
    public static class ActionType
    {
        public const int Discrete = 0;
        public const int Empty = 1;
        public const int LinearInterpolate = 2;
        public const int Interpolate = 3;
        public const int Timed = 4;
        public const int Sequence = 5;
        public const int Parallel = 6;
        public const int Repeat = 7;
        public const int Method = 8;
    }
}
