/*
 * Gives each model type a numeric id by registering it with Type2Int, in the order listed here.
 * Each model class copies its id into a static IntType from the shared default instance. These ids
 * index the model arrays that effects read, and ModelsCount reports Type2Int's next free id.
 */
using Evtero.Utils;

namespace Evtero.Models {
  public class ModelsRegistrator {
    public readonly int LightModelTypeInt;
    public readonly int ColorCorrectionModelTypeInt;
    public readonly int MaskModelTypeInt;
    public readonly int MultiMaskModelTypeInt;
    public readonly int SoundModelTypeInt;
    public readonly int TransformModelTypeInt;
    public readonly int VertexColorModelTypeInt;
    public int ModelsCount => Type2Int.LastFreeId;

    protected ModelsRegistrator() {
      TransformModelTypeInt = Type2Int.RegisterType<TransformModel>();
      ColorCorrectionModelTypeInt = Type2Int.RegisterType<ColorCorrectionModel>();
      MaskModelTypeInt = Type2Int.RegisterType<MaskModel>();
      MultiMaskModelTypeInt = Type2Int.RegisterType<MultiMaskModel>();
      LightModelTypeInt = Type2Int.RegisterType<LightModel>();
      SoundModelTypeInt = Type2Int.RegisterType<SoundModel>();
      VertexColorModelTypeInt = Type2Int.RegisterType<VertexColorModel>();
    }

    /// <summary>
    /// Field initializers run before the constructor body wherever they appear in the file, so
    /// Type2Int already exists when the constructor registers types.
    /// </summary>
    protected readonly Type2Int Type2Int = new Type2Int();

    public static ModelsRegistrator DefaultModelsRegistrator = new ModelsRegistrator();
  }
}
