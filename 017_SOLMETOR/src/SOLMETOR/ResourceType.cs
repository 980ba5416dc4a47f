namespace SOLMETOR
{
    /// <summary>
    /// The kinds of room resource whose scene RoomFeaturePathHelper finds.
    /// </summary>
    public enum ResourceType
    {
        Background,
        Cabinet,
        Icon,
        SlotBorder,
        Sounds,
        RoomIcon
    }
}
