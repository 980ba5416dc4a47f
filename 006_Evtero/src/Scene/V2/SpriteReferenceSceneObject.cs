/*
 * Sprite renderer scene object whose frame sheet is held through a Reference wrapper, which is
 * released when this object is disposed.
 */
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;
using Evtero.Components;
namespace Evtero.Scene.V2
{
    public class SpriteReferenceSceneObject : SpriteRendererSceneObject
    {
        readonly Reference<SpriteFrameSheet> _reference;
        #region properties
        public SpriteFrameSheet SpriteFrameSheetReference
        {
            get
            {
                return _reference.Value;
            }
            set
            {
                // The reference is re-assigned first and the same sheet is then handed to the
                // renderer, so after a set both point at one sheet; the getter reads from the
                // reference.
                _reference.ReAssign(value);
                NormalSpriteRenderer.SpriteFrameSheet = value;
            }
        }
        public SpriteRenderer NormalSpriteRenderer
        {
            get
            {
                // The cast matches the SpriteRenderer the constructor passes to the base.
                return (SpriteRenderer)SpriteRenderer;
            }
        }
        #endregion
        #region lifecycle
        public SpriteReferenceSceneObject(Game game)
            : base(game, new SpriteRenderer())
        {
            _reference = new Reference<SpriteFrameSheet>();
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Released only on explicit disposal, before the base cleanup.
                _reference.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
