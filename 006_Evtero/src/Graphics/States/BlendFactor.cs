namespace Evtero.Graphics.States
{
    /// <summary>
    /// Weight applied to the source or destination colour when blending.
    /// </summary>
    public enum BlendFactor
    {
        Zero,
        One,
        SourceColor,
        InverseSourceColor,
        SourceAlpha,
        InverseSourceAlpha,
        DestinationColor,
        InverseDestinationColor,
        DestinationAlpha,
        InverseDestinationAlpha,
    }
}
