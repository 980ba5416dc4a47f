/*
 * Lighting effect. Begin scales each of the ambient, diffuse and specular colors by its strength
 * and turns on a program define only for each feature that differs from its neutral value. It then
 * uploads the parameters and binds the normal and specular/AO maps to slots 5 and 6. Equality
 * compares every raw setting.
 */
namespace Evtero.Graphics
{
    using System;

    using OpenTK;
    using OpenTK.Graphics;

    public class Light : Effect, ILight
    {
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.LightInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.LightIntType;

        public Light(RenderSupport renderSupport)
            : base(renderSupport, IntType, InterfaceMask)
        {
            // Neutral values are ambient black, diffuse and specular white, and strengths and
            // spots of 1; Begin compares against these to decide which defines to add.
            this.Reflect = true;

            this.AmbientStrength = 1;
            this.DiffuseStrength = 1;
            this.SpecularStrength = 1;

            this.AmbientColor = Color.Black;
            this.DiffuseColor = Color.White;
            this.SpecularColor = Color.White;

            this.DiffuseSpot = 1;
            this.SpecularSpot = 1;
        }

        public override void Begin(CommonDefines defs)
        {
            // Colors are combined with their strengths before the neutral checks, so both the
            // color and the strength decide whether a color define is set.
            ColorF diffuse = ColorF.Multiply(new ColorF(this.DiffuseColor), this.DiffuseStrength);
            ColorF specular = ColorF.Multiply(new ColorF(this.SpecularColor), this.SpecularStrength);
            ColorF ambient = ColorF.Multiply(new ColorF(this.AmbientColor), this.AmbientStrength);

            LightProgramDefines defines = LightProgramDefines.None;
            if (Normal != null)
            {
                defines |= LightProgramDefines.NormalMap;
            }
            if (SpecularAo != null)
            {
                defines |= LightProgramDefines.SpecularAoMap;
            }

            // Exact comparison: any spot other than exactly 1 enables its define.
            if (DiffuseSpot != 1.0)
            { 
                defines |= LightProgramDefines.DiffuseSpot;
            }

            if (SpecularSpot != 1.0)
            {
                defines |= LightProgramDefines.SpecularSpot;
            }

            // Ambient counts as active when its scaled color is not black; diffuse and specular
            // count as active when theirs is not white.
            if (ambient.Equals(ColorF.Black) == false)
            {
                defines |= LightProgramDefines.AmbientColor;
            }

            if (diffuse.Equals(ColorF.White) == false)
            {
                defines |= LightProgramDefines.DiffuseColor;
            }

            if (specular.Equals(ColorF.White) == false)
            {
                defines |= LightProgramDefines.SpecularColor;
            }

            if (Reflect)
            {
                defines |= LightProgramDefines.Reflect;
            }

            // Program keyed by these light defines ORed with the common defines.
            ILightProgram program = this.GetProgram<ILightProgram>((ulong)defines | (ulong)defs);

            this.Device.Program = (AbstractProgram)program;

            // All values go to the program even when their defines are off.
            LightParameters parameters = new LightParameters()
            {
                Position = this.Position,
                AmbientColor = ambient,
                DiffuseColor = diffuse,
                SpecularColor = specular,
                DiffuseSpot = DiffuseSpot,
                SpecularSpot = SpecularSpot,
            };

            program.SetParameters(ref parameters);

            // Both map slots are assigned even when the map is null.
            this.Device.Textures[5] = this.Normal;
            this.Device.Textures[6] = this.SpecularAo;
        }

        public override void End()
        {
            this.Device.Textures[5] = null;
            this.Device.Textures[6] = null;
        }

        public override bool Equals(Effect other)
        {
            Light effect = other as Light;

            // Compares raw colors and strengths, not the products used in Begin, so lights with
            // the same effective color but a different color/strength split compare unequal; maps
            // compare with ==.
            if (effect != null
                && effect.Reflect == Reflect 
                && effect.Normal == Normal
                && effect.SpecularAo == SpecularAo 
                && effect.Position.Equals(Position)
                && effect.AmbientColor.Equals(AmbientColor)
                && effect.DiffuseColor.Equals(DiffuseColor)
                && effect.SpecularColor.Equals(SpecularColor)
                && effect.AmbientStrength == AmbientStrength
                && effect.DiffuseStrength == DiffuseStrength
                && effect.SpecularStrength == SpecularStrength
                && effect.DiffuseSpot == DiffuseSpot
                && effect.SpecularSpot == SpecularSpot)
            {
                return true;
            }

            return false;
        }

        public bool Reflect { get; set; }
        public Texture2D Normal { get; set; }
        public Texture2D SpecularAo { get; set; }
        public Vector3D Position { get; set; }
        public Color AmbientColor { get; set; }
        public float AmbientStrength { get; set; }
        public Color DiffuseColor { get; set; }
        public float DiffuseStrength { get; set; }
        public float DiffuseSpot { get; set; }
        public Color SpecularColor { get; set; }
        public float SpecularStrength { get; set; }
        public float SpecularSpot { get; set; }
    }
}
