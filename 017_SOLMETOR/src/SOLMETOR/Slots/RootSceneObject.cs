namespace SOLMETOR.Slots
{
    /// <summary>
    /// State names of a scene's root state machine.
    /// </summary>
    public static class RootSceneObject
    {
        public const string STATE_DEFAULT = "default";
    }
}
