/*
 * Captures a blend description as values converted once in the constructor into OpenGL ES enums.
 * Equation modes use the ES 3.0 enum, while source and destination factors use the ES 2.0 enums,
 * chosen by the using aliases.
 */
using OpenTK.Graphics.ES20;
using OpenTK.Graphics.ES30;
using BlendingFactorSrc = OpenTK.Graphics.ES20.BlendingFactorSrc;
using BlendingFactorDest = OpenTK.Graphics.ES20.BlendingFactorDest;
using BlendEquationMode = OpenTK.Graphics.ES30.BlendEquationMode;

namespace Evtero.Internal.OpenGL.States
{
    internal class OpenGlBlendState : Graphics.States.BlendState
    {
        internal bool Enable;
        internal BlendEquationMode EquationMode;
        internal BlendEquationMode EquationAlphaMode;
        internal BlendingFactorSrc BlendFactorSrc;
        internal BlendingFactorSrc BlendAlphaFactorSrc;
        internal BlendingFactorDest BlendFactorDest;
        internal BlendingFactorDest BlendAlphaFactorDest;

        internal bool WriteMaskR;
        internal bool WriteMaskG;
        internal bool WriteMaskB;
        internal bool WriteMaskA;

        public OpenGlBlendState(Graphics.IGraphicsDevice device, Graphics.States.BlendDescription description)
            : base(device, description)
        {
            // Color and alpha each get their own equation and factors, so alpha can be blended
            // differently from color.
            Enable = description.Enable;
            EquationMode = OpenGlHelper.BlendFunction2Gl(description.BlendFunction);
            EquationAlphaMode = OpenGlHelper.BlendFunction2Gl(description.BlendAlphaFunction);
            BlendFactorSrc = OpenGlHelper.BlendFactorSrc2Gl(description.SourceBlendFactor);
            BlendAlphaFactorSrc = OpenGlHelper.BlendFactorSrc2Gl(description.SourceAlphaBlendFactor);
            BlendFactorDest = OpenGlHelper.BlendFactorDst2Gl(description.DestinationBlendFactor);
            BlendAlphaFactorDest = OpenGlHelper.BlendFactorDst2Gl(description.DestinationAlphaBlendFactor);

            // The flags mask is split into one boolean per channel, each true only when its bit is
            // set: a mask of R and G gives true, true, false, false.
            WriteMaskR = (description.ColorWriteMask & Graphics.States.ColorWriteMask.R) != 0;
            WriteMaskG = (description.ColorWriteMask & Graphics.States.ColorWriteMask.G) != 0;
            WriteMaskB = (description.ColorWriteMask & Graphics.States.ColorWriteMask.B) != 0;
            WriteMaskA = (description.ColorWriteMask & Graphics.States.ColorWriteMask.A) != 0;
        }

        /// <summary>
        /// Empty because the state holds only plain values and creates no GL object that a lost
        /// context would invalidate.
        /// </summary>
        protected override void OnContextLost() { }
        protected override void OnContextReady() { }
    }
}
