using Evtero;
using Evtero.MVC;
using Evtero.Scene;
using Evtero.Scene.V2.Widgets;
using Evtero.Utils;

namespace SF.Common.UI.ModelView
{
    public static class ModelViewUtils
    {
        /// <summary>
        /// A table of the given size whose columns share its width equally; each row takes the
        /// height of the views shown in it.
        /// </summary>
        public static TableView CreateTable(this Game game, IDataViewBinding binding, Size size, int columns)
        {
            return new TableView(game, binding)
            {
                Size = size,
                SizeMode = SizeMode.Fixed,
                DefaultColumnWidth = size.Width / columns,
                DefaultColumnResizeMode = ResizeMode.Fixed,
                DefaultRowResizeMode = ResizeMode.Content,
            };
        }
    }
}
