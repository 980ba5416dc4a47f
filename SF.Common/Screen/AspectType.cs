namespace SF.Common.Screen
{
    /// <summary>
    /// The screen proportions the scenes are made for. Several names stand for the same proportion.
    /// </summary>
    public enum AspectType
    {
        Ratio4to3,
        Ratio3to2,
        Ratio5to3,
        Ratio16to9,
        Ratio12X5,
        Original = Ratio4to3,
        Square = Ratio4to3,
        Wide = Ratio3to2,
        Large = Ratio3to2,
        Wide845 = Ratio5to3,
        Metric = Ratio5to3,
        Wide769 = Ratio16to9,
        RefWidescreen = Ratio16to9,
        _16_9 = Ratio16to9,
        _16_10,
        WideA,
        Narrow,
        Vertical,
        HorizontalWatermark,
    }
}
