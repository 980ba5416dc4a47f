namespace ReelsEngine.Constants
{
    public enum GameIcon
    {
        FIRE_RED = 0,
        WILD = 1
    }
}
