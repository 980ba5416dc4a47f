/*
 * Copies values from a node's model array into the parameters of a rendering effect. Each binder
 * builds a table that maps each effect type id to a setter. ApplyModelsToEffect picks the setter
 * by the effect's InstanceIntType and does nothing when the entry is null. Each setter reads
 * models from the array slot given by their static IntType and skips or resets fields when that
 * slot is null. The setters read world values, so the models' CalculateWorldParams must have run
 * first.
 */
using System;
using Evtero.Graphics;

namespace Evtero.Models {
  public class ModelEffectBinder {
    /// <summary>
    /// Shared default instance. The table is built in the constructor, so every binder holds its
    /// own copy.
    /// </summary>
    public static ModelEffectBinder DefaultModelEffectBinder = new ModelEffectBinder();
    private readonly Action<AbstractModel[], Effect>[] _functions;

    private static Action<AbstractModel[], Effect>[] SetParamsFunctions() {
      // Sized by the number of registered effect types. Entries left unassigned stay null, and the
      // explicit nulls mark effects that take no model parameters.
      var res = new Action<AbstractModel[], Effect>[EffectRegistrator.DefaultEffectRegistrator.IntTypesCount];
      res[NullEffect.IntType] = null;
      res[VertexColor.IntType] = SetVertexColorParams;
      res[YuvConversion.IntType] = null;
      res[Blur.IntType] = null;
      res[MultiTexture.IntType] = null;
      res[Brightness.IntType] = SetBrightnessParams;
      res[Contrast.IntType] = SetContrastParams;
      res[Saturation.IntType] = SetSaturationParams;
      res[Hue.IntType] = SetHueParams;
      res[ColorOffset.IntType] = SetColorOffsetParams;
      res[Mask.IntType] = SetMaskParams;
      res[MultiMask.IntType] = SetMultiMaskParams;
      res[Joint.IntType] = SetJointParams;
      res[Joint2.IntType] = SetJoint2Params;
      res[Light.IntType] = SetLightParams;
      return res;
    }

    public ModelEffectBinder() {
      _functions = SetParamsFunctions();
    }

    /// <summary>
    /// The cast assumes the effect in this slot is a VertexColor. A null model leaves the effect's
    /// previous TextureFunction in place.
    /// </summary>
    private static void SetVertexColorParams(AbstractModel[] collection, Effect effect) {
      var vcm = (VertexColorModel)collection[VertexColorModel.IntType];
      if (vcm != null) {
        ((VertexColor)effect).TextureFunction = vcm.TextureFunction;
      }
    }

    /// <summary>
    /// Each colour setter copies one world value rather than the local one, so the effect sees the
    /// result composed from parent models. With no colour model, the effect keeps its previous
    /// value.
    /// </summary>
    private static void SetBrightnessParams(AbstractModel[] collection, Effect effect) {
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        ((Brightness)effect).BrightnessFactor = cmm.worldBrightness;
      }
    }

    private static void SetContrastParams(AbstractModel[] collection, Effect effect) {
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        ((Contrast)effect).ContrastScale = cmm.worldContrast;
      }
    }

    private static void SetSaturationParams(AbstractModel[] collection, Effect effect) {
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        ((Saturation)effect).SaturationScale = cmm.worldSaturation;
      }
    }

    private static void SetHueParams(AbstractModel[] collection, Effect effect) {
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        ((Hue)effect).HueAngle = cmm.worldHue;
      }
    }

    private static void SetColorOffsetParams(AbstractModel[] collection, Effect effect) {
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        ((ColorOffset)effect).SetColor(ref cmm.worldColorOffset);
      }
    }

    /// <summary>
    /// MaskFlags is reset to None first, so an effect reused without a mask model gets no flags.
    /// Texture, position and transform keep their previous values.
    /// </summary>
    private static void SetMaskParams(AbstractModel[] collection, Effect effect) {
      var mask = (Mask)effect;
      mask.MaskFlags = MaskFlags.None;
      var mmm = (MaskModel)collection[MaskModel.IntType];
      if (mmm != null) {
        // Flags is cast directly, so MaskModelFlags and MaskFlags must share bit values. Every bit
        // that is set, including Dirty, is passed along.
        mask.MaskFlags = (MaskFlags)mmm.Flags;
        mask.Texture = mmm.MaskTexture;
        mask.Position = mmm.worldPosition;
        mask.Origin = mmm.origin;
        mask.Transform = mmm.worldTransform;
        mask.SourcePosition = mmm.SourcePosition;
      }
    }

    /// <summary>
    /// Fills up to four mask slots from the multi-mask model, in order. The nested checks stop at
    /// four, matching MaxMaskModels. Slots past ModelsCount keep their previous textures and
    /// transforms but add no flag bits.
    /// </summary>
    private static void SetMultiMaskParams(AbstractModel[] collection, Effect effect) {
      var mask = (MultiMask)effect;
      mask.MaskFlags = MultiMaskFlags.None;
      var mmm = (MultiMaskModel)collection[MultiMaskModel.IntType];
      if (mmm != null) {
        mask.Mode = mmm.MaskMode;
        if (mmm.ModelsCount > 0) {
          var m = mmm.MaskModels[0];
          // Only Enable and Nearest are kept for each mask, and mask i's pair is shifted left by
          // 2*i. Slot 0 uses the lowest two bits, slot 1 the next two, and so on. This relies on
          // those two flags being the lowest two bits of MaskModelFlags.
          mask.MaskFlags |= (MultiMaskFlags)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest));
          mask.Texture1 = m.MaskTexture;
          mask.Position1 = m.worldPosition;
          mask.Origin1 = m.origin;
          mask.Transform1 = m.worldTransform;
          if (mmm.ModelsCount > 1) {
            m = mmm.MaskModels[1];
            mask.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 2);
            mask.Texture2 = m.MaskTexture;
            mask.Position2 = m.worldPosition;
            mask.Origin2 = m.origin;
            mask.Transform2 = m.worldTransform;
            if (mmm.ModelsCount > 2) {
              m = mmm.MaskModels[2];
              mask.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 4);
              mask.Texture3 = m.MaskTexture;
              mask.Position3 = m.worldPosition;
              mask.Origin3 = m.origin;
              mask.Transform3 = m.worldTransform;
              if (mmm.ModelsCount > 3) {
                m = mmm.MaskModels[3];
                mask.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 6);
                mask.Texture4 = m.MaskTexture;
                mask.Position4 = m.worldPosition;
                mask.Origin4 = m.origin;
                mask.Transform4 = m.worldTransform;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Combines the vertex colour, colour correction and single-mask setters for one effect. Each
    /// part is applied on its own, so any of the three model slots may be null.
    /// </summary>
    private static void SetJointParams(AbstractModel[] collection, Effect effect) {
      var joint = (Joint)effect;
      joint.MaskFlags = MaskFlags.None;
      var vmm = (VertexColorModel)collection[VertexColorModel.IntType];
      if (vmm != null) {
        joint.TextureFunction = vmm.TextureFunction;
      }
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        joint.BrightnessFactor = cmm.worldBrightness;
        joint.ContrastScale = cmm.worldContrast;
        joint.SaturationScale = cmm.worldSaturation;
        joint.HueAngle = cmm.worldHue;
        joint.SetColor(ref cmm.worldColorOffset);
      }
      var mmm = (MaskModel)collection[MaskModel.IntType];
      if (mmm != null) {
        joint.MaskFlags = (MaskFlags)mmm.Flags;
        joint.Texture = mmm.MaskTexture;
        joint.Position = mmm.worldPosition;
        joint.Origin = mmm.origin;
        joint.Transform = mmm.worldTransform;
        joint.SourcePosition = mmm.SourcePosition;
      }
    }

    /// <summary>
    /// Same as SetJointParams, but it uses the four-slot multi-mask packing of SetMultiMaskParams
    /// in place of the single mask, starting again from empty flags.
    /// </summary>
    private static void SetJoint2Params(AbstractModel[] collection, Effect effect) {
      var joint = (Joint2)effect;
      joint.MaskFlags = MultiMaskFlags.None;
      var vmm = (VertexColorModel)collection[VertexColorModel.IntType];
      if (vmm != null) {
        joint.TextureFunction = vmm.TextureFunction;
      }
      var cmm = (ColorCorrectionModel)collection[ColorCorrectionModel.IntType];
      if (cmm != null) {
        joint.BrightnessFactor = cmm.worldBrightness;
        joint.ContrastScale = cmm.worldContrast;
        joint.SaturationScale = cmm.worldSaturation;
        joint.HueAngle = cmm.worldHue;
        joint.SetColor(ref cmm.worldColorOffset);
      }
      var mmm = (MultiMaskModel)collection[MultiMaskModel.IntType];
      if (mmm != null) {
        joint.Mode = mmm.MaskMode;
        if (mmm.ModelsCount > 0) {
          var m = mmm.MaskModels[0];
          joint.MaskFlags |= (MultiMaskFlags)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest));
          joint.Texture1 = m.MaskTexture;
          joint.Position1 = m.worldPosition;
          joint.Origin1 = m.origin;
          joint.Transform1 = m.worldTransform;
          if (mmm.ModelsCount > 1) {
            m = mmm.MaskModels[1];
            joint.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 2);
            joint.Texture2 = m.MaskTexture;
            joint.Position2 = m.worldPosition;
            joint.Origin2 = m.origin;
            joint.Transform2 = m.worldTransform;
            if (mmm.ModelsCount > 2) {
              m = mmm.MaskModels[2];
              joint.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 4);
              joint.Texture3 = m.MaskTexture;
              joint.Position3 = m.worldPosition;
              joint.Origin3 = m.origin;
              joint.Transform3 = m.worldTransform;
              if (mmm.ModelsCount > 3) {
                m = mmm.MaskModels[3];
                joint.MaskFlags |= (MultiMaskFlags)((int)(m.Flags & (MaskModelFlags.Enable | MaskModelFlags.Nearest)) << 6);
                joint.Texture4 = m.MaskTexture;
                joint.Position4 = m.worldPosition;
                joint.Origin4 = m.origin;
                joint.Transform4 = m.worldTransform;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// Without a light model the effect is left unchanged. Otherwise the 2D world position and the
    /// height become one 3D position.
    /// </summary>
    private static void SetLightParams(AbstractModel[] collection, Effect effect) {
      var model = (LightModel)collection[LightModel.IntType];
      if (model != null) {
        var lgt = (Light)effect;
        lgt.Normal = model.Normal;
        lgt.SpecularAo = model.SpecularAo;
        lgt.Position = new Vector3D(model.WorldPosition.X, model.WorldPosition.Y, model.WorldHeight);
        lgt.Reflect = model.Reflect;
        lgt.AmbientStrength = model.AmbientStrength;
        lgt.DiffuseStrength = model.DiffuseStrength;
        lgt.SpecularStrength = model.SpecularStrength;
        lgt.AmbientColor = model.AmbientColor;
        lgt.DiffuseColor = model.DiffuseColor;
        lgt.SpecularColor = model.SpecularColor;
        lgt.DiffuseSpot = model.DiffuseSpot;
        lgt.SpecularSpot = model.SpecularSpot;
      }
    }

    /// <summary>
    /// The effect's InstanceIntType must fall within the table built from the effect registry. The
    /// collection must hold every model slot that the chosen setter reads.
    /// </summary>
    public void ApplyModelsToEffect(AbstractModel[] collection, Effect effect) {
      var func = _functions[effect.InstanceIntType];
      if (func != null) {
        func(collection, effect);
      }
    }
  }
}
