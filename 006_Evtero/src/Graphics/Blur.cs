/*
 * Implements pixel effects: blur, brightness, occlusion, light map, vertex color, color offset and
 * contrast, each as an Effect. Each Begin builds a define mask from its own settings, usually
 * merged with the bits derived from the texture in slot 0 and the caller's common defines. It then
 * fetches the matching program through the base class cache, makes it the device's current program
 * and uploads its uniforms. End does nothing in these effects, and Equals compares the settings
 * each effect feeds to its program.
 */
using System;

using Evtero.Utils;

namespace Evtero.Graphics
{
	public class Blur : Effect, IBlur
	{
		/// <summary>
		/// Bit index where Begin places the run of radius bits in the blur define mask.
		/// </summary>
		private static readonly int StartBit = MathHelper.BitPos(2);

		public readonly static int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.BlurInterface;
		public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.BlurIntType;

		private int _radius;
		private float _radiusMultiplier = 1f;

		public readonly int MaxBlurRadius;

		public Blur(RenderSupport renderSupport)
			: base(renderSupport, IntType, InterfaceMask)
		{
			// The largest allowed radius is 7, or 6 when the device reports DirectX 11. Radius
			// starts at that maximum, the mode at vertical, and alpha is left unscaled.
			this.MaxBlurRadius = 7;
			if (renderSupport.GraphicsDevice.Info.RenderingApi == RenderingApi.DirectX11)
			{
				this.MaxBlurRadius = 6;
			}
			this.Radius = this.MaxBlurRadius;
			this.Mode = BlurMode.Vertical;
			this.AlphaMultiplier = 1f;
		}

		public int Radius
		{
			get { return _radius; }
			// Clamps to 0..MaxBlurRadius: 10 becomes 7 (6 under DirectX 11) and -2 becomes 0,
			// which keeps the bit run built in Begin to at most MaxBlurRadius bits.
			set { _radius = value > this.MaxBlurRadius ? this.MaxBlurRadius : (value < 0 ? 0 : value); }
		}

		public float RadiusMultiplier
		{
			get { return _radiusMultiplier; }
			// Negative values are stored as 0; there is no upper bound.
			set { _radiusMultiplier = value < 0f ? 0f : value; }
		}

		public BlurMode Mode
		{
			get;
			set;
		}

		public TextureFunction Function
		{
			get;
			set;
		}

		public Color Color
		{
			get;
			set;
		}

		public float AlphaMultiplier
		{
			get;
			set;
		}

		public override void Begin(CommonDefines defs)
		{
			// Sets Radius consecutive bits starting at StartBit: for Radius 3, (1 << 3) - 1 =
			// 0b111 is shifted up to StartBit, while Radius 0 sets none.
			BlurProgramDefines defines = (BlurProgramDefines)(((1UL << this.Radius) - 1) << Blur.StartBit);
			// Reads PremultipliedAlpha from slot 0 with no null check, so a texture must be bound
			// before Begin.
			if (this.Device.Textures[0].PremultipliedAlpha)
			{
				defines |= BlurProgramDefines.PremultAlpha;
			}
			if (this.Function == TextureFunction.Replace)
			{
				defines |= BlurProgramDefines.Replace;
			}
			// The combined mask selects the program variant; the base reuses the cached program
			// and only asks the program manager again when the mask changes.
			var program = this.GetProgram<IBlurProgram>((ulong)defines | (ulong)defs);
			
			this.Device.Program = (AbstractProgram)program;

			var desc = Device.CurrentTargetView.Description;
			// The step runs along one axis only and is one texel of the current render target
			// scaled by RadiusMultiplier. A horizontal blur on a 512-wide target with multiplier 1
			// gives (1/512, 0).
			var v = this.Mode == BlurMode.Horizontal ? new Vector2D(this.RadiusMultiplier / desc.Width, 0f) : new Vector2D(0f, this.RadiusMultiplier / desc.Height);

			program.SetSize(ref v);

			// Color and alpha multiplier are uploaded in every mode, not only when Function is
			// Replace.
			var p = new BlurReplaceParameters
			{
				Color = new ColorF(this.Color),
				AlphaMultiplier = this.AlphaMultiplier
			};

			program.SetParameters(ref p);
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			Blur blur = other as Blur;
			if (blur != null)
			{
				return blur.Radius == this.Radius && blur.RadiusMultiplier == this.RadiusMultiplier && blur.Mode == this.Mode && blur.Function == this.Function && blur.Color.Equals(this.Color) && blur.AlphaMultiplier == this.AlphaMultiplier;
			}
			return false;
		}
	}

	public class Brightness : Effect, IBrightness
	{
		public readonly static int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.BrightnessInterface;
		public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.BrightnessIntType;

		public Brightness(RenderSupport renderSupport)
			: base(renderSupport, IntType, InterfaceMask)
		{
			this.BrightnessFactor = 0f;
		}

		public float BrightnessFactor
		{
			get;
			set;
		}

		public override bool Equals(Effect other)
		{
			Brightness contrast = other as Brightness;
			return contrast != null && contrast.BrightnessFactor == this.BrightnessFactor;
		}

		public override void Begin(CommonDefines defs)
		{
			// GetTextureDefines accepts an empty slot 0 and falls back to the coloring define,
			// unlike Blur, which reads the texture directly.
			ProgramDefines texDefs = AbstractProgram.GetTextureDefines(this.Device.Textures[0]);
			var program = this.GetProgram<IBrightnessProgram>((ulong)texDefs | (ulong)defs);
			this.Device.Program = (AbstractProgram)program;
			program.Brightness = this.BrightnessFactor;
		}

		public override void End()
		{
		}
	}

	public class Occlusion : Effect, IOcclusion
	{
		private OcclusionParameters _parameters;

		/// <summary>
		/// Passes 0 for both the type id and the interface mask, unlike the effects registered
		/// through EffectRegistrator. Edge starts at 0.99 and Center at the default vector.
		/// </summary>
		public Occlusion(RenderSupport renderSupport)
			: base(renderSupport, 0, 0)
		{
			_parameters.Edge = 0.99f;
		}

		public Vector2D Center
		{
			get { return _parameters.Center; }
			set { _parameters.Center = value; }
		}

		public float Edge
		{
			get { return _parameters.Edge; }
			set { _parameters.Edge = value; }
		}

		public override void Begin(CommonDefines defs)
		{
			var program = this.GetProgram<IOcclusionProgram>((ulong)defs | (ulong)AbstractProgram.GetTextureDefines(this.Device.Textures[0]));
			this.Device.Program = (AbstractProgram)program;
			// Center and Edge write straight into this struct, so it is passed as-is with no
			// per-call assembly.
			program.SetParameters(ref _parameters);
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			Occlusion occlusion = other as Occlusion;
			return occlusion != null && (this._parameters.Center.Equals(occlusion._parameters.Center) && this._parameters.Edge == occlusion._parameters.Edge);
		}
	}

	public class LightMap : Effect, ILightMap
	{
		private static readonly int StartBit = MathHelper.BitPos(2);

		private LightMapParameters _parameters;
		private int _blurRadius;
		private Size _size;
		private Vector2D _spotSize;

		/// <summary>
		/// Diffuse starts white, ambient black, the blur multiplier at 1 and the shader spot scale
		/// at (1, 1). The SpotSize property's own backing field keeps its default until the setter
		/// runs.
		/// </summary>
		public LightMap(RenderSupport renderSupport)
			: base(renderSupport, 0, 0)
		{
			_parameters.DiffuseColor = ColorF.White;
			_parameters.AmbientColor = ColorF.Black;
			_parameters.BlurMultiplier = 1f;
			_parameters.SpotSize = Vector2D.One;
		}

		public Size Size
		{
			get { return _size; }
			set
			{
				_size = value;
				// Only the reciprocal of the diagonal reaches the shader: a 300×400 size gives 1 /
				// 500 = 0.002, and a 0×0 size gives positive infinity.
				_parameters.InvLength = 1f / new Vector2D((float)value.Width, (float)value.Height).Length();
			}
		}

		public Vector2D Center
		{
			get { return _parameters.Center; }
			set { _parameters.Center = value; }
		}

		public ColorF DiffuseColor
		{
			get { return _parameters.DiffuseColor; }
			set { _parameters.DiffuseColor = value; }
		}

		public ColorF AmbientColor
		{
			get { return _parameters.AmbientColor; }
			set { _parameters.AmbientColor = value; }
		}

		public int BlurRadius
		{
			get { return _blurRadius; }
			// Unlike Blur.Radius this value is not clamped; Begin uses it directly as a shift
			// count.
			set { _blurRadius = value; }
		}

		public float BlurMultiplier
		{
			get { return _parameters.BlurMultiplier; }
			set { _parameters.BlurMultiplier = value; }
		}

		public Vector2D SpotSize
		{
			get { return _spotSize; }
			set
			{
				_spotSize = value;
				// The shader receives reciprocals, so SpotSize (2, 4) becomes (0.5, 0.25), and a
				// zero component turns into infinity.
				_parameters.SpotSize = new Vector2D(1f / _spotSize.X, 1f / _spotSize.Y);
			}
		}

		public override void Begin(CommonDefines defs)
		{
			// Same encoding as Blur: BlurRadius consecutive bits from StartBit, so 2 sets two bits
			// and 0 sets none.
			LightMapProgramDefines defines = (LightMapProgramDefines)(((1UL << _blurRadius) - 1) << StartBit);
			var program = this.GetProgram<ILightMapProgram>((ulong)defs | (ulong)defines);
			this.Device.Program = (AbstractProgram)program;

			// Slot 0 must hold a Texture2D for this cast. Its inverse width is read again on every
			// Begin, so it follows whichever texture is bound at that time.
			_parameters.InvWidth = ((Texture2D)this.Device.Textures[0]).InverseWidth;
			program.SetParameters(ref _parameters);
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			LightMap lightMap = other as LightMap;
			// Compares the derived InvLength rather than Size, so two sizes with the same
			// diagonal, such as 300×400 and 400×300, count as equal. InvWidth is left out; Begin
			// overwrites it anyway.
			return lightMap != null &&
				(_parameters.Center.Equals(lightMap._parameters.Center) &&
				_parameters.SpotSize.Equals(lightMap._parameters.SpotSize) &&
				_parameters.InvLength.Equals(lightMap._parameters.InvLength) &&
				_parameters.DiffuseColor.Equals(lightMap._parameters.DiffuseColor) &&
				_parameters.AmbientColor.Equals(lightMap._parameters.AmbientColor) &&
				_parameters.BlurMultiplier == lightMap._parameters.BlurMultiplier &&
				_blurRadius == lightMap._blurRadius);
		}
	}

	public class VertexColor : Effect, IVertexColor
	{
		public readonly static int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.VertexColorInterface;
		public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.VertexColorIntType;

		public VertexColor(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
        {
			this.TextureFunction = TextureFunction.Modulate;
        }

		public TextureFunction TextureFunction
		{
			get;
			set;
		}

		public override void Begin(CommonDefines defs)
		{
			// Coloring is always added, on top of Texturing when slot 0 holds a texture. Add and
			// Modulate append their combine flag, and any other TextureFunction adds no combine
			// flag.
			ProgramDefines defines = AbstractProgram.GetTextureDefines(this.Device.Textures[0]) | ProgramDefines.Coloring;
			switch (this.TextureFunction)
			{
				case TextureFunction.Add:
					defines |= ProgramDefines.ColorAdd;
					break;
				case TextureFunction.Modulate:
					defines |= ProgramDefines.ColorModulate;
					break;
			}

			var program = this.GetProgram<IDefaultProgram>((ulong)defines | (ulong)defs);
			this.Device.Program = (AbstractProgram)program;
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			VertexColor vertexColor = other as VertexColor;
			return vertexColor != null && this.TextureFunction == vertexColor.TextureFunction;
		}
	}

	public class ColorOffset : Effect, IColorOffset
	{
		public readonly static int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.ColorOffsetInterface;
		public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.ColorOffsetIntType;

		private ColorF _color;

		public ColorOffset(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
		{
		}

		/// <summary>
		/// Copies the color into the effect; it reaches the program at the next Begin.
		/// </summary>
		public void SetColor(ref ColorF color)
		{
			_color = color;
		}

		public override void Begin(CommonDefines defs)
		{
			ProgramDefines defines = AbstractProgram.GetTextureDefines(this.Device.Textures[0]) | ProgramDefines.ColorOffset;
			var program = this.GetProgram<IDefaultProgram>((ulong)defines | (ulong)defs);
			this.Device.Program = (AbstractProgram)program;

			program.SetColor(ref _color);
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			ColorOffset colorOffset = other as ColorOffset;
			return colorOffset != null && this._color.Equals(colorOffset._color);
		}
	}

	public class Contrast : Effect, IContrast
	{
		public readonly static int InterfaceMask = EffectRegistrator.DefaultEffectRegistrator.ContrastInterface;
		public readonly static int IntType = EffectRegistrator.DefaultEffectRegistrator.ContrastIntType;

		public Contrast(RenderSupport renderSupport) : base(renderSupport, IntType, InterfaceMask)
		{
			this.ContrastScale = 1f;
		}

		/// <summary>
		/// A contrast of 0.6 gives 0.5 × 0.4 = 0.2, a contrast of 1 gives 0, and a contrast of 0
		/// gives 0.5.
		/// </summary>
		public static float NormalMiddlePoint(float contrast)
		{
			return 0.5f * (1f - contrast);
		}

		/// <summary>
		/// Half of NormalMiddlePoint for the same contrast: 0.6 gives 0.25 × 0.4 = 0.1.
		/// </summary>
		public static float FlashMiddlePoint(float contrast)
		{
			return 0.25f * (1f - contrast);
		}

		public float ContrastScale
		{
			get;
			set;
		}

		public override void Begin(CommonDefines defs)
		{
			ProgramDefines texDefs = AbstractProgram.GetTextureDefines(this.Device.Textures[0]);
			var program = this.GetProgram<IContrastProgram>((ulong)texDefs | (ulong)defs);
			this.Device.Program = (AbstractProgram)program;

			program.Contrast = this.ContrastScale;
		}

		public override void End()
		{
		}

		public override bool Equals(Effect other)
		{
			Contrast contrast = other as Contrast;
			return contrast != null && contrast.ContrastScale == this.ContrastScale;
		}
	}
}
