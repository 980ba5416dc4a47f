/*
 * Holds a node's local 2D transform (position, origin, scale, skew and colour) and the world
 * values derived from it and its parent. Setters only record what changed in Dirty.
 * CalculateWorldParams later rebuilds the local matrix when needed, combines it with the parent's
 * world values, stores the result and clears Dirty. WorldDirty records what the last calculation
 * changed, so a child computed afterwards still updates from a changed parent even when the child
 * itself is clean; a parent must therefore be computed before its children.
 */
namespace Evtero.Models
{
    using Evtero.Graphics;
    using Evtero.Utils;

    public class TransformModel : AbstractModel
    {
        /// <summary>
        /// Model with default values whose world values are computed once in CreateIdentityModel,
        /// after which its dirty marks are cleared.
        /// </summary>
        public static readonly TransformModel Identity;
        public static readonly int IntType;

        internal Vector2D position;
        internal Vector2D origin;
        internal Vector2D scale;
        internal Vector2D skew;
        internal Color color;

        internal Matrix2D transform;

        internal Matrix2D worldTransform;
        internal Vector2D worldPosition;
        internal Color worldColor;

        /// <summary>
        /// DirtyFlags bits for local changes since the last CalculateWorldParams.
        /// </summary>
        public byte Dirty;
        /// <summary>
        /// Bits for what the last calculation changed in the world values; children combine it with
        /// their own Dirty.
        /// </summary>
        public byte WorldDirty;

        public static class DirtyFlags
        {
            public const byte None = 0;
            public const byte General = 1;
            public const byte Transform = 1 << 1;
            public const byte Color = 1 << 2;
            /// <summary>
            /// All is 7, every bit at once.
            /// </summary>
            public const byte All = General | Transform | Color;
        }

        /// <summary>
        /// Dirty bits by the local value changed: position moves only, the rest rebuild the matrix.
        /// </summary>
        public static class TransformChanges
        {
            public const byte None = DirtyFlags.None;
            public const byte Position = DirtyFlags.General;
            public const byte Scale = DirtyFlags.Transform;
            public const byte Skew = DirtyFlags.Transform;
            public const byte Angle = DirtyFlags.Transform;
        }

        static TransformModel()
        {
            Identity = CreateIdentityModel();
            IntType = ModelsRegistrator.DefaultModelsRegistrator.TransformModelTypeInt;
        }

        protected static TransformModel CreateIdentityModel()
        {
            var model = new TransformModel();
            model.CalculateWorldParams();
            model.Dirty = DirtyFlags.None;
            model.WorldDirty = DirtyFlags.None;
            return model;
        }

        public TransformModel()
        {
            this.color = Color.White;
            this.scale = Vector2D.One;
            // Marked all dirty so the first calculation builds the matrix and every world value.
            this.Dirty = DirtyFlags.All;
        }

        public TransformModel(TransformModel model)
        {
            this.position = model.position;
            this.origin = model.origin;
            this.scale = model.scale;
            this.skew = model.skew;
            this.color = model.color;
            this.transform = model.transform;

            this.worldTransform = model.worldTransform;
            this.worldPosition = model.worldPosition;
            this.worldColor = model.worldColor;
            // Copies every value but marks all dirty, so the copy rebuilds its world values on the
            // next calculation.
            this.Dirty = DirtyFlags.All;
        }

        public Vector2D Position
        {
            get
            {
                return this.position;
            }
            set
            {
                this.position = value;
                this.Dirty |= DirtyFlags.General;
            }
        }

        public Vector2D Origin
        {
            get
            {
                return this.origin;
            }
            set
            {
                this.origin = value;
                this.Dirty |= DirtyFlags.General;
            }
        }

        public Vector2D Scale
        {
            get
            {
                return this.scale;
            }
            set
            {
                this.scale = value;
                this.Dirty |= DirtyFlags.Transform;
            }
        }

        public Color Color
        {
            get
            {
                return this.color;
            }
            set
            {
                this.color = value;
                this.Dirty |= DirtyFlags.Color;
            }
        }

        public float Angle
        {
            get
            {
                // Angle holds only while both skew components are equal; a differing skew reads as
                // 0. Values are degrees, converted with ToRadians when the matrix is built.
                if (this.skew.X != this.skew.Y)
                {
                    return 0f;
                }
                else
                {
                    return this.skew.X;
                }
            }
            set
            {
                this.skew.X = value;
                this.skew.Y = value;
                this.Dirty |= DirtyFlags.Transform;
            }
        }

        public Vector2D Skew
        {
            get
            {
                return this.skew;
            }
            set
            {
                this.skew = value;
                this.Dirty |= DirtyFlags.Transform;
            }
        }

        public Matrix2D Transform
        {
            get
            {
                return this.transform;
            }
        }

        public Matrix2D WorldTransform
        {
            get
            {
                return this.worldTransform;
            }
        }

        public Vector2D WorldPosition
        {
            get
            {
                return this.worldPosition;
            }
        }

        public Color WorldColor
        {
            get
            {
                return this.worldColor;
            }
        }

        public void CalculateWorldParams()
        {
            // With nothing dirty, WorldDirty becomes None and the stored world values stay as they
            // are.
            this.WorldDirty = this.Dirty;
            if (this.WorldDirty != DirtyFlags.None)
            {
                if ((this.Dirty & DirtyFlags.Transform) != 0)
                {
                    Matrix2D.CreateSkew(
                        MathHelper.ToRadians(this.skew.X),
                        MathHelper.ToRadians(this.skew.Y),
                        out this.transform);
                    Matrix2D.Scale(ref this.transform, ref this.scale);
                    // A new local matrix also counts as a General change, so children recompute
                    // their positions and world matrices.
                    this.WorldDirty |= DirtyFlags.General;
                }

                // At the root, world values equal the local ones; the origin is not applied here.
                this.worldPosition = this.position;
                this.worldColor = this.color;

                this.worldTransform = this.transform;

                this.Dirty = DirtyFlags.None;
            }
        }

        public void CalculateWorldParams(TransformModel parentModel)
        {
            // A parent change flows down: e.g. a parent whose WorldDirty is Color and a clean
            // child give WorldDirty Color, so only the child's world colour is recomputed below.
            this.WorldDirty = (byte)(this.Dirty | parentModel.WorldDirty);
            if (this.WorldDirty != DirtyFlags.None)
            {
                if ((this.Dirty & DirtyFlags.Transform) != 0)
                {
                    Matrix2D.CreateSkew(
                        MathHelper.ToRadians(this.skew.X),
                        MathHelper.ToRadians(this.skew.Y),
                        out this.transform);
                    Matrix2D.Scale(ref this.transform, ref this.scale);

                    this.WorldDirty |= DirtyFlags.General;
                }

                // As in the root version, any change retakes the colour: the scene objects' "all
                // dirty" marks (TransformChanges) carry no colour bit.
                Color.Multiply(ref this.color, ref parentModel.worldColor, out this.worldColor);

                // World position = parent world matrix × (position − parent origin) + parent world
                // position; e.g. parent origin (10, 0), parent world position (100, 0), a parent
                // matrix that scales by 2 and child position (15, 5) give (110, 10).
                if ((this.WorldDirty & DirtyFlags.General) != 0)
                {
                    Vector2D.Subtract(ref this.position, ref parentModel.origin, out this.worldPosition);
                    Matrix2D.Multiply(ref parentModel.worldTransform, ref this.worldPosition, out this.worldPosition);
                    Vector2D.Add(ref this.worldPosition, ref parentModel.worldPosition, out this.worldPosition);

                    Matrix2D.Multiply(ref parentModel.worldTransform, ref this.transform, out this.worldTransform);
                }

                // Dirty is cleared only after every world value above has used it.
                this.Dirty = DirtyFlags.None;
            }
        }
    }
}
