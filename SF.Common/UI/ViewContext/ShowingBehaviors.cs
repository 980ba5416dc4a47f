using System;
using System.Threading.Tasks;
using Evtero.Scene.V2;

namespace SF.Common.UI.ViewContext
{
    [Flags]
    public enum ShowingBehaviorOptions
    {
        UseFade = 1,
    }

    public class FadeSettings
    {
        public float FadeCoefficient = 0.7f;
    }

    /// <summary>
    /// Adds the popup on top of the view and removes it after it closes. With UseFade a touch
    /// blocking layer is put under the popup.
    /// </summary>
    public class GenericShowingBehavior : IShowingBehavior
    {
        private SceneObject _fade;

        public ShowingBehaviorOptions Flags;
        public readonly FadeSettings FadeSettings = new FadeSettings();

        public virtual Task Show(SceneObject view, SceneObject popup)
        {
            if ((Flags & ShowingBehaviorOptions.UseFade) != 0)
            {
                _fade = new SceneObject(view.Game) { Id = "PopupFade", IsTouchable = true, DrawOrder = int.MaxValue - 1 };
                _fade.TouchEvent += (o, e) => e.Accept();
                view.AddChild(_fade);
            }
            popup.DrawOrder = int.MaxValue;
            view.AddChild(popup);
            return Task.CompletedTask;
        }

        public virtual async Task Hide(SceneObject view, SceneObject popup)
        {
            await FadeOut();
            view.RemoveChild(popup);
            if (_fade != null)
            {
                view.RemoveChild(_fade, Evtero.Components.ComponentRemoveMode.Dispose);
                _fade = null;
            }
        }

        protected virtual Task FadeOut()
        {
            return Task.CompletedTask;
        }
    }

    /// <summary>
    /// Awaits FadeOutTask before the popup is taken off the view.
    /// </summary>
    public class GenericShowingBehaviorWithFadeOutTask : GenericShowingBehavior
    {
        public Func<Task> FadeOutTask;

        protected override Task FadeOut()
        {
            return FadeOutTask != null ? FadeOutTask() : Task.CompletedTask;
        }
    }

    public static class ShowingBehaviorHelper
    {
        public static Sound.IUISound UiSound { get; set; }

        public static IShowingBehavior DefaultBehavior => new GenericShowingBehavior();

        public static IShowingBehavior DefaultModalBehavior => new GenericShowingBehavior { Flags = ShowingBehaviorOptions.UseFade };

        public static IShowingBehavior SnapshotBackShowingWithHideBehavior => new GenericShowingBehavior { Flags = ShowingBehaviorOptions.UseFade };

        public static IShowingBehavior NoFadeSnapshotBackShowingWithHideBehavior => new GenericShowingBehavior();
    }
}
