/*
 * Shows one spinner-with-text overlay over a view until the returned handle is disposed; the
 * overlay is created once in the constructor and reused by every Show. Show registers a no-op
 * cancel handler with the navigation stack. It then places the centred spinner in a fade layer
 * that accepts touches and fades the layer in. WithText sets the label beforehand and returns the
 * factory for chaining.
 */
using System;
using Core.UI;
using Evtero;
using Evtero.Components;
using Evtero.Ext.Scene;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Src.Utils;
using Evtero.Utils;
using SF.Common;
using SF.Common.UI;
using SF.Common.Screen;
using SF.Common.Utils;
using Rectangle = Evtero.Rectangle;

namespace BRITEVEX.Shared.Common.Views.Overlays
{
	public class SpinnerOverlayWithTextFactory : IOverlayFactory
	{
		private readonly Game _game;
		private readonly NavigationStack _navigationStack;
		private readonly SpinnerOverlayWithText _spinnerOverlay;
		private Rectangle _coordinateSystem;

		public SpinnerOverlayWithTextFactory(Game game, UIFactory uiFactory, NavigationStack navigationStack,
			ScreenManager screenController)
		{
			_game = game;
			_navigationStack = navigationStack;
			_coordinateSystem = screenController.CoordinateSystem;
			_spinnerOverlay = uiFactory.CreateAndInitialize<SpinnerOverlayWithText>();
		}

		public SpinnerOverlayWithTextFactory WithText(string text)
		{
			_spinnerOverlay.WithText(text);
			return this;
		}

		public IDisposable Show(IViewContext viewContext)
		{
			Guard.EnsureThread(Guard.ThreadType.Game);

			// The empty cancel handler stays on the navigation stack while the spinner shows, so a
			// cancel routed to it has no effect.
			var cancelHandler = new ActionCancellable(() =>{});
			_navigationStack.Register(cancelHandler);
			var touchHook = new FadeSceneObject(_game, 0);
			touchHook.TransformModel.CalculateWorldParams(viewContext.View.TransformModel);
			touchHook.TouchEvent += (o, @event) => { @event.Accept(); };

			_spinnerOverlay.TransformModel.Position = new Vector2D
				(_coordinateSystem.Left + _coordinateSystem.Width/2, _coordinateSystem.Top + _coordinateSystem.Height/2);
			_spinnerOverlay.CollectParallelAction("show").Begin();
			touchHook.AddChild(_spinnerOverlay);
			viewContext.View.AddChild(touchHook);

			var animator = new Animator(touchHook.FramePulse);
			animator.LinearInterpolation(500, 0, 0.8f, v =>
			{
				touchHook.Fade = v;
			});
			// Teardown runs through Marshal on the game thread. It removes the layer with a delay,
			// disposes the animator and unregisters the cancel handler. The spinner itself stays
			// in this factory for the next Show.
			return new DisposableSource(() =>
			{
					_game.Platform.GameThreadEnvironment.Marshal(() =>
					{
						viewContext.View.RemoveChild(touchHook, ComponentRemoveMode.DelayRemove);
						animator.Dispose();
						_navigationStack.Unregister(cancelHandler);
					});
			});
		}
	}
}
