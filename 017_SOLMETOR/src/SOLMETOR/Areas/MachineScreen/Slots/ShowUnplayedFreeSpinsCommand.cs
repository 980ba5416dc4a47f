/*
 * Shows the free-spins-not-played popup in one of two forms built from the same layout. The count
 * overload fills in the number of spins and hides the icon area. The icon overload hides the count
 * line and shows an animated icon, with an optional description. Each overload waits until the
 * player presses play or the view ends, then disposes what it created.
 */
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Core.Extensions;
using Evtero;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;
using SF.Common;
using SF.Common.UI;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Login;
using UI.Common;

namespace SOLMETOR.Areas.MachineScreen.Slots
{
    public class ShowUnplayedFreeSpinsCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;

        public ShowUnplayedFreeSpinsCommand(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        public async Task Execute(IViewContext viewContext, CancellationToken cancellationToken, int count)
        {
            // A cancelled token returns before any UI is created.
            if (cancellationToken.IsCancellationRequested)
                return;

            var pop = _uiFactory.CreateAndInitialize<FreeSpinsNotPlayed>();

            var lableSceneObject = pop.FindById<BitmapTextSceneObject>("Line0");
            lableSceneObject.Visible = true;
            var iconPlace = pop.FindById<SceneObject>("IconPlace");
            iconPlace.Visible = false;
            // The count is shown as text through the data model; for example, 12 becomes "12".
            pop.DataModel.FreeSpinsCount = count.ToString();

            var popup = new PopupContract<Unit>(pop);
            // Pressing play closes the popup with no value, after which Execute disposes it.
            pop.PlayCommand +=  () => popup.DoClose(Unit.Nothing);
            await viewContext.Show(popup, cancellationToken);
            popup.Dispose();
        }

        public async Task Execute(IViewContext viewContext, GameEnvironment gameEnvironment, CancellationToken cancellationToken, int iconId, string description = null)
        {
            if (cancellationToken.IsCancellationRequested)
                return;

            var pop = _uiFactory.CreateAndInitialize<FreeSpinsNotPlayed>();
            var lableSceneObject = pop.FindById<BitmapTextSceneObject>("Line0");

            var iconContainer = pop.FindById<SceneObject>("IconPlace");
            var lablel = pop.FindById<BitmapTextSceneObject>("DescriptionTxt");
            // A null description leaves the layout's own text in place.
            if (description != null)
            {
                lablel.Text = description;
            }
            lableSceneObject.Visible = false;
            iconContainer.Visible = true;
            var iconSprite = GetIconSprite(gameEnvironment, iconId);

            // Existing children are removed first so only this icon appears; iconSprite is null
            // when the icon model has no such icon.
            iconContainer.RemoveAllChildren();
            iconContainer.AddChild(iconSprite);


            var popup = new PopupContract<Unit>(pop);
            pop.PlayCommand += () => popup.DoClose(Unit.Nothing);
            Evtero.Actions.ActionActivator activator = null;
            if (iconSprite?.DrawableIcons.Count > 0)
            {
                // The animation starts only when the icon's first drawable holds the keyed action,
                // and it loops on the popup's frame pulse until activator.End.
                if (iconSprite.DrawableIcons[0].Icon?.Actions.Count > 0 && iconSprite.DrawableIcons[0].Icon.Actions.ContainsKey(""))
                {
                    activator = new Evtero.Actions.ActionActivator(pop.FramePulse);
                    activator.Action = new Evtero.Actions.Interval.RepeatInterval(iconSprite.DrawableIcons[0].Icon.Actions[""]);
                    activator.Start();
                }
            }

            await viewContext.Show(popup, cancellationToken);

            // The icon is detached before its drawables are cleared and it is disposed.
            // GetIconSprite can return null, so these later calls skip a null iconSprite.
            iconContainer.RemoveChild(iconSprite);

            // The animation is stopped before the popup is disposed and before the drawables it
            // reads are cleared.
            activator?.End();
            if (popup != null)
                popup.Dispose();

            iconSprite?.DrawableIcons.Clear();
            iconSprite?.Dispose();
        }

        protected IconsSceneObject GetIconSprite(GameEnvironment gameEnvironment, int iconId)
        {
            // This builds the icon the same way as ShareBonusCommand, but for a given icon id. It
            // returns null when no icon exists; otherwise it returns a container sized like
            // slot_start whose scale undoes icon0's, so a scale of 4 by 4 becomes 0.25 by 0.25.
            var icon0 = gameEnvironment.IconModel.Icon(0, iconId);

            if (icon0 == null)
                return null;

            IconsSceneObject ret = new IconsSceneObject(icon0.Game)
            {
                Size = gameEnvironment.RootScene.BfSearch<SceneObject>("slot_start").Size
            };
            ret.TransformModel.Scale = new Evtero.Vector2D(1 / icon0.TransformModel.Scale.X, 1 / icon0.TransformModel.Scale.Y);

            ret.DrawableIcons.Add(new IconsInfo()
            {
                Icon = icon0
            });
            return ret;
        }
    }
}
