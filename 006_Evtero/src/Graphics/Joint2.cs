/*
 * Combines several color, YUV and multi-mask features into one shader pass, implementing only the
 * subset of interfaces in the mask it is built with. The constructor turns that mask into base
 * program defines and fetches cached equality comparers. Begin adds per-draw defines from texture
 * unit 0, the YUV alpha texture, the texture function and the mask units. It then picks the
 * matching program, makes it current, uploads the uniforms and binds the extra textures and
 * sampler states. End clears the texture slots Begin may have filled, and Equals uses the mask
 * plus the comparers to decide whether two instances match.
 */
using Evtero.Graphics.States;
using Evtero.Utils;
using OpenTK;
using OpenTK.Graphics;
using System;

namespace Evtero.Graphics
{
    public class Joint2:Effect, IBrightness, IContrast, ISaturation, IHue, IVertexColor, IColorOffset, IYuvConversion, IMultiMask
    {
        /// <summary>
        /// The union of the eight interfaces this class can serve; EffectFactory picks Joint2 only
        /// for requests that fit inside this mask.
        /// </summary>
        public static readonly int InterfaceMask = Brightness.InterfaceMask | Contrast.InterfaceMask | Saturation.InterfaceMask | Hue.InterfaceMask | VertexColor.InterfaceMask | ColorOffset.InterfaceMask | MultiMask.InterfaceMask | YuvConversion.InterfaceMask;
  public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.Joint2IntType;
        /// <summary>
        /// One delegate per implemented feature, shared with every Joint2 built with the same mask.
        /// </summary>
        private readonly System.Func<Joint2, Joint2, bool>[] _comparers;
        /// <summary>
        /// Base defines derived only from the constructor mask; Begin copies this value and adds to
        /// the copy.
        /// </summary>
        private readonly ProgramDefines _defines;
        /// <summary>
        /// Not readonly because Begin passes these fields by ref to the program setters; internal
        /// so the comparers can read _color.
        /// </summary>
        internal Vector2D _scale;
        internal ColorF _color;

        /// <summary>
        /// implementedInterfaceMask is the requested subset, not InterfaceMask. Properties of
        /// features outside it can still be set, but they add no defines.
        /// </summary>
        public Joint2(RenderSupport renderSupport, int implementedInterfaceMask)
   : base(renderSupport, IntType, implementedInterfaceMask)
  {
   // These are the starting values, and the comparers read them, so two fresh instances match on
   // these features.
   BrightnessFactor = 0;
   SaturationScale = 1.0f;
   ContrastScale = 1.0f;
   HueAngle = 0.0f;
   // With Modulate as the default, a bound texture gets ColorModulate unless the caller changes
   // this.
   TextureFunction = TextureFunction.Modulate;
   _comparers = JointEffectComparersFactory.DefaultFactory.GetJoint2Comparers(implementedInterfaceMask);
   if((implementedInterfaceMask & VertexColor.InterfaceMask) != 0)
    _defines |= ProgramDefines.Coloring;

   if ((implementedInterfaceMask & YuvConversion.InterfaceMask) != 0)
    _defines |= ProgramDefines.YuvTexturing;

   // Any one of the four color-adjust interfaces turns on the single ColorAdjust define, and Begin
   // then uploads all four values together.
   if((implementedInterfaceMask & (Hue.InterfaceMask | Brightness.InterfaceMask | Contrast.InterfaceMask | Saturation.InterfaceMask)) != 0)
    _defines |= ProgramDefines.ColorAdjust;

   if((implementedInterfaceMask & ColorOffset.InterfaceMask) != 0)
    _defines |= ProgramDefines.ColorOffset;
  }

  #region Implementation of IBrightness
        public float BrightnessFactor { get; set; }
        #endregion
        #region Implementation of ISaturation
        public float SaturationScale { get; set; }
        #endregion
        #region Implementation of IContrast
        public float ContrastScale { get; set; }
        #endregion
        #region Implementation of IHue
        public float HueAngle { get; set; }
        #endregion
        #region Implementation of IVertexColor
        public TextureFunction TextureFunction { get; set; }
        #endregion

        #region Implementation of IColorOffset
        /// <summary>
        /// The color is only stored here; it reaches the program in Begin when the ColorOffset
        /// define is set.
        /// </summary>
        public void SetColor(ref ColorF color)
        {
            _color = color;
        }
        #endregion

        #region Implementation of IYuvConversion
        /// <summary>
        /// U, V and A are bound in Begin when YuvTexturing is set; a non-null A also adds YuvAlpha.
        /// </summary>
        public Texture2D U { get; set; }

        public Texture2D V { get; set; }

        public Texture2D A { get; set; }

        /// <summary>
        /// Stored here and uploaded with SetTexFixVector in Begin when YuvTexturing is set.
        /// </summary>
        public void SetUvTexCoordScale(ref Vector2D scale)
        {
            _scale = scale;
        }
        #endregion

        #region Implementation of IMultiMask
        /// <summary>
        /// These mirror MultiMask's properties so that MultiMask's static helpers can read them
        /// through IMultiMask.
        /// </summary>
        public MaskMode Mode { get; set; }

        public MultiMaskFlags MaskFlags { get; set; }

        public Texture2D Texture1 { get; set; }

        public Vector2D Position1 { get; set; }

        public Vector2D Origin1 { get; set; }

        public Matrix2D Transform1 { get; set; }

        public Texture2D Texture2 { get; set; }

        public Vector2D Position2 { get; set; }

        public Vector2D Origin2 { get; set; }

        public Matrix2D Transform2 { get; set; }

        public Texture2D Texture3 { get; set; }

        public Vector2D Position3 { get; set; }

        public Vector2D Origin3 { get; set; }

        public Matrix2D Transform3 { get; set; }

        public Texture2D Texture4 { get; set; }

        public Vector2D Position4 { get; set; }

        public Vector2D Origin4 { get; set; }

        public Matrix2D Transform4 { get; set; }
        #endregion
        #region Overrides of Effect
        public override void Begin(CommonDefines defs)
        {
            // Works on a copy so per-draw defines never accumulate in _defines across calls.
            var defines = _defines;
            var textureUnit = Device.Textures[0];
            // Unit 0's texture defines are gathered before the null check, so they are added
            // whether or not a texture is bound.
            defines |= AbstractProgram.GetTextureDefines(textureUnit);
            // YuvAlpha and the color-combine defines depend on a texture at unit 0; without one,
            // neither is added.
            if (textureUnit != null)
            {
   if (A != null)
    defines |= ProgramDefines.YuvAlpha;
                // TextureFunction values other than Add and Modulate add no define.
                switch (TextureFunction)
                {
                    case TextureFunction.Add:
                        defines |= ProgramDefines.ColorAdd;
                        break;
                    case TextureFunction.Modulate:
                        defines |= ProgramDefines.ColorModulate;
                        break;
                }
            }

            // Mask units count only when the constructor mask includes MultiMask; otherwise
            // Texture1 to Texture4 are ignored even if set.
            if((ImplementedInterfacesMask & MultiMask.InterfaceMask) != 0)
                defines |= MultiMask.MultiMaskDefines(this);

            // The program is chosen by this effect's defines ORed with the caller's common
            // defines, as one 64-bit key.
            var drawProgram = GetProgram<IDefaultProgram>((ulong)defines | (ulong)defs);
            Device.Program = (AbstractProgram)drawProgram;
            if ((defines & ProgramDefines.ColorOffset) != 0)
            {
                drawProgram.SetColor(ref _color);
            }

            if ((defines & (ProgramDefines.YuvTexturing)) != 0)
            {
                drawProgram.SetTexFixVector(ref _scale);
                // A is assigned even when null, which clears any texture left in that slot.
                Device.Textures[(int)TextureSamplerId.TexGamma] = A;
                Device.Textures[(int) TextureSamplerId.TexChroma1] = U;
                Device.Textures[(int)TextureSamplerId.TexChroma2] = V;
            }

            if ((defines & ProgramDefines.ColorAdjust) != 0)
            {
                drawProgram.SetColorParams(BrightnessFactor, ContrastScale, SaturationScale, HueAngle);
            }

            // MultiMask1 is set only when unit 1 is enabled and Texture1 is non-null, so
            // GetParameters1 can safely read Texture1's size here. Units 2 to 4 follow the same
            // rule.
            if ((defines & ProgramDefines.MultiMask1) != 0)
            {
                MaskUnitParameters parameters;
                MultiMask.GetParameters1(this, out parameters);
                drawProgram.SetMaskUnit1Params(ref parameters);
                Device.Textures[(int) TextureSamplerId.MaskUnit1] = Texture1;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit1] = GetSamplerState(MultiMaskFlags.NearestMask1);
            }

            if ((defines & ProgramDefines.MultiMask2) != 0)
            {
                MaskUnitParameters parameters;
                MultiMask.GetParameters2(this, out parameters);
                drawProgram.SetMaskUnit2Params(ref parameters);
                Device.Textures[(int)TextureSamplerId.MaskUnit2] = Texture2;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit2] = GetSamplerState(MultiMaskFlags.NearestMask2);
            }

            if ((defines & ProgramDefines.MultiMask3) != 0)
            {
                MaskUnitParameters parameters;
                MultiMask.GetParameters3(this, out parameters);
                drawProgram.SetMaskUnit3Params(ref parameters);
                Device.Textures[(int) TextureSamplerId.MaskUnit3] = Texture3;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit3] = GetSamplerState(MultiMaskFlags.NearestMask3);
            }
            
            if ((defines & ProgramDefines.MultiMask4) != 0)
            {
                MaskUnitParameters parameters;
                MultiMask.GetParameters4(this, out parameters);
                drawProgram.SetMaskUnit4Params(ref parameters);
                Device.Textures[(int) TextureSamplerId.MaskUnit4] = Texture4;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit4] = GetSamplerState(MultiMaskFlags.NearestMask4);
            }

        }

        /// <summary>
        /// A set flag bit chooses nearest filtering and a clear one chooses linear. With MaskFlags
        /// holding only NearestMask2, unit 2 samples nearest while units 1, 3 and 4 sample linear.
        /// </summary>
        private SamplerState GetSamplerState(MultiMaskFlags maskBits)
        {
            return (MaskFlags & maskBits) == 0 ? RenderSupport.SamplerStatesManager.LinearClamp : RenderSupport.SamplerStatesManager.NearestClamp;
        }

        /// <summary>
        /// Clears all seven extra slots whatever Begin bound; unit 0 and the sampler states are
        /// left as they are.
        /// </summary>
        public override void End()
        {
            Device.Textures[(int)TextureSamplerId.TexChroma1] = null;
            Device.Textures[(int)TextureSamplerId.TexChroma2] = null;
            Device.Textures[(int)TextureSamplerId.TexGamma] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit1] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit2] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit3] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit4] = null;
        }

        /// <summary>
        /// The masks must match first because the comparer array is built per mask; each comparer
        /// then checks one feature's state.
        /// </summary>
        public override bool Equals(Effect other)
        {
            var joint2 = other as Joint2;
            if (joint2 != null && ImplementedInterfacesMask == joint2.ImplementedInterfacesMask)
            {
                for (int i = 0; i < _comparers.Length; i++)
                {
                    if(!_comparers[i](this, joint2))
                        return false;
                }
                return true;
            }
            return false;
        }
        #endregion
    }
}
