/*
 * Hue effect: Begin installs a hue shader program chosen for the texture in slot 0 and hands it
 * HueAngle. Three static helpers fill a nine-entry matrix from a hue and a saturation, each with
 * its own set of coefficients. Two Hue effects are equal when their angles match exactly.
 */
namespace Evtero.Graphics
{
    using Evtero.Utils;

    public class Hue : Effect, IHue
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.HueInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.HueIntType;

        public float HueAngle { get; set; }

        /// <summary>
        /// YIQ color space
        /// </summary>
        public static void CreateHueTransformYiqColorSpace(float[] mtx, float hue, float saturation)
        {
            // All three helpers share this prologue: the hue is negated before ToRadians, then b
            // and c are the cosine and sine of that angle scaled by saturation; mtx needs at least
            // nine entries.
            float a = MathHelper.ToRadians(-hue);
            float b = MathHelper.Cos(a) * saturation;
            float c = MathHelper.Sin(a) * saturation;

            // Check: hue 0 and saturation 1 give b=1 and c=0, so entries 0, 4 and 8 become 1 and
            // the rest 0; saturation 0 gives b=c=0, leaving every entry at its constant term.
            mtx[0] = 0.299f + 0.701f * b + 0.168f * c;
            mtx[1] = 0.299f - 0.299f * b - 0.328f * c;
            mtx[2] = 0.299f - 0.299f * b + 1.250f * c;
            mtx[3] = 0.587f - 0.587f * b + 0.330f * c;
            mtx[4] = 0.587f + 0.413f * b + 0.035f * c;
            mtx[5] = 0.587f - 0.587f * b - 1.050f * c;
            mtx[6] = 0.114f - 0.114f * b - 0.497f * c;
            mtx[7] = 0.114f - 0.114f * b + 0.292f * c;
            mtx[8] = 0.114f + 0.886f * b - 0.203f * c;
        }

        /// <summary>
        /// YPbPr color space
        /// </summary>
        public static void CreateHueTransformYPbPrColorSpace(float[] mtx, float hue, float saturation)
        {
            float a = MathHelper.ToRadians(-hue);
            float b = MathHelper.Cos(a) * saturation;
            float c = MathHelper.Sin(a) * saturation;

            mtx[0] = 0.213f + 0.787f * b + 0.181f * c;
            mtx[1] = 0.213f - 0.213f * b - 0.147f * c;
            mtx[2] = 0.213f - 0.213f * b + 0.928f * c;
            mtx[3] = 0.715f - 0.715f * b + 0.606f * c;
            mtx[4] = 0.715f + 0.285f * b - 0.095f * c;
            mtx[5] = 0.715f - 0.715f * b - 0.843f * c;
            mtx[6] = 0.072f - 0.072f * b - 0.788f * c;
            mtx[7] = 0.072f - 0.072f * b + 0.243f * c;
            mtx[8] = 0.072f + 0.928f * b - 0.085f * c;
        }

        /// <summary>
        /// Flash's hue (ColorAdjust)
        /// </summary>
        public static void CreateHueTransformFlashColorSpace(float[] mtx, float hue, float saturation)
        {
            float a = MathHelper.ToRadians(-hue);
            float b = MathHelper.Cos(a) * saturation;
            float c = MathHelper.Sin(a) * saturation;

            // Same prologue as above with other coefficients; hue 0 and saturation 1 again give 1
            // at entries 0, 4 and 8 and 0 elsewhere, up to float rounding.
            mtx[0] = 0.21296f + 0.78704f * b + 0.21294765f * c;
            mtx[1] = 0.21303949f - 0.21303949f * b - 0.14297277f * c;
            mtx[2] = 0.21285541f - 0.21285541f * b + 0.78692025f * c;
            mtx[3] = 0.7148965f - 0.7148965f * b + 0.71495414f * c;
            mtx[4] = 0.715012f + 0.284988f * b - 0.13999861f * c;
            mtx[5] = 0.7151793f - 0.7151793f * b - 0.71488136f * c;
            mtx[6] = 0.07218747f - 0.07218747f * b - 0.9278895f * c;
            mtx[7] = 0.07194794f - 0.07194794f * b + 0.28297114f * c;
            mtx[8] = 0.0719647f + 0.9280353f * b - 0.072038926f * c;
        }

        public Hue(RenderSupport renderSupport)
            : base(renderSupport, IntType, InterfaceMask)
        {
            this.HueAngle = 0f;
        }

        public override void Begin(CommonDefines defs)
        {
            ProgramDefines prog = AbstractProgram.GetTextureDefines(this.Device.Textures[0]);

            // The program is chosen by the texture defines of slot 0 ORed with the caller's common
            // defines, so each texture kind and define set gets its own program variant.
            IHueProgram program = (IHueProgram)(this.GetProgram<IHueProgram>((ulong)prog | (ulong)defs));
            this.Device.Program = (AbstractProgram)program;
            program.Hue = HueAngle;
        }

        /// <summary>
        /// Begin binds no extra textures, so End has nothing to clear.
        /// </summary>
        public override void End()
        {
        }

        public override bool Equals(Effect other)
        {
            Hue effect = other as Hue;

            // Exact float comparison; null or any effect that is not a Hue is unequal.
            return effect != null && effect.HueAngle == this.HueAngle;
        }
    }
}
