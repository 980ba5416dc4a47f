/*
 * Masking effect. When it is enabled and has a texture, Begin selects a program with the Mask
 * define, uploads mask parameters built from the texture size, position, origin and inverted
 * transform, and binds the mask texture to slot 1. The static MaskDefines and GetParameters work
 * on any IMask, and Joint calls them as well.
 */
namespace Evtero.Graphics
{
    using OpenTK;
    using States;

    public class Mask : Effect, IMask
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.MaskInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.MaskIntType;

        public Mask(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
        {
            this.Transform = Matrix2D.Identity;
            this.MaskFlags = MaskFlags.Enable;
        }

        public MaskFlags MaskFlags { get; set; }
        public Texture2D Texture { get; set; }

        public Vector2D Position { get; set; }

        public Vector2D Origin { get; set; }

        public Matrix2D Transform { get; set; }

        public Vector2D SourcePosition { get; set; }

        public override void Begin(CommonDefines defs)
        {
            // Without the Mask define the program is still installed, only without masking, and
            // slot 1 is left as it was.
            ProgramDefines prog = Mask.MaskDefines(this);
            prog |= AbstractProgram.GetTextureDefines(this.Device.Textures[0]);

            IDefaultProgram program = this.GetProgram<IDefaultProgram>((ulong)prog | (ulong)defs);
            this.Device.Program = (AbstractProgram)program;

            if ((prog & ProgramDefines.Mask) != 0)
            {
                MaskParameters mp;
                Mask.GetParameters(this, out mp);

                program.SetMaskParameters(ref mp);

                this.Device.Textures[1] = this.Texture;
                this.Device.SamplerStates[1] = GetSamplerState();
            }
        }

        private SamplerState GetSamplerState()
        {
            // Nearest filtering only when MaskFlags contains Nearest, linear otherwise.
            if ((this.MaskFlags & MaskFlags.Nearest) == 0)
            {
                return this.RenderSupport.SamplerStatesManager.LinearClamp;
            }

            return this.RenderSupport.SamplerStatesManager.NearestClamp;
        }

        public static void GetParameters(IMask mask, out MaskParameters parameters)
        {
            // Texture must be non-null. The program gets the inverse of Transform, and the source
            // position is scaled into texture units: if InverseWidth is 1/256 and SourcePosition.X
            // is 64, MaskTexCoord.X is 0.25.
            parameters = new MaskParameters()
            {
                MaskTexCoordScale = new Vector2D(mask.Texture.InverseWidth, mask.Texture.InverseHeight),
                MaskTexCoord = new Vector2D(mask.SourcePosition.X * mask.Texture.InverseWidth, mask.SourcePosition.Y * mask.Texture.InverseHeight),
                MaskPosition = mask.Position,
                MaskOrigin = mask.Origin,
                MaskMatrix = Matrix2D.Invert(mask.Transform),
            };
        }

        public static ProgramDefines MaskDefines(IMask mask)
        {
            ProgramDefines defines = ProgramDefines.None;

            // Masking needs both the Enable flag and a texture; if either is missing the result is
            // None, which also keeps Begin from passing a null texture to GetParameters.
            if ((mask.MaskFlags & MaskFlags.Enable) != 0 && mask.Texture != null)
            {
                defines |= ProgramDefines.Mask;
            }

            return defines;
        }

        public override void End()
        {
            // Cleared unconditionally, even when Begin bound nothing.
            this.Device.Textures[1] = null;
        }

        /// <summary>
        /// MaskFlags takes part in equality, so masks that differ only in their enable or
        /// nearest flag compare unequal.
        /// </summary>
        public override bool Equals(Effect other)
        {
            Mask effect = other as Mask;
            // Texture is compared with ==, the vectors and the matrix with Equals.
            if (effect != null
                && effect.MaskFlags == this.MaskFlags
                && effect.Texture == this.Texture
                && effect.Position.Equals(Position)
                && effect.Origin.Equals(Origin)
                && effect.Transform.Equals(Transform)
                && effect.SourcePosition.Equals(SourcePosition))
            {
                return true;
            }

            return false;
        }
    }
}
