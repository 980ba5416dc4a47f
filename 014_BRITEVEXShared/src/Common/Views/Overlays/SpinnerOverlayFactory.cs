/*
 * Shows a pooled spinner overlay over a view and hides it when the returned IDisposable is
 * disposed. Show builds or reuses a FadeSceneObject layer that accepts touches and holds the
 * spinner, attaches it to the view and fades it with an Animator. Disposing the handle queues the
 * item and schedules teardown on the game thread. Items still queued when the next Show runs move
 * to the new view instead of being torn down. The queue is locked because the handle carries no
 * thread guard, while Show requires the game thread.
 */
using System;
using System.Collections.Generic;
using Core.UI;
using Evtero;
using Evtero.Components;
using Evtero.Ext.Scene;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Builders.V2;
using Evtero.Src.Utils;
using Evtero.Utils;
using XLog;
using SF.Common;
using SF.Common.UI;
using SF.Common.Utils;
using Core.Utils;
using SF.Common.Screen;
using Rectangle = Evtero.Rectangle;

namespace BRITEVEX.Shared.Common.Views.Overlays
{
	public class SpinnerOverlayFactory<T> : IOverlayFactory, IDisposable
		where T : UIControl, ICancallable
	{
		private static readonly Logger Log = LogManager.Default.GetLogger("OverlayFactory");

		private readonly Game _game;
		private readonly NavigationStack _navigationStack;
		private readonly ObjectPool<T> _pool;
		private readonly Rectangle _coordinateSystem;

		private readonly List<OverlayItem> _disposeList;

		public SpinnerOverlayFactory(Game game, UIFactory uiFactory, NavigationStack navigationStack,
			ScreenManager screenController)
		{
			_game = game;
			_navigationStack = navigationStack;
			// Overlays come from the UI factory when the pool is empty and go back into it during
			// teardown.
			_pool = new ObjectPool<T>(uiFactory.CreateAndInitialize<T>, 0);
			_coordinateSystem = screenController.CoordinateSystem;
			_disposeList = new List<OverlayItem>();
		}

		private class OverlayItem
		{
			public readonly IViewContext ViewContext;
			public readonly FadeSceneObject TouchHook;
			public readonly T Overlay;
			public readonly Animator Animator;

			public OverlayItem(IViewContext viewContext, FadeSceneObject touchHook, T overlay, Animator animator)
			{
				ViewContext = viewContext;
				TouchHook = touchHook;
				Overlay = overlay;
				Animator = animator;
			}
		}

		public void Dispose()
		{
			_pool.Dispose();
		}

		public IDisposable Show(IViewContext viewContext)
		{
			Guard.EnsureThread(Guard.ThreadType.Game);

			Log.Trace("Show overlay");

			var projection = _game.GetCurrentProjection().ToRectangle();

			FadeSceneObject touchHook;
			T overlay;
			Animator animator;

			OverlayItem reused = null;
			// Takes the oldest queued item, if any, before its pending teardown runs; that
			// teardown then no longer sees it.
			lock (_disposeList)
			{
				if (_disposeList.Count != 0)
				{
					reused = _disposeList[0];
					_disposeList.RemoveAt(0);
				}
			}

			if (reused == null)
			{
				overlay = _pool.TakeOne();
				overlay.Id = "SpinnerOverlay";
				// Centre of the coordinate system; Left 0 and Width 1280 give x 640.
				overlay.TransformModel.Position = new Vector2D
					(_coordinateSystem.Left + _coordinateSystem.Width/2, _coordinateSystem.Top + _coordinateSystem.Height/2);
				
				overlay.CollectParallelAction("show").Begin();

				// Registered with the navigation stack while shown; teardown unregisters it.
				_navigationStack.Register(overlay);
				touchHook = new FadeSceneObject(overlay.Game, 0);
				touchHook.TransformModel.CalculateWorldParams(viewContext.View.TransformModel);
				// Every touch reaching the layer is accepted here, so it does not pass on to the
				// view beneath.
				touchHook.TouchEvent += (o, @event) =>
				{
					@event.Accept();
				};
				touchHook.AddChild(new SpinnerContainer(overlay)); // hold spinner as childen to recover after cancel
				viewContext.View.AddChild(touchHook);

				animator = new Animator(touchHook.FramePulse);
				animator.LinearInterpolation(500, 0, 0.8f, v =>
				{
					touchHook.Fade = v;
				});
			}
			else
			{
				// Reuse moves the existing layer from the old view to the new one and keeps the
				// overlay and animator; the show action is not started again.
				var item = reused;
				touchHook = item.TouchHook;
				overlay = item.Overlay;
				animator = item.Animator;
				item.ViewContext.View.RemoveChild(touchHook);
				viewContext.View.AddChild(touchHook);
			}

			// Disposal only queues the item and schedules teardown, so a Show that arrives before
			// that work runs can still reuse it.
			return new DisposableSource(() =>
			{
				lock (_disposeList)
				{
					_disposeList.Add(new OverlayItem(viewContext, touchHook, overlay, animator));
				}

				_game.Platform.GameThreadEnvironment.MarshalAsync(() =>
				{
					// Takes all queued items at once; items already taken for reuse are no longer
					// in the list.
					OverlayItem[] items;
					lock (_disposeList)
					{
						items = _disposeList.ToArray();
						_disposeList.Clear();
					}
					foreach (var item in items)
					{
						item.Animator?.Dispose();
						// Removes the layer with a delay, then returns the overlay to the pool and
						// takes it off the navigation stack.
						item.ViewContext.View.RemoveChild(item.TouchHook, ComponentRemoveMode.DelayRemove);
						_pool.Return(item.Overlay);
						_navigationStack.Unregister(item.Overlay);
					}
					Log.Trace("Hide overlay");
				});
			});
		}

		/// <summary>
		/// Parent for the pooled overlay inside the touch layer. On disposal it detaches the
		/// overlay first, so the overlay is no longer its child when base disposal runs and can be
		/// reused from the pool.
		/// </summary>
		private class SpinnerContainer : SceneObject
		{
			private readonly T _overlay;
			public SpinnerContainer(T overlay) : base(overlay.Game)
			{
				_overlay = overlay;
				AddChild(overlay);
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					RemoveChild(_overlay);
				}
				base.Dispose(disposing);
			}
		}
	}
}
