/*
 * Holds local colour adjustments together with world values composed down a parent chain. Setters
 * mark Dirty. CalculateWorldParams either copies the local values (for a root) or combines them
 * with a parent's world values, sets WorldDirty when it recomputed anything, and clears Dirty. A
 * parent must be calculated before its children in each pass, because a child reads the parent's
 * world fields and WorldDirty. The binder later copies the world fields, not the local ones, into
 * effects.
 */
namespace Evtero.Models {
  public class ColorCorrectionModel : AbstractModel {
    /// <summary>
    /// Identity has its default values already turned into world values and both flags cleared. A
    /// child composed onto it therefore recalculates only when its own Dirty is set.
    /// </summary>
    public static readonly ColorCorrectionModel Identity = CreateIdentityCorrectionModel();
    public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.ColorCorrectionModelTypeInt;
    internal float brightness;
    internal float contrast;
    internal ColorF colorOffset;
    internal float hue;
    internal float saturation;
    internal float worldBrightness;
    internal float worldContrast;
    internal ColorF worldColorOffset;
    internal float worldHue;
    internal float worldSaturation;
    public bool Dirty;
    public bool WorldDirty;

    protected static ColorCorrectionModel CreateIdentityCorrectionModel() {
      var res = new ColorCorrectionModel();
      res.CalculateWorldParams();
      res.Dirty = false;
      res.WorldDirty = false;
      return res;
    }

    public ColorCorrectionModel() {
      brightness = 0.0f;
      contrast = 1.0f;
      saturation = 1.0f;
      hue = 0.0f;
      worldBrightness = 0.0f;
      worldContrast = 1.0f;
      worldSaturation = 1.0f;
      worldHue = 0.0f;
      Dirty = true;
    }

    public float Brightness {
      get { return brightness; }
      set {
        brightness = value;
        Dirty = true;
      }
    }

    public float Contrast {
      get { return contrast; }
      set {
        contrast = value;
        Dirty = true;
      }
    }

    public float Saturation {
      get { return saturation; }
      set {
        saturation = value;
        Dirty = true;
      }
    }

    public float Hue {
      get { return hue; }
      set {
        hue = value;
        Dirty = true;
      }
    }

    public ColorF ColorOffset {
      get { return colorOffset; }
      set {
        colorOffset = value;
        Dirty = true;
      }
    }

    public float WorldBrightness => worldBrightness;
    public float WorldContrast => worldContrast;
    public float WorldSaturation => worldSaturation;
    public float WorldHue => worldHue;
    public ColorF WorldColorOffset => worldColorOffset;

    public void CalculateWorldParams() {
      // WorldDirty tells children whether this pass changed anything. It is false when nothing was
      // set since the last call, and then the world values stay as they were.
      WorldDirty = Dirty;
      if (WorldDirty) {
        Dirty = false;
        worldBrightness = brightness;
        worldContrast = contrast;
        worldSaturation = saturation;
        worldHue = hue;
        worldColorOffset = colorOffset;
      }
    }

    public void CalculateWorldParams(ColorCorrectionModel parentModel) {
      WorldDirty = parentModel.WorldDirty || Dirty;
      if (WorldDirty) {
        Dirty = false;
        // Brightness and hue add along the chain, while contrast and saturation multiply. For
        // example, parent worldContrast 0.5 with contrast 2 gives 1.0, and parent worldBrightness
        // 0.2 with brightness 0.1 gives 0.3.
        worldBrightness = parentModel.worldBrightness + brightness;
        worldContrast = parentModel.worldContrast * contrast;
        worldSaturation = parentModel.worldSaturation * saturation;
        worldHue = parentModel.worldHue + hue;
        ColorF.Add(ref parentModel.worldColorOffset, ref colorOffset, out worldColorOffset);
      }
    }
  }
}
