/*
 * Drives the general 2D shader, whose features are switched by ProgramDefines bits. Capabilities
 * turns each set bit into a feature name after the base class's entries.
 * InitializeUniformLocations fetches only the uniforms, and sets only the sampler units, that
 * those bits enable. The setters then upload color offset, mask, per-unit multi-mask, color-adjust
 * and YUV texture-fix values. Each setter only means something for a program built with its
 * matching bit, because a location that was never fetched keeps the field default 0.
 */
using System.Collections.Generic;
using Evtero.Graphics;
using OpenTK.Graphics.ES20;

namespace Evtero.Internal.OpenGL
{
    internal class OpenGl20DefaultProgram : OpenGl20BaseProgram, IDefaultProgram
    {
        /// <summary>
        /// Scratch 2x2 buffer shared by SetMaskParameters and all four SetMaskUnitNParams. Each
        /// call fills all four entries before uploading, so nothing carries over between calls.
        /// </summary>
        private readonly float[] _maskMatrix = new float[4];
        /// <summary>
        /// Scratch 3x3 matrix filled and contrast-scaled by SetColorParams.
        /// </summary>
        private readonly float[] _matrix = new float[9];
        private int _clrOffLocation;
        /// <summary>
        /// _brLocation and _mtxLocation hold br and hue, fetched only with the ColorAdjust bit.
        /// </summary>
        private int _brLocation;
        private int _mtxLocation;
        private int _mp;
        private int _mo;
        private int _mm;
        private int _mtexc;
        private int _mtexcs;
        /// <summary>
        /// Four sets of multi-mask locations, one per unit, each filled only when that unit's
        /// MultiMaskN bit is set.
        /// </summary>
        private int _mm1Pos;
        private int _mm1Orig;
        private int _mm1InvTex;
        private int _mm1Transform;
        private int _mm2Pos;
        private int _mm2Orig;
        private int _mm2InvTex;
        private int _mm2Transform;
        private int _mm3Pos;
        private int _mm3Orig;
        private int _mm3InvTex;
        private int _mm3Transform;
        private int _mm4Pos;
        private int _mm4Orig;
        private int _mm4InvTex;
        private int _mm4Transform;
        /// <summary>
        /// Location of uf_texFix, fetched only with YuvTexturing.
        /// </summary>
        private int _tf;

        public OpenGl20DefaultProgram(OpenGlAbstractGraphicsDevice device, ulong defines)
            : base(device, defines)
        {
        }
        
        public override void Capabilities(List<string> capsList)
        {
            base.Capabilities(capsList);
            // Names follow the order of the checks. Every set bit adds its name, even when bits
            // such as MultiMaskAdd, MultiMaskMult and MultiMaskXor are set together.
            var dDefines = (ProgramDefines)Defines;
            if ((dDefines & ProgramDefines.Texturing2) != 0) capsList.Add("TEXTURING2");
            if ((dDefines & ProgramDefines.Texturing3) != 0) capsList.Add("TEXTURING3");
            if ((dDefines & ProgramDefines.Texturing4) != 0) capsList.Add("TEXTURING4");
            if ((dDefines & ProgramDefines.ColorModulate) != 0) capsList.Add("MODULATE");
            if ((dDefines & ProgramDefines.ColorAdd) != 0) capsList.Add("ADD");
            if ((dDefines & ProgramDefines.Color1Modulate) != 0) capsList.Add("MODULATE1");
            if ((dDefines & ProgramDefines.Color1Add) != 0) capsList.Add("ADD1");
            if ((dDefines & ProgramDefines.Color2Modulate) != 0) capsList.Add("MODULATE2");
            if ((dDefines & ProgramDefines.Color2Add) != 0) capsList.Add("ADD2");
            if ((dDefines & ProgramDefines.Color3Modulate) != 0) capsList.Add("MODULATE3");
            if ((dDefines & ProgramDefines.Color3Add) != 0) capsList.Add("ADD3");
            if ((dDefines & ProgramDefines.ColorReplace) != 0) capsList.Add("REPLACE");
            if ((dDefines & ProgramDefines.ColorAdjust) != 0) capsList.Add("COLOR_ADJUST");
            if ((dDefines & ProgramDefines.Mask) != 0) capsList.Add("MASK");
            if ((dDefines & ProgramDefines.YuvTexturing) != 0) capsList.Add("YUVTEXTURING");
            if ((dDefines & ProgramDefines.YuvAlpha) != 0) capsList.Add("YUVALPHA");
            if ((dDefines & ProgramDefines.ColorOffset) != 0) capsList.Add("COLOROFFSET");
            if ((dDefines & ProgramDefines.MultiMask1) != 0) capsList.Add("MULTIMASK1");
            if ((dDefines & ProgramDefines.MultiMask2) != 0) capsList.Add("MULTIMASK2");
            if ((dDefines & ProgramDefines.MultiMask3) != 0) capsList.Add("MULTIMASK3");
            if ((dDefines & ProgramDefines.MultiMask4) != 0) capsList.Add("MULTIMASK4");
            if ((dDefines & ProgramDefines.MultiMaskAdd) != 0) capsList.Add("MULTIMASKADD");
            if ((dDefines & ProgramDefines.MultiMaskMult) != 0) capsList.Add("MULTIMASKMULT");
            if ((dDefines & ProgramDefines.MultiMaskXor) != 0) capsList.Add("MULTIMASKXOR");
        }

        protected override void InitializeUniformLocations()
        {
            // Runs the base class's lookups first, then the feature-specific ones below.
            base.InitializeUniformLocations();

            var dDefines = (ProgramDefines)Defines;
            // Each block looks up its locations only when its bit is set; otherwise the field
            // stays 0.
            if ((dDefines & ProgramDefines.ColorOffset) != 0)
            {
                _clrOffLocation = GL.GetUniformLocation(Id, "clrOffset");
            }
            if ((dDefines & ProgramDefines.ColorAdjust) != 0)
            {
                _brLocation = GL.GetUniformLocation(Id, "br");
                _mtxLocation = GL.GetUniformLocation(Id, "hue");
            }
            if ((dDefines & ProgramDefines.Mask) != 0)
            {
                _mp = GL.GetUniformLocation(Id, "maskPosition");
                _mo = GL.GetUniformLocation(Id, "maskOrigin");
                _mm = GL.GetUniformLocation(Id, "maskMatrix");
                _mtexc = GL.GetUniformLocation(Id, "maskTexCoord");
                _mtexcs = GL.GetUniformLocation(Id, "maskTexCoordScale");
                // us_M samples from texture unit 1. MultiMask1 below writes the same unit, so Mask
                // and MultiMask1 agree when both are set.
                GL.Uniform1(GL.GetUniformLocation(Id, "us_M"), 1);
            }
            if ((dDefines & ProgramDefines.YuvTexturing) != 0)
            {
                _tf = GL.GetUniformLocation(Id, "uf_texFix");
                // The samplers us_U, us_V and us_A read from units 2, 3 and 4.
                GL.Uniform1(GL.GetUniformLocation(Id, "us_U"), 2); // YUVTEXTURING
                GL.Uniform1(GL.GetUniformLocation(Id, "us_V"), 3); // YUVTEXTURING
                GL.Uniform1(GL.GetUniformLocation(Id, "us_A"), 4); // YUVTEXTURING
            }
            if ((dDefines & ProgramDefines.Texturing2) != 0)
            {
                // The extra samplers us_1 to us_3 use units 5 to 7, above units 1 to 4 taken by
                // the mask and YUV samplers.
                GL.Uniform1(GL.GetUniformLocation(Id, "us_1"), 5); // TEXTURING2
            }
            if ((dDefines & ProgramDefines.Texturing3) != 0)
            {
                GL.Uniform1(GL.GetUniformLocation(Id, "us_2"), 6); // TEXTURING3
            }
            if ((dDefines & ProgramDefines.Texturing4) != 0)
            {
                GL.Uniform1(GL.GetUniformLocation(Id, "us_3"), 7); // TEXTURING4
            }
            if ((dDefines & ProgramDefines.MultiMask1) != 0)
            {
                // Each multi-mask unit N fetches its own position, origin, transform and inverse
                // texture size. Unit 1 samples through us_M on unit 1. Units 2 to 4 reuse us_1 to
                // us_3 on units 5 to 7, so a multi-mask unit and the matching TexturingN feature
                // share one sampler.
                _mm1Pos = GL.GetUniformLocation(Id, "mMask1Position");
                _mm1Orig = GL.GetUniformLocation(Id, "mMask1Origin");
                _mm1Transform = GL.GetUniformLocation(Id, "mMask1Transform");
                _mm1InvTex = GL.GetUniformLocation(Id, "mMask1InvTex");
                GL.Uniform1(GL.GetUniformLocation(Id, "us_M"), 1);
            }
            if ((dDefines & ProgramDefines.MultiMask2) != 0)
            {
                _mm2Pos = GL.GetUniformLocation(Id, "mMask2Position");
                _mm2Orig = GL.GetUniformLocation(Id, "mMask2Origin");
                _mm2Transform = GL.GetUniformLocation(Id, "mMask2Transform");
                _mm2InvTex = GL.GetUniformLocation(Id, "mMask2InvTex");
                GL.Uniform1(GL.GetUniformLocation(Id, "us_1"), 5);
            }
            if ((dDefines & ProgramDefines.MultiMask3) != 0)
            {
                _mm3Pos = GL.GetUniformLocation(Id, "mMask3Position");
                _mm3Orig = GL.GetUniformLocation(Id, "mMask3Origin");
                _mm3Transform = GL.GetUniformLocation(Id, "mMask3Transform");
                _mm3InvTex = GL.GetUniformLocation(Id, "mMask3InvTex");
                GL.Uniform1(GL.GetUniformLocation(Id, "us_2"), 6);
            }
            if ((dDefines & ProgramDefines.MultiMask4) != 0)
            {
                _mm4Pos = GL.GetUniformLocation(Id, "mMask4Position");
                _mm4Orig = GL.GetUniformLocation(Id, "mMask4Origin");
                _mm4Transform = GL.GetUniformLocation(Id, "mMask4Transform");
                _mm4InvTex = GL.GetUniformLocation(Id, "mMask4InvTex");
                GL.Uniform1(GL.GetUniformLocation(Id, "us_3"), 7);
            }
        }

        public void SetColor(ref ColorF color)
        {
            // Only RGB of the offset is sent. This needs the ColorOffset bit, since
            // _clrOffLocation is otherwise 0.
            GL.Uniform3(_clrOffLocation, color.R, color.G, color.B);
        }

        public void SetMaskParameters(ref MaskParameters parameters)
        {
            GL.Uniform2(_mp, parameters.MaskPosition.X, parameters.MaskPosition.Y);
            GL.Uniform2(_mo, parameters.MaskOrigin.X, parameters.MaskOrigin.Y);
            // With transpose false, GL reads the array column by column, so the order A, C, B, D
            // gives a matrix with rows (A, B) and (C, D).
            _maskMatrix[0] = parameters.MaskMatrix.A;
            _maskMatrix[1] = parameters.MaskMatrix.C;
            _maskMatrix[2] = parameters.MaskMatrix.B;
            _maskMatrix[3] = parameters.MaskMatrix.D;
            GL.UniformMatrix2(_mm, 1, false, _maskMatrix);
            GL.Uniform2(_mtexc, parameters.MaskTexCoord.X, parameters.MaskTexCoord.Y);
            GL.Uniform2(_mtexcs, parameters.MaskTexCoordScale.X, parameters.MaskTexCoordScale.Y);
        }

        /// <summary>
        /// Same upload as SetMaskParameters for multi-mask unit 1, with the inverse texture size in
        /// place of the texture coordinate and scale. It needs the MultiMask1 bit.
        /// </summary>
        public void SetMaskUnit1Params(ref MaskUnitParameters parameters)
        {
            GL.Uniform2(_mm1Pos, parameters.Position.X, parameters.Position.Y);
            GL.Uniform2(_mm1Orig, parameters.Origin.X, parameters.Origin.Y);
            _maskMatrix[0] = parameters.Transform.A;
            _maskMatrix[1] = parameters.Transform.C;
            _maskMatrix[2] = parameters.Transform.B;
            _maskMatrix[3] = parameters.Transform.D;
            GL.UniformMatrix2(_mm1Transform, 1, false, _maskMatrix);
            GL.Uniform2(_mm1InvTex, parameters.TextureInverseDimension.X, parameters.TextureInverseDimension.Y);
        }

        /// <summary>
        /// As SetMaskUnit1Params, for unit 2; needs MultiMask2.
        /// </summary>
        public void SetMaskUnit2Params(ref MaskUnitParameters parameters)
        {
            GL.Uniform2(_mm2Pos, parameters.Position.X, parameters.Position.Y);
            GL.Uniform2(_mm2Orig, parameters.Origin.X, parameters.Origin.Y);
            _maskMatrix[0] = parameters.Transform.A;
            _maskMatrix[1] = parameters.Transform.C;
            _maskMatrix[2] = parameters.Transform.B;
            _maskMatrix[3] = parameters.Transform.D;
            GL.UniformMatrix2(_mm2Transform, 1, false, _maskMatrix);
            GL.Uniform2(_mm2InvTex, parameters.TextureInverseDimension.X, parameters.TextureInverseDimension.Y);
        }

        /// <summary>
        /// As SetMaskUnit1Params, for unit 3; needs MultiMask3.
        /// </summary>
        public void SetMaskUnit3Params(ref MaskUnitParameters parameters)
        {
            GL.Uniform2(_mm3Pos, parameters.Position.X, parameters.Position.Y);
            GL.Uniform2(_mm3Orig, parameters.Origin.X, parameters.Origin.Y);
            _maskMatrix[0] = parameters.Transform.A;
            _maskMatrix[1] = parameters.Transform.C;
            _maskMatrix[2] = parameters.Transform.B;
            _maskMatrix[3] = parameters.Transform.D;
            GL.UniformMatrix2(_mm3Transform, 1, false, _maskMatrix);
            GL.Uniform2(_mm3InvTex, parameters.TextureInverseDimension.X, parameters.TextureInverseDimension.Y);
        }

        /// <summary>
        /// As SetMaskUnit1Params, for unit 4; needs MultiMask4.
        /// </summary>
        public void SetMaskUnit4Params(ref MaskUnitParameters parameters)
        {
            GL.Uniform2(_mm4Pos, parameters.Position.X, parameters.Position.Y);
            GL.Uniform2(_mm4Orig, parameters.Origin.X, parameters.Origin.Y);
            _maskMatrix[0] = parameters.Transform.A;
            _maskMatrix[1] = parameters.Transform.C;
            _maskMatrix[2] = parameters.Transform.B;
            _maskMatrix[3] = parameters.Transform.D;
            GL.UniformMatrix2(_mm4Transform, 1, false, _maskMatrix);
            GL.Uniform2(_mm4InvTex, parameters.TextureInverseDimension.X, parameters.TextureInverseDimension.Y);
        }

        /// <summary>
        /// Builds the hue and saturation matrix, scales all nine entries by contrast, and sends one
        /// brightness term to all three components of br. Both locations exist only with the
        /// ColorAdjust bit.
        /// </summary>
        public void SetColorParams(float brightness, float contrast, float saturation, float hue)
        {
            Hue.CreateHueTransformFlashColorSpace(_matrix, hue, saturation);
            // Example: with contrast 2, an entry of 0.5 becomes 1.
            _matrix[0] *= contrast;
            _matrix[1] *= contrast;
            _matrix[2] *= contrast;
            _matrix[3] *= contrast;
            _matrix[4] *= contrast;
            _matrix[5] *= contrast;
            _matrix[6] *= contrast;
            _matrix[7] *= contrast;
            _matrix[8] *= contrast;

            // FlashMiddlePoint(contrast) plus brightness times contrast. Example: brightness 0.1
            // with contrast 2 adds 0.2 to the middle-point term.
            var mp = Contrast.FlashMiddlePoint(contrast) + brightness * contrast;

            GL.UniformMatrix3(_mtxLocation, 1, false, _matrix);
            // The same value goes to all three channels, so brightness shifts R, G and B equally.
            GL.Uniform3(_brLocation, mp, mp, mp);
        }

        public void SetTexFixVector(ref Vector2D vector)
        {
            // Needs the YuvTexturing bit, the only path that fetches _tf.
            GL.Uniform2(_tf, vector.X, vector.Y);
        }
    }
}
