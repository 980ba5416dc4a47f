/*
 * Three settable Texture2D properties plus a setter that takes a texture coordinate scale by ref.
 */
namespace Evtero.Graphics
{
    public interface IYuvConversion
    {
        Texture2D U { get; set; }
        Texture2D V { get; set; }
        Texture2D A { get; set; }

        void SetUvTexCoordScale(ref Vector2D scale);
    }
}
