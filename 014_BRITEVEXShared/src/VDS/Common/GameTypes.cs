namespace VDS.Common
{
    public enum GameTypes
    {
        VegasSlots
    }
}
