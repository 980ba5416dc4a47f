/*
 * Effect that samples separate U, V and optional alpha planes. Begin always adds YuvTexturing,
 * adds YuvAlpha when A is set, binds U, V and A to slots 2, 3 and 4, and uploads the scale given
 * to SetUvTexCoordScale.
 */
namespace Evtero.Graphics
{
    public class YuvConversion : Effect, IYuvConversion
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.YuvInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.YuvIntType;

        private Vector2D _scale;

        public YuvConversion(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
        { }

        public Texture2D U { get; set; }
        public Texture2D V { get; set; }
        public Texture2D A { get; set; }

        public void SetUvTexCoordScale(ref Vector2D scale)
        {
            this._scale = scale;
        }

        public override void Begin(CommonDefines defs)
        {
            Texture[] texs = this.Device.Textures; 
            ProgramDefines prog = AbstractProgram.GetTextureDefines(texs[0]) | ProgramDefines.YuvTexturing;
            // A present alpha plane switches the program to its YuvAlpha variant.
            if (this.A != null)
            {
                prog |= ProgramDefines.YuvAlpha;
            }

            IDefaultProgram program = this.GetProgram<IDefaultProgram>((ulong)prog | (ulong)defs);
            this.Device.Program = (AbstractProgram)program;

            // Slots are assigned even when a plane is null; End clears all three.
            this.Device.Textures[4] = this.A;
            this.Device.Textures[2] = this.U;
            this.Device.Textures[3] = this.V;
            program.SetTexFixVector(ref _scale);
        }

        public override void End()
        {
            this.Device.Textures[2] = null;
            this.Device.Textures[3] = null;
            this.Device.Textures[4] = null;
        }

        public override bool Equals(Effect other)
        {
            YuvConversion effect = other as YuvConversion;

            // Planes compare with ==; the scale is not part of equality.
            return effect != null && this.U == effect.U && this.V == effect.V && this.A == effect.A;
        }
    }
}
