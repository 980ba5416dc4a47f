namespace Evtero.Scene.V2.Builders.V3
{
    /// <summary>
    /// Stored node type codes; each is the index of its builder in NodeBuilder's table, and
    /// TypeMaximum is that table's length.
    /// </summary>
    public enum NodeTypes
    {
        TypeSound = 1,
        TypeSoundStream = 2,
        TypeTexturedMesh = 3,
        TypeSprite = 5,
        TypeTile = 6,
        TypeNinePatch = 7,
        TypeRenderer = 8,
        TypeVideoSprite = 9,
        TypeBitmapText = 10,
        TypeTtfText = 11,
        TypeBitmapTextMulti = 12,
        TypeTtfTextMulti = 13,
        TypeParticle = 14,
        TypeScene = 16,
        TypeCanvas = 18,
        TypeRenderTargetMask = 25,
        TypeRenderTarget = 28,
        TypeBlur = 29,
        TypeGlow = 30,
        TypeButton = 33,
        TypeButtonEx = 34,
        TypeTextEditText = 35,
        TypeTextEditBitmapText = 36,
        TypeStatusbar = 38,
        TypeLayeredBitmap2Text = 41,
        TypeLayeredBitmap3Text = 42,
        TypeRenderTargetMultiMask = 43,
        TypeLinearLayout = 44,
        TypeLayoutSprite = 45,
        TypeLayoutText = 46,
        TypeLayoutSize = 47,
        TypeLayoutBounds = 48,
        TypeBlur2 = 50,
        TypeGlow2 = 51,
        TypeMesh = 52,
        TypeLayout = 53,
        TypeRasterizer = 54,
        TypeVertexColorModel = 58,
        TypeLayoutTextBlock = 59,
        TypeMaximum = 63
    }

    /// <summary>
    /// Value type codes of signal parameters (see ActionValueType).
    /// </summary>
    public enum PropertyTypes
    {
        TypeBool = Resource.Scene.V3.ActionValueType.Bool,
        TypeInt = Resource.Scene.V3.ActionValueType.Int,
        TypeString = Resource.Scene.V3.ActionValueType.String
    }

    /// <summary>
    /// Action type codes as the profile descriptions name them.
    /// </summary>
    public static class TypeActions
    {
        public const int ActionTween = 0;
        public const int ActionTweenBy = 1;
        public const int ActionTweenStart = 2;
        public const int ActionTweenEnd = 3;
        public const int ActionTweenStop = 4;
        public const int ActionRepeat = Resource.Scene.V3.ActionType.Repeat;
        public const int ActionMethod = Resource.Scene.V3.ActionType.Method;
    }

    /// <summary>
    /// Texture output codes of a TextureOutputResource.
    /// </summary>
    public static class TypeOutputs
    {
        public const int RenderTexture = 0;
        public const int Mask = 1;
        public const int Blur = 2;
        public const int Glow = 3;
        public const int Mesh = 4;
        public const int SkinnedMesh = 5;
    }
}
