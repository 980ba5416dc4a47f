namespace Evtero.Resource.Scene.V3
{
    /// <summary>
    /// Type codes of stored values (properties, action values, signal parameters); they index
    /// tables of 13. Bool, Int and String are the codes the scene builder's signal table gives.
    /// </summary>
    public static class ActionValueType
    {
        public const int Bool = 0;
        public const int Int = 1;
        public const int Float = 2;
        public const int Vector2D = 3;
        public const int Size = 4;
        public const int Rectangle = 5;
        public const int Color = 6;
        public const int String = 7;
        public const int ColorF = 8;
    }
}
