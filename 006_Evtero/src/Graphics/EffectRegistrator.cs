/*
 * Holds the numbers that identify effect classes and effect interfaces. The constructor registers
 * each effect class once with Type2Int and each interface once with Type2Bit, and keeps the
 * results in readonly fields. Effect classes read these through DefaultEffectRegistrator to build
 * their static IntType and InterfaceMask values. EffectFactory sizes its bucket array from
 * InterfacesCount. The two protected registries let a subclass register further types after the
 * base constructor has run.
 */
using Evtero.Utils;
using System;

namespace Evtero.Graphics
{
    public class EffectRegistrator
    {
        /// <summary>
        /// Built when the class is first used. Every effect's static IntType and InterfaceMask come
        /// from this one instance, so the whole program shares them.
        /// </summary>
        public static EffectRegistrator DefaultEffectRegistrator = new EffectRegistrator();

        /// <summary>
        /// Class ids come from Type2Int. Joint, Joint2 and NullEffect get an id here but no
        /// interface bit.
        /// </summary>
        public readonly int NullIntType;
        public readonly int VertexColorIntType;
        public readonly int BrightnessIntType;
        public readonly int ContrastIntType;
        public readonly int SaturationIntType;
        public readonly int HueIntType;
        public readonly int ColorOffsetIntType;
  public readonly int MaskIntType;
        public readonly int JointIntType;
        public readonly int Joint2IntType; 
        public readonly int YuvIntType;
        public readonly int MultitextureIntType;
        public readonly int BlurIntType;
        public readonly int LightIntType;
        public readonly int MultiMaskIntType;

        /// <summary>
        /// Interface bits come from Type2Bit; effect masks OR these together, as
        /// Joint2.InterfaceMask does.
        /// </summary>
        public readonly int VertexColorInterface;
        public readonly int BrightnessInterface;
        public readonly int ContrastInterface;
        public readonly int SaturationInterface;
        public readonly int HueInterface;
        public readonly int ColorOffsetInterface;
        public readonly int MaskInterface;
        public readonly int YuvInterface;
        public readonly int MultitextureInterface;
        public readonly int BlurInterface;
        public readonly int LightInterface;
        public readonly int MultiMaskInterface;

        protected readonly Type2Bit Type2Bit = new Type2Bit();
        protected readonly Type2Int Type2Int = new Type2Int();

        /// <summary>
        /// Protected, so outside code uses DefaultEffectRegistrator or a subclass rather than
        /// creating its own instances.
        /// </summary>
        protected EffectRegistrator()
  {
            NullIntType = Type2Int.RegisterType<NullEffect>();
            VertexColorIntType = Type2Int.RegisterType<VertexColor>();
            BrightnessIntType = Type2Int.RegisterType<Brightness>();
            ContrastIntType = Type2Int.RegisterType<Contrast>();
            SaturationIntType = Type2Int.RegisterType<Saturation>();
            HueIntType = Type2Int.RegisterType<Hue>();
            ColorOffsetIntType = Type2Int.RegisterType<ColorOffset>();
            MaskIntType = Type2Int.RegisterType<Mask>();
            JointIntType = Type2Int.RegisterType<Joint>();
            Joint2IntType = Type2Int.RegisterType<Joint2>();
            YuvIntType = Type2Int.RegisterType<YuvConversion>();
            MultitextureIntType = Type2Int.RegisterType<MultiTexture>();
            BlurIntType = Type2Int.RegisterType<Blur>();
            LightIntType = Type2Int.RegisterType<Light>();
            MultiMaskIntType = Type2Int.RegisterType<MultiMask>();

            // Bits go to interfaces, not to effect classes, so one effect can carry several bits;
            // Joint2 implements eight of these interfaces.
            VertexColorInterface = (int)Type2Bit.RegisterType<IVertexColor>();
            BrightnessInterface = (int)Type2Bit.RegisterType<IBrightness>();
            ContrastInterface = (int)Type2Bit.RegisterType<IContrast>();
            SaturationInterface = (int)Type2Bit.RegisterType<ISaturation>();
            HueInterface = (int)Type2Bit.RegisterType<IHue>();
            ColorOffsetInterface = (int)Type2Bit.RegisterType<IColorOffset>();
            MaskInterface = (int)Type2Bit.RegisterType<IMask>();
            YuvInterface = (int)Type2Bit.RegisterType<IYuvConversion>();
            MultitextureInterface = (int)Type2Bit.RegisterType<IMultiTexture>();
            BlurInterface = (int)Type2Bit.RegisterType<IBlur>();
            LightInterface = (int)Type2Bit.RegisterType<ILight>();
            MultiMaskInterface = (int) Type2Bit.RegisterType<IMultiMask>();
  }

	   /// <returns>Undefined if type is not registered</returns>
	   public int GetIntType(Type type)
	   {
		    return this.Type2Int.GetIntType(type);
	   }

	   /// <returns>Undefined if type is not registered</returns>
	   public int GetInterfaceBit(Type type)
	   {
		    return (int) this.Type2Bit.GetBitType(type);
	   }

	  /// <summary>
	  /// EffectFactory uses this value as the length of its bucket array, which is indexed by bit
	  /// count.
	  /// </summary>
	  public int InterfacesCount { get { return Type2Bit.LastFreeBit; }}

	  public int IntTypesCount { get { return Type2Int.LastFreeId; }}
    }
}
