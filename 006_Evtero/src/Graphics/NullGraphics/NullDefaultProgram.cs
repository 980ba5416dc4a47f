/*
 * Shader program for the device that draws nothing. One class implements the default, blur,
 * brightness, contrast, hue, saturation and light program interfaces, so NullProgramFactory can
 * return this one type for any program request. Every Set method discards its arguments, the four
 * colour properties only store what is assigned, and both context callbacks throw
 * NotSupportedException.
 */
using System.Collections.Generic;

namespace Evtero.Graphics.NullGraphics
{
    internal class NullDefaultProgram : AbstractProgram, IDefaultProgram, IBlurProgram, IBrightnessProgram, IContrastProgram,
                                    IHueProgram, ISaturationProgram, ILightProgram
    {
        #region Constructors

        public NullDefaultProgram(NullGraphicsDevice device, ulong defines)
            : base(device, defines)
        {
        }
        #endregion

        #region Methods

        protected override void OnContextLost()
        {
            throw new System.NotSupportedException();
        }

        protected override void OnContextReady()
        {
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// These auto-properties keep whatever is assigned, while SetColorParams ignores its four
        /// arguments and leaves them unchanged.
        /// </summary>
        public float Brightness { get; set; }
        public float Contrast { get; set; }
        public float Hue { get; set; }
        public float Saturation { get; set; }

        public void SetColor(ref ColorF color)
        {
        }

        public void SetColorParams(float brightness, float contrast, float saturation, float hue)
        {
        }

        public void SetMaskParameters(ref MaskParameters parameters)
        {
        }

        public void SetMaskUnit1Params(ref MaskUnitParameters parameters)
        {
        }

        public void SetMaskUnit2Params(ref MaskUnitParameters parameters)
        {
        }

        public void SetMaskUnit3Params(ref MaskUnitParameters parameters)
        {
        }

        public void SetMaskUnit4Params(ref MaskUnitParameters parameters)
        {
        }

        public void SetTexFixVector(ref Vector2D vector)
        {
        }

        public void SetParameters(ref BlurReplaceParameters parameters)
        {
        }

        public void SetSize(ref Vector2D blurSize)
        {
        }

        public void SetParameters(ref LightParameters parameters)
        {
        }

        /// <summary>
        /// Adds nothing, so capsList is left exactly as the caller passed it.
        /// </summary>
        public override void Capabilities(List<string> capsList)
        {
        }

        /// <summary>
        /// Both names are empty strings; no shader source is associated with this program.
        /// </summary>
        public override string VertexProgramName { get { return string.Empty; } }
        public override string FragmentProgramName { get { return string.Empty; } }
        #endregion
    }
}
