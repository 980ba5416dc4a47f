/*
 * While shown, covers a view with a FadeSceneObject that accepts every touch event reaching it,
 * and registers a cancel handler that does nothing with the navigation stack. Show must run on the
 * game thread. Disposing the returned object undoes both steps, marshalling the removal onto the
 * game thread.
 */
using System;
using Evtero;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using Evtero.Src.Utils;
using Evtero.Utils;
using SF.Common;
using SF.Common.UI;

namespace BRITEVEX.Shared.Common.Views.Overlays

{
    public class InvisibleOverlayFactory : IOverlayFactory
    {
        private Game _game;
        private SF.Common.NavigationStack _navigationStack;

        public InvisibleOverlayFactory(Game game, SF.Common.NavigationStack navigationStack)
        {
            _game = game;
            _navigationStack = navigationStack;
        }

        public IDisposable Show(IViewContext viewContext)
        {
            Guard.EnsureThread(Guard.ThreadType.Game);
            // The empty action means invoking the registered handler does nothing; it stays
            // registered until the returned object is disposed.
            var cancelHandler = new ActionCancellable(() => { });
            _navigationStack.Register(cancelHandler);

            var touchHook = new FadeSceneObject(_game, 0);
            // The hook's world parameters are computed from the view's transform before the hook
            // is added as a child.
            touchHook.TransformModel.CalculateWorldParams(viewContext.View.TransformModel);

            touchHook.TouchEvent += (o, @event) =>
            {
                @event.Accept();
            };
            viewContext.View.AddChild(touchHook);

            return new DisposableSource(() =>
            {
                // Removal is marshalled to the game thread, the same thread Show itself requires.
                _game.Platform.GameThreadEnvironment.Marshal(() =>
                {
                    viewContext.View.RemoveChild(touchHook);
                    _navigationStack.Unregister(cancelHandler);
                });
            });
        }
    }

}
