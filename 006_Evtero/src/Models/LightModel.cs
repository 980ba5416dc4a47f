/*
 * Plain data for one light: world position and height, normal and specular/AO textures, and
 * ambient, diffuse and specular colours with strengths and spots. The constructor sets black
 * ambient, white diffuse and specular, unit strengths and spots, and reflection on. SetLightParams
 * copies every field into the effect.
 */
using Evtero.Graphics;

namespace Evtero.Models {
  public class LightModel : AbstractModel {
    public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.LightModelTypeInt;
    public Vector2D WorldPosition;
    public float WorldHeight;
    public bool Reflect;
    public Texture2D Normal;
    public Texture2D SpecularAo;
    public Color AmbientColor;
    public float AmbientStrength;
    public Color DiffuseColor;
    public float DiffuseStrength;
    public float DiffuseSpot;
    public Color SpecularColor;
    public float SpecularStrength;
    public float SpecularSpot;

    public LightModel() {
      Reflect = true;
      AmbientStrength = 1.0f;
      DiffuseStrength = 1.0f;
      SpecularStrength = 1.0f;
      AmbientColor = Color.Black;
      DiffuseColor = Color.White;
      SpecularColor = Color.White;
      DiffuseSpot = 1.0f;
      SpecularSpot = 1.0f;
    }
  }
}
