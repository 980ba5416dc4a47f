/*
 * Converts a stencil description into OpenGL ES 2.0 values: the compare function, the operations
 * for stencil failure, depth failure and depth pass, plus reference, read mask and write mask as
 * integers. No GL object is created, so the context hooks are empty.
 */
using OpenTK.Graphics.ES20;
using StencilFunction = OpenTK.Graphics.ES20.StencilFunction;

namespace Evtero.Internal.OpenGL.States
{
    internal class OpenGlStencilState : Graphics.States.StencilState
    {
        internal bool Enable;
        internal StencilFunction StencilFunction;
        internal StencilOp FailStencilOperation;
        internal StencilOp ZFailStencilOperation;
        internal StencilOp ZPassStencilOperation;
        internal int ReferenceValue;
        internal int Mask;
        internal int WriteMask;

        public OpenGlStencilState(Graphics.IGraphicsDevice device, Graphics.States.StencilDescription description) : base(device, description)
        {
            Enable = description.Enable;
            StencilFunction = OpenGlHelper.CompareFunc2Gl(description.Function);
            ReferenceValue = description.ReferenceValue;
            // Both masks are stored as int by cast; the reference value is copied unchanged.
            Mask = (int) description.Mask;
            WriteMask = (int) description.WriteMask;
            FailStencilOperation = OpenGlHelper.StencilOperation2Gl(description.Fail);
            ZFailStencilOperation = OpenGlHelper.StencilOperation2Gl(description.ZFail);
            ZPassStencilOperation = OpenGlHelper.StencilOperation2Gl(description.ZPass);
        }

        protected override void OnContextLost() { }
        protected override void OnContextReady() { }
    }
}
