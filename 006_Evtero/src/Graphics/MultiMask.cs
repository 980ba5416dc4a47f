/*
 * Applies up to four mask textures in one shader pass and supplies static helpers that Joint2
 * reuses for the same work. MultiMaskDefines decides which units are active and which blend define
 * to add. Begin combines those defines with texture unit 0's defines and the caller's common
 * defines, then selects and installs the program. For each active unit it uploads the unit's
 * parameters, binds its texture and picks a sampler state. End clears the four mask slots
 * afterwards, and equality is by reference only.
 */
using Evtero.Graphics.States;
using OpenTK;

namespace Evtero.Graphics
{
    public class MultiMask : Effect, IMultiMask
    {
        /// <summary>
        /// The single interface bit this effect serves; EffectFactory matches requests against it.
        /// </summary>
        public static readonly int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.MultiMaskInterface;
        public static readonly int IntType = EffectRegistrator.DefaultEffectRegistrator.MultiMaskIntType;
        /// <summary>
        /// MaskFlags starts as EnableAll, so a unit becomes active as soon as its texture is
        /// assigned.
        /// </summary>
        public MultiMask(RenderSupport renderSupport)
            : base(renderSupport, IntType, InterfaceMask)
        {
            MaskFlags = MultiMaskFlags.EnableAll;
        }

        /// <summary>
        /// Only units whose define is set touch the device, so disabled or texture-less units keep
        /// whatever their slots already held.
        /// </summary>
        public override void Begin(CommonDefines defs)
        {
            var defines = MultiMaskDefines(this) ;
            // Adds unit 0's texture defines so the selected program matches the bound base
            // texture.
            defines |= AbstractProgram.GetTextureDefines(Device.Textures[0]);
            var drawProgram = GetProgram<IDefaultProgram>((ulong)defines | (ulong)defs);
            Device.Program = (AbstractProgram)drawProgram;
            if ((defines & ProgramDefines.MultiMask1) != 0)
            {
                MaskUnitParameters parameters;
                GetParameters1(this, out parameters);
                drawProgram.SetMaskUnit1Params(ref parameters);
                Device.Textures[(int)TextureSamplerId.MaskUnit1] = Texture1;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit1] = GetSamplerState(MultiMaskFlags.NearestMask1);
            }

            if ((defines & ProgramDefines.MultiMask2) != 0)
            {
                MaskUnitParameters parameters;
                GetParameters2(this, out parameters);
                drawProgram.SetMaskUnit2Params(ref parameters);
                Device.Textures[(int)TextureSamplerId.MaskUnit2] = Texture2;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit2] = GetSamplerState(MultiMaskFlags.NearestMask2);
            }

            if ((defines & ProgramDefines.MultiMask3) != 0)
            {
                MaskUnitParameters parameters;
                GetParameters3(this, out parameters);
                drawProgram.SetMaskUnit3Params(ref parameters);
                Device.Textures[(int)TextureSamplerId.MaskUnit3] = Texture3;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit3] = GetSamplerState(MultiMaskFlags.NearestMask3);
            }

            if ((defines & ProgramDefines.MultiMask4) != 0)
            {
                MaskUnitParameters parameters;
                GetParameters4(this, out parameters);
                drawProgram.SetMaskUnit4Params(ref parameters);
                Device.Textures[(int)TextureSamplerId.MaskUnit4] = Texture4;
                Device.SamplerStates[(int)TextureSamplerId.MaskUnit4] = GetSamplerState(MultiMaskFlags.NearestMask4);
            }
        }

        /// <summary>
        /// Same rule as in Joint2: a set Nearest bit for the unit gives NearestClamp, otherwise
        /// LinearClamp.
        /// </summary>
        private SamplerState GetSamplerState(MultiMaskFlags maskBits)
        {
            return (MaskFlags & maskBits) == 0 ? RenderSupport.SamplerStatesManager.LinearClamp : RenderSupport.SamplerStatesManager.NearestClamp;
        }
        /// <summary>
        /// Packs unit 1's position, origin, inverted transform and the texture's inverse width and
        /// height. Texture1 must be non-null because its size is read; Begin calls this only when
        /// MultiMask1 is set, which already requires a non-null Texture1.
        /// </summary>
        public static void GetParameters1(IMultiMask mask, out MaskUnitParameters parameters)
        {
            // The transform is inverted here, on the CPU, before it is uploaded.
            parameters = new MaskUnitParameters
                {
                    Position = mask.Position1,
                    Origin = mask.Origin1,
                    Transform = Matrix2D.Invert(mask.Transform1),
                    TextureInverseDimension = new Vector2D(mask.Texture1.InverseWidth, mask.Texture1.InverseHeight),
                };
        }

        /// <summary>
        /// Same packing for unit 2; Texture2 must be non-null.
        /// </summary>
        public static void GetParameters2(IMultiMask mask,out MaskUnitParameters parameters)
        {
            parameters = new MaskUnitParameters
            {
                Position = mask.Position2,
                Origin = mask.Origin2,
                Transform = Matrix2D.Invert(mask.Transform2),
                TextureInverseDimension = new Vector2D(mask.Texture2.InverseWidth, mask.Texture2.InverseHeight),
                };
        }

        /// <summary>
        /// Same packing for unit 3; Texture3 must be non-null.
        /// </summary>
        public static void GetParameters3(IMultiMask mask, out MaskUnitParameters parameters)
        {
            parameters = new MaskUnitParameters
                {
                    Position = mask.Position3,
                    Origin = mask.Origin3,
                    Transform = Matrix2D.Invert(mask.Transform3),
                    TextureInverseDimension = new Vector2D(mask.Texture3.InverseWidth, mask.Texture3.InverseHeight),
                };
        }

        /// <summary>
        /// Same packing for unit 4; Texture4 must be non-null.
        /// </summary>
        public static void GetParameters4(IMultiMask mask, out MaskUnitParameters parameters)
        {
            parameters = new MaskUnitParameters
                {
                    Position = mask.Position4,
                    Origin = mask.Origin4,
                    Transform = Matrix2D.Invert(mask.Transform4),
                    TextureInverseDimension = new Vector2D(mask.Texture4.InverseWidth, mask.Texture4.InverseHeight),
                };
        }

        /// <summary>
        /// A unit is active only when its enable flag is set and its texture is non-null, and a
        /// blend-mode define is added only if at least one unit is active. Example: with
        /// EnableMask1 and EnableMask3 set, Texture1 assigned, Texture3 null and Mode Multiply, the
        /// result is MultiMask1 plus MultiMaskMult.
        /// </summary>
        public static ProgramDefines MultiMaskDefines(IMultiMask multiMask)
        {
            var defines = ProgramDefines.None;
            if ((multiMask.MaskFlags & MultiMaskFlags.EnableMask1) != 0 && multiMask.Texture1 != null)
                defines |= ProgramDefines.MultiMask1;

            if ((multiMask.MaskFlags & MultiMaskFlags.EnableMask2) != 0 && multiMask.Texture2 != null)
                defines |= ProgramDefines.MultiMask2;

            if ((multiMask.MaskFlags & MultiMaskFlags.EnableMask3) != 0 && multiMask.Texture3 != null)
                defines |= ProgramDefines.MultiMask3;

            if ((multiMask.MaskFlags & MultiMaskFlags.EnableMask4) != 0 && multiMask.Texture4 != null)
                defines |= ProgramDefines.MultiMask4;
            

            // At this point defines holds only unit bits, so this tests whether any unit was
            // turned on.
            if ((defines & ProgramDefines.MultiMaskAll) != 0)
            {
                // Mode values other than Add, Multiply and Xor add no blend define.
                switch (multiMask.Mode)
                {
                    case MaskMode.Add:
                        defines |= ProgramDefines.MultiMaskAdd;
                        break;
                    case MaskMode.Multiply:
                        defines |= ProgramDefines.MultiMaskMult;
                        break;
                    case MaskMode.Xor:
                        defines |= ProgramDefines.MultiMaskXor;
                        break;
                }
            }
            return defines;
        }

        /// <summary>
        /// The texture slots are cleared; the sampler states set in Begin stay as they are.
        /// </summary>
        public override void End()
        {
            Device.Textures[(int)TextureSamplerId.MaskUnit1] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit2] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit3] = null;
            Device.Textures[(int)TextureSamplerId.MaskUnit4] = null;
        }

        /// <summary>
        /// Reference equality, so two separate MultiMask instances with identical settings still
        /// count as different.
        /// </summary>
        public override bool Equals(Effect other)
        {
            return ReferenceEquals(this, other);
        }

        /// <summary>
        /// Plain stored state with no validation; Begin and MultiMaskDefines read it at draw time.
        /// </summary>
        public MaskMode Mode { get; set; }

        public MultiMaskFlags MaskFlags { get; set; }

        /// <summary>
        /// Setting a texture to null deactivates its unit on the next Begin.
        /// </summary>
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
    }
}
