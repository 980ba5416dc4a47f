/*
 * Effect that adds up to three extra textures to the shader program. MultiTexturingDefines turns
 * each non-null extra texture into a Texturing define plus an Add or Modulate define taken from
 * its texture function. Begin uses those defines to pick a program and to bind the textures to
 * slots 5, 6 and 7, and End clears those slots. Joint calls the same static method for its
 * multitexture feature.
 */
namespace Evtero.Graphics
{
    public class MultiTexture : Effect, IMultiTexture
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.MultitextureInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.MultitextureIntType;

        public MultiTexture(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
        {
            // The functions default to Modulate, so setting only a texture gives its Modulate
            // define.
            SecondTextureFunction = TextureFunction.Modulate;
            ThirdTextureFunction = TextureFunction.Modulate;
            FourthTextureFunction = TextureFunction.Modulate;
        }

        public TextureFunction SecondTextureFunction { get; set; }
        public TextureFunction ThirdTextureFunction { get; set; }
        public TextureFunction FourthTextureFunction { get; set; }
        public Texture2D SecondTexture { get; set; }
        public Texture2D ThirdTexture { get; set; }
        public Texture2D FourthTexture { get; set; }

        public override void Begin(CommonDefines defs)
        {
            // Program keyed by the texture defines of slot 0, the multitexture defines and the
            // common defines.
            ProgramDefines prog = AbstractProgram.GetTextureDefines(this.Device.Textures[0]);
            prog |= MultiTexture.MultiTexturingDefines(this);

            IDefaultProgram program = this.GetProgram<IDefaultProgram>((ulong)prog | (ulong)defs);
            this.Device.Program = (AbstractProgram)program;

            // A texture is bound only if its define was set, which happens only when it is
            // non-null.
            if ((prog & ProgramDefines.Texturing2) != 0)
            {
                this.Device.Textures[5] = this.SecondTexture;
            }
            if ((prog & ProgramDefines.Texturing3) != 0)
            {
                this.Device.Textures[6] = this.ThirdTexture;
            }
            if ((prog & ProgramDefines.Texturing4) != 0)
            {
                this.Device.Textures[7] = this.FourthTexture;
            }
        }

        public override void End()
        {
            // All three slots are cleared whether or not Begin bound them.
            this.Device.Textures[5] = null;
            this.Device.Textures[6] = null;
            this.Device.Textures[7] = null;
        }

        public override bool Equals(Effect other)
        {
            MultiTexture effect = other as MultiTexture;

            // Functions are compared even for slots whose texture is null, where they do not
            // change the defines.
            return effect != null
                   && (SecondTextureFunction == effect.SecondTextureFunction
                   && ThirdTextureFunction == effect.ThirdTextureFunction
                   && FourthTextureFunction == effect.FourthTextureFunction
                   && SecondTexture == effect.SecondTexture
                   && ThirdTexture == effect.ThirdTexture
                   && FourthTexture == effect.FourthTexture);
        }

        public static ProgramDefines MultiTexturingDefines(IMultiTexture effect)
        {
            ProgramDefines prog = ProgramDefines.None;
            // Slots are independent: with only FourthTexture set and its function Add, the result
            // is Texturing4 | Color3Add; a TextureFunction other than Add or Modulate adds no
            // color define.
            if (effect.SecondTexture != null)
            {
                // The second to fourth textures map to the Color1, Color2 and Color3 defines.
                prog |= ProgramDefines.Texturing2;

                switch (effect.SecondTextureFunction)
                {
                    case TextureFunction.Add:
                        prog |= ProgramDefines.Color1Add;
                        break;

                    case TextureFunction.Modulate:
                        prog |= ProgramDefines.Color1Modulate;
                        break;
                }
            }
            if (effect.ThirdTexture != null)
            {
                prog |= ProgramDefines.Texturing3;

                switch (effect.ThirdTextureFunction)
                {
                    case TextureFunction.Add:
                        prog |= ProgramDefines.Color2Add;
                        break;

                    case TextureFunction.Modulate:
                        prog |= ProgramDefines.Color2Modulate;
                        break;
                }
            }
            if (effect.FourthTexture != null)
            {
                prog |= ProgramDefines.Texturing4;

                switch (effect.FourthTextureFunction)
                {
                    case TextureFunction.Add:
                        prog |= ProgramDefines.Color3Add;
                        break;

                    case TextureFunction.Modulate:
                        prog |= ProgramDefines.Color3Modulate;
                        break;
                }
            }

            return prog;
        }
    }
}
