/*
 * Featureless effect (interface mask 0) that installs a default program chosen only by the base
 * texture and the common defines; any two NullEffects are equal.
 */
namespace Evtero.Graphics
{
    public class NullEffect : Effect
    {
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.NullIntType;

        public NullEffect(RenderSupport renderSupport)
            : base(renderSupport, IntType, 0)
        {
        }

        public override void Begin(CommonDefines defs)
        {
            // The combined defines are used directly as an index, so they must fall inside
            // DefaultPrograms.
            this.Device.Program = this.RenderSupport.DefaultPrograms[(int)AbstractProgram.GetTextureDefines(this.Device.Textures[0]) | (int)defs];
        }

        public override void End()
        {
        }

        public override bool Equals(Effect other)
        {
            NullEffect effect = other as NullEffect;

            return effect != null;
        }
    }
}
