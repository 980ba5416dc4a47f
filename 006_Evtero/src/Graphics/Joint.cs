/*
 * Combined effect that merges several single-purpose effects into one shader program. The
 * constructor's interface mask decides which features are active: it fixes a base set of program
 * defines and the comparer list used by Equals. Begin adds per-call defines from the current
 * textures and flags, fetches the matching program, uploads only the uniforms its defines need and
 * binds extra textures; End clears every extra slot it may have used.
 */
namespace Evtero.Graphics
{
    using System;

    using Evtero.Graphics.States;

    using OpenTK;
    using OpenTK.Graphics;
    using OpenTK.Graphics.ES20;

    public class Joint : Effect, IBrightness, IContrast, ISaturation, IHue, IVertexColor, IColorOffset, IMask, IYuvConversion, IMultiTexture
    {
        /// <summary>
        /// Union of the masks of all nine features this class implements.
        /// </summary>
        public readonly static int InterfaceMask = Brightness.InterfaceMask | Contrast.InterfaceMask | Saturation.InterfaceMask | Hue.InterfaceMask | VertexColor.InterfaceMask | ColorOffset.InterfaceMask | Mask.InterfaceMask | YuvConversion.InterfaceMask | MultiTexture.InterfaceMask;
        public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.JointIntType;

        /// <summary>
        /// Comparison functions chosen for the interface mask by JointEffectComparersFactory;
        /// Equals runs them in order and stops at the first that fails.
        /// </summary>
        private readonly Func<Joint, Joint, bool>[] _comparers;
        /// <summary>
        /// Defines fixed by the interface mask at construction; each Begin call starts from this
        /// value.
        /// </summary>
        private readonly ProgramDefines _defines = ProgramDefines.None;

        /// <summary>
        /// Set through SetUvTexCoordScale and SetColor, and passed to the program by reference in
        /// Begin.
        /// </summary>
        internal Vector2D _scale;
        internal ColorF _color;

        public float BrightnessFactor { get; set; }
        public float SaturationScale { get; set; }
        public float ContrastScale { get; set; }
        public float HueAngle { get; set; }

        public TextureFunction TextureFunction { get; set; }

        public void SetColor(ref ColorF color)
        {
            _color = color;
        }

        public MaskFlags MaskFlags { get; set; }
        public Texture2D Texture { get; set; }
        public Vector2D Position { get; set; }
        public Vector2D Origin { get; set; }
        public Matrix2D Transform { get; set; }
        public Vector2D SourcePosition { get; set; }

        public Texture2D U { get; set; }
        public Texture2D V { get; set; }
        public Texture2D A { get; set; }

        public void SetUvTexCoordScale(ref Vector2D scale)
        {
            _scale = scale;
        }

        public TextureFunction SecondTextureFunction { get; set; }
        public TextureFunction ThirdTextureFunction { get; set; }
        public TextureFunction FourthTextureFunction { get; set; }
        public Texture2D SecondTexture { get; set; }
        public Texture2D ThirdTexture { get; set; }
        public Texture2D FourthTexture { get; set; }

        public Joint(RenderSupport renderSupport, int implementedInterfaceMask)
            : base(renderSupport, IntType, implementedInterfaceMask)
        {
            // Defaults are brightness 0, contrast and saturation 1, hue 0, identity transform and
            // Modulate; SetColorParams always sends all four color values, so features missing
            // from the mask arrive at these defaults.
            this.BrightnessFactor = 0;
            this.SaturationScale = 1;
            this.ContrastScale = 1;
            this.HueAngle = 0;
            this.Transform = Matrix2D.Identity;
            this.TextureFunction = TextureFunction.Modulate;

            _comparers = JointEffectComparersFactory.DefaultFactory.GetJointComparers(implementedInterfaceMask);

            if ((implementedInterfaceMask & VertexColor.InterfaceMask) != 0)
            {
                _defines |= ProgramDefines.Coloring;
            }
            if ((implementedInterfaceMask & YuvConversion.InterfaceMask) != 0)
            {
                _defines |= ProgramDefines.YuvTexturing;
            }
            // Any one of hue, brightness, contrast or saturation enables ColorAdjust; e.g. a mask
            // of VertexColor and Hue yields Coloring | ColorAdjust.
            if ((implementedInterfaceMask & (Hue.InterfaceMask | Brightness.InterfaceMask | Contrast.InterfaceMask | Saturation.InterfaceMask)) != 0)
            {
                _defines |= ProgramDefines.ColorAdjust;
            }
            if ((implementedInterfaceMask & ColorOffset.InterfaceMask) != 0)
            {
                _defines |= ProgramDefines.ColorOffset;
            }
        }

        public override void Begin(CommonDefines defs)
        {
            ProgramDefines prog = _defines;
            Texture tex = this.Device.Textures[0];

            prog |= AbstractProgram.GetTextureDefines(tex);

            // YuvAlpha and the texture function defines are added only when slot 0 holds a
            // texture; a TextureFunction other than Add or Modulate adds nothing.
            if (tex != null)
            {
                if (this.A != null)
                {
                    prog |= ProgramDefines.YuvAlpha;
                }

                switch (this.TextureFunction)
                {
                    case TextureFunction.Add:
                        prog |= ProgramDefines.ColorAdd;
                        break;

                    case TextureFunction.Modulate:
                        prog |= ProgramDefines.ColorModulate;
                        break;
                }
            }

            // Mask and multitexture defines depend on runtime state (the enable flag, the mask
            // texture, the extra textures), so they are computed on every call and not stored in
            // _defines.
            if ((this.ImplementedInterfacesMask & Mask.InterfaceMask) != 0)
            {
                prog |= Mask.MaskDefines(this);
            }
            if ((this.ImplementedInterfacesMask & MultiTexture.InterfaceMask) != 0)
            {
                prog |= MultiTexture.MultiTexturingDefines(this);
            }

            // Program variant keyed by the combined feature, texture and common defines.
            IDefaultProgram program = this.GetProgram<IDefaultProgram>((ulong)prog | (ulong)defs);
            this.Device.Program = (AbstractProgram)program;

            // Uniforms and textures are set only for features present in the final defines, after
            // the program is installed on the device.
            if ((prog & ProgramDefines.ColorOffset) != 0)
            {
                program.SetColor(ref _color);
            }

            if ((prog & ProgramDefines.YuvTexturing) != 0)
            {
                // Slots 2, 3 and 4 take U, V and A; A is assigned even when it is null.
                program.SetTexFixVector(ref this._scale);

                this.Device.Textures[4] = this.A;
                this.Device.Textures[2] = this.U;
                this.Device.Textures[3] = this.V;
            }
            if ((prog & ProgramDefines.ColorAdjust) != 0)
            {
                program.SetColorParams(this.BrightnessFactor, this.ContrastScale, this.SaturationScale, this.HueAngle);
            }
            // The mask texture goes to slot 1 with a sampler chosen by the Nearest flag;
            // GetParameters needs a non-null Texture, which the Mask define guarantees.
            if ((prog & ProgramDefines.Mask) != 0)
            {
                MaskParameters mp;
                Mask.GetParameters(this, out mp);

                program.SetMaskParameters(ref mp);

                this.Device.Textures[1] = this.Texture;
                this.Device.SamplerStates[1] = GetSamplerState();
            }
            // Slots 5 to 7 hold the second to fourth textures.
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

        private SamplerState GetSamplerState()
        {
            // Linear filtering unless MaskFlags contains Nearest.
            if ((this.MaskFlags & MaskFlags.Nearest) == 0)
            {
                return this.RenderSupport.SamplerStatesManager.LinearClamp;
            }

            return this.RenderSupport.SamplerStatesManager.NearestClamp;
        }

        public override void End()
        {
            // Clears slots 1 to 7 whether or not Begin bound them; slot 0 is left alone.
            this.Device.Textures[2] = null;
            this.Device.Textures[3] = null;
            this.Device.Textures[4] = null;
            this.Device.Textures[1] = null;
            this.Device.Textures[5] = null;
            this.Device.Textures[6] = null;
            this.Device.Textures[7] = null;
        }

        public override bool Equals(Effect other)
        {
            Joint effect = other as Joint;
            // Joints with different interface masks are never equal; otherwise every comparer must
            // pass.
            if (effect != null && this.ImplementedInterfacesMask == effect.ImplementedInterfacesMask)
            {
                for (int i = 0; i < _comparers.Length; ++i)
                {
                    if (!_comparers[i](this, effect))
                    {
                        return false;
                    }
                }
                return true;
            }

            return false;
        }
    }
}
