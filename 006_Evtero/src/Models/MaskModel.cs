/*
 * Describes one mask texture placed by position, origin, scale and skew, with Enable, Nearest and
 * Dirty kept as bits in Flags. Every transform setter sets the Dirty bit. When this mask or the
 * parent TransformModel has changed, CalculateWorldParams rebuilds the world position and
 * transform and then clears the bit. The binder copies Flags, origin and the world values into
 * mask effects, so this calculation must run before binding.
 */
using Evtero.Graphics;
using Evtero.Utils;

namespace Evtero.Models {
  public class MaskModel : AbstractModel {
    public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.MaskModelTypeInt;
    internal Vector2D position;
    internal Vector2D origin;
    internal Vector2D scale;
    internal Vector2D skew;
    internal Vector2D worldPosition;
    internal Matrix2D worldTransform;
    public MaskModelFlags Flags;
    public Texture2D MaskTexture;
    public Vector2D SourcePosition;

    public MaskModel() {
      scale = Vector2D.One;
      Flags = MaskModelFlags.Enable | MaskModelFlags.Dirty;
    }

    public bool Dirty {
      get {
        return (Flags & MaskModelFlags.Dirty) != 0;
      }
      set {
        if (value)
          Flags |= MaskModelFlags.Dirty;
        else
          Flags &= ~MaskModelFlags.Dirty;
      }
    }

    public bool Enable {
      get {
        return (Flags & MaskModelFlags.Enable) != 0;
      }
      set {
        if (value)
          Flags |= MaskModelFlags.Enable;
        else
          Flags &= ~MaskModelFlags.Enable;
      }
    }

    public bool Nearest {
      get {
        return (Flags & MaskModelFlags.Nearest) != 0;
      }
      set {
        if (value)
          Flags |= MaskModelFlags.Nearest;
        else
          Flags &= ~MaskModelFlags.Nearest;
      }
    }

    public Vector2D Position {
      get {
        return position;
      }
      set {
        position = value;
        Flags |= MaskModelFlags.Dirty;
      }
    }

    public Vector2D Origin {
      get {
        return origin;
      }
      set {
        origin = value;
        Flags |= MaskModelFlags.Dirty;
      }
    }

    public Vector2D Scale {
      get {
        return scale;
      }
      set {
        scale = value;
        Flags |= MaskModelFlags.Dirty;
      }
    }

    /// <summary>
    /// Angle is stored as equal X and Y skews. Reading it gives 0 whenever the two skews differ, so
    /// a Skew set with distinct values is not reported as an angle.
    /// </summary>
    public float Angle {
      get {
        return (skew.X != skew.Y) ? 0.0f : skew.X;
      }
      set {
        skew.X = value;
        skew.Y = value;
        Flags |= MaskModelFlags.Dirty;
      }
    }

    public Vector2D Skew {
      get {
        return skew;
      }
      set {
        skew = value;
        Flags |= MaskModelFlags.Dirty;
      }
    }

    public Vector2D WorldPosition => worldPosition;

    public Matrix2D WorldTransform => worldTransform;

    public void CalculateWorldParams(TransformModel parentModel) {
      if ((Flags & MaskModelFlags.Dirty) != 0 | parentModel.WorldDirty != 0) {
        Flags &= ~MaskModelFlags.Dirty;
        // The local matrix is built from the skew, given in degrees and converted to radians, and
        // then scaled.
        Matrix2D.CreateSkew(MathHelper.ToRadians(skew.X), MathHelper.ToRadians(skew.Y), out worldTransform);
        Matrix2D.Scale(ref worldTransform, ref scale);
        // The position is taken relative to the parent's origin, mapped through the parent's world
        // transform, then offset by the parent's world position. For example, position (10,0) with
        // parent origin (4,0), an identity parent transform and parent world position (100,50)
        // gives (106,50).
        Vector2D.Subtract(ref position, ref parentModel.origin, out worldPosition);
        var w = parentModel.worldTransform;
        Matrix2D.Multiply(ref w, ref worldPosition, out worldPosition);
        Vector2D.Add(ref worldPosition, ref parentModel.worldPosition, out worldPosition);
        // Combining the local matrix with the parent's world transform gives the mask's world
        // transform.
        Matrix2D.Multiply(ref w, ref worldTransform, out worldTransform);
      }
    }
  }
}
