/*
 * Groups up to four mask models with one mask mode. ModelsCount tells how many leading slots are
 * in use.
 */
using Evtero.Graphics;

namespace Evtero.Models {
  public class MultiMaskModel : AbstractModel {
    public const int MaxMaskModels = 4;
    public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.MultiMaskModelTypeInt;
    public readonly MaskModel[] MaskModels = new MaskModel[MaxMaskModels];
    public MaskMode MaskMode;
    public int ModelsCount;

    /// <summary>
    /// Appends references to the other model's used masks. The combined count must not exceed four,
    /// or the array store throws.
    /// </summary>
    public void AppendFrom(MultiMaskModel multiMaskModel) { 
      var models = multiMaskModel.MaskModels;
      for (var i = 0; i < multiMaskModel.ModelsCount; i++) {
        MaskModels[ModelsCount++] = models[i];
      }
    }
  }
}
