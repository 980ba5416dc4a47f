/*
 * Renders a sprite frame sheet that is held through a Reference wrapper. Assigning the sheet
 * reassigns the reference and hands the sheet to the sprite renderer, and disposing the node
 * disposes the reference.
 */
using Evtero.Graphics;
using Evtero.Renderers;
using Evtero.Utils;

namespace Evtero.Scene.V3
{
    public class SpriteReferenceNode : SpriteRendererNode
    {
        private readonly Reference<SpriteFrameSheet> _reference;

        public SpriteReferenceNode (Game game) : base (game, new SpriteRenderer ())
        {
            _reference = new Reference<SpriteFrameSheet> ();
        }

        /// <summary>
        /// The setter updates the reference first and then the renderer, so both always point at
        /// the same sheet.
        /// </summary>
        public SpriteFrameSheet SpriteFrameSheetReference
        {
            get { return _reference.Value; }
            set
            {
                _reference.ReAssign (value);
                NormalSpriteRenderer.SpriteFrameSheet = value;
            }
        }

        /// <summary>
        /// The cast always succeeds, because the constructor passes a SpriteRenderer to the base
        /// class.
        /// </summary>
        public SpriteRenderer NormalSpriteRenderer { get { return (SpriteRenderer)SpriteRenderer; } }

        /// <summary>
        /// The reference is released only on explicit disposal. The base class then finishes its
        /// own disposal.
        /// </summary>
        protected override void Dispose (bool disposing)
        {
            if (disposing)
                _reference.Dispose ();
            base.Dispose (disposing);
        }
    }
}
