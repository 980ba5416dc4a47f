/*
 * Model holding the texture function used with vertex colours, Modulate by default.
 */
namespace Evtero.Models
{
    using Evtero.Graphics;

    public class VertexColorModel : AbstractModel
    {
        /// <summary>
        /// Type number taken from the default models registrator.
        /// </summary>
        public static readonly int IntType = ModelsRegistrator.DefaultModelsRegistrator.VertexColorModelTypeInt;

        public TextureFunction TextureFunction;

        public VertexColorModel()
        {
            this.TextureFunction = TextureFunction.Modulate;
        }
    }
}
