namespace Evtero.Graphics
{
    /// <summary>
    /// Texture units of the effects' extra textures, as the programs bind their samplers (see
    /// <see cref="ProgramSamplers"/>).
    /// </summary>
    public enum TextureSamplerId
    {
        MaskUnit1 = ProgramSamplers.MaskSampler,
        MaskUnit2 = ProgramSamplers.Texture2Sampler,
        MaskUnit3 = ProgramSamplers.Texture3Sampler,
        MaskUnit4 = ProgramSamplers.Texture4Sampler,
        TexChroma1 = ProgramSamplers.USampler,
        TexChroma2 = ProgramSamplers.VSampler,
        TexGamma = ProgramSamplers.ASampler
    }
}
