namespace Evtero.Scene
{
    public enum SizeMode
    {
        Keep,
        Fit
    }
}
