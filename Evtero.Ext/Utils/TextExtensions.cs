using Evtero.Scene.V2;

namespace Evtero.Ext.Utils
{
    public static class TextExtensions
    {
        public static void ChangeText(this TextRendererSceneObject textObject, string text)
        {
            textObject.EditedLine.Text = text;
        }
    }
}
