using System.Collections.Generic;
using ContentSystem.Scenes;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.MVC;
using Evtero.Scene.V2;

namespace SF.Common.UI.ModelView
{
    /// <summary>
    /// A view that shows one model item; tag is the role the binding was asked to apply.
    /// </summary>
    public interface IDataView<in T>
    {
        void SetData(T model, int tag);
    }

    /// <summary>
    /// A scene-bound control used as a row of a table: the control itself is its only view, and its
    /// size is the size of the loaded scene.
    /// </summary>
    public class ScrollSceneItem : UIControl, IScrollItem, IDisposableOwner
    {
        public ScrollSceneItem(SceneObject sceneObject, IHierarchicContentManager contentManager) : base(sceneObject, contentManager)
        {
        }

        public IReadOnlyList<GameComponent> Views => new GameComponent[] { this };

        public virtual Size ItemSize => _sceneObject.Size;
    }
}
