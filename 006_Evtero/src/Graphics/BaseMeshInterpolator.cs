/*
 * Holds the frame-selection state of a mesh interpolator: start and end frame indices plus a blend
 * amount, kept separately for positions and for texture coordinates. Each setter records which
 * channel changed in one shared bit set, so code reading _dirty can tell which channel needs
 * recomputing.
 */
namespace Evtero.Graphics
{
    using System;

    using Evtero.Utils;

    using OpenTK;

    public class BaseMeshInterpolator
    {
        /// <summary>
        /// Bit set of changed channels; All is 7, the OR of Mesh (1), Position (2) and
        /// TextureCoordinates (4).
        /// </summary>
        [Flags]
        protected enum DirtyFlags
        {
            None = 0,
            Mesh = 1,
            Position = 2,
            TextureCoordinates = 4,
            All = 7
        }

        /// <summary>
        /// Shared static array of 10000 default vectors.
        /// </summary>
        public static readonly Vector2D[] ZeroVectorsArray = new Vector2D[10000];

        protected int _startPosition;
        protected int _endPosition;
        protected float _amountPosition;

        protected int _startUv;
        protected int _endUv;
        protected float _amountUv;

        protected DirtyFlags _dirty;

        /// <summary>
        /// Frame indices start at -1 and every flag is set, so the first update sees all channels
        /// as changed; the two amounts keep their default of 0.
        /// </summary>
        public BaseMeshInterpolator()
        {
            this._startPosition = -1;
            this._startUv = -1;
            this._endPosition = -1;
            this._endUv = -1;
            this._dirty = DirtyFlags.All;
        }

        public int StartPosition
        {
            get
            {
                return this._startPosition;
            }
            set
            {
                // Setters only OR a bit in and never clear one, and they set it even when the new
                // value equals the old one.
                this._startPosition = value;
                _dirty |= DirtyFlags.Position;
            }
        }

        public int EndPosition
        {
            get
            {
                return this._endPosition;
            }
            set
            {
                this._endPosition = value;
                this._dirty |= DirtyFlags.Position;
            }
        }

        public float AmountPosition
        {
            get
            {
                return this._amountPosition;
            }
            set
            {
                this._amountPosition = value;
                this._dirty |= DirtyFlags.Position;
            }
        }

        public int StartUv
        {
            get
            {
                return this._startUv;
            }
            set
            {
                this._startUv = value;
                this._dirty |= DirtyFlags.TextureCoordinates;
            }
        }

        public int EndUv
        {
            get
            {
                return _endUv;
            }
            set
            {
                _endUv = value;
                _dirty |= DirtyFlags.TextureCoordinates;
            }
        }

        public float AmountUv
        {
            get
            {
                return this._amountUv;
            }
            set
            {
                this._amountUv = value;
                this._dirty |= DirtyFlags.TextureCoordinates;
            }
        }
    }
}
