/*
 * Holds a local volume whose world value is multiplied down the parent chain. Identity starts with
 * a world volume of 1.
 */
namespace Evtero.Models {
  public class SoundModel : AbstractModel {
    public static readonly SoundModel Identity = CreateIdentitySoundModel();
    public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.SoundModelTypeInt;
    public float Volume;
    public float WorldVolume;

    protected static SoundModel CreateIdentitySoundModel() {
      var res = new SoundModel();
      res.WorldVolume = res.Volume;
      return res;
    }

    public SoundModel() {
      Volume = 1.0f;
    }

    /// <summary>
    /// Recomputed on every call, with no dirty check. For example, parent 0.5 and local 0.8 give
    /// 0.4.
    /// </summary>
    public void CalculateWorldParams(SoundModel parentModel) {
      WorldVolume = Volume * parentModel.WorldVolume;
    }
  }
}
