/*
 * Saturation effect: Begin installs a saturation program for the texture in slot 0 and passes it
 * SaturationScale, which starts at 1. Two effects are equal when their scales match exactly.
 */
namespace Evtero.Graphics
{
    using OpenTK.Graphics.ES20;

    public class Saturation : Effect, ISaturation
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.SaturationInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.SaturationIntType;

        /// <summary>
        /// YIQ масштабные коэффициенты
        /// </summary>
        public const float RWeight = 0.299f;
        /// <summary>
        /// As public constants, these values are copied into every caller at compile time.
        /// </summary>
        public const float GWeight = 0.587f;
        public const float BWeight = 0.114f;

        public float SaturationScale { get; set; }

        public Saturation(RenderSupport renderSupport)
            : base(renderSupport, IntType, InterfaceMask)
        {
            this.SaturationScale = 1f;
        }

        public override void Begin(CommonDefines defs)
        {
            ProgramDefines prog = AbstractProgram.GetTextureDefines(this.Device.Textures[0]);

            // Program keyed by the texture defines of slot 0 ORed with the common defines.
            ISaturationProgram program = (ISaturationProgram)this.GetProgram<ISaturationProgram>((ulong)prog | (ulong)defs);
            this.Device.Program = (AbstractProgram)program;
            program.Saturation = this.SaturationScale;
        }

        /// <summary>
        /// No textures are bound, so End does nothing.
        /// </summary>
        public override void End()
        {
        }

        public override bool Equals(Effect other)
        {
            Saturation effect = other as Saturation;

            return effect != null && effect.SaturationScale == SaturationScale;
        }
    }
}
