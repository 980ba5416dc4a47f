/*
 * Shows a popup for a slot's bonus, places the slot's first bonus icon in it and animates that
 * icon, and returns true when the player shares or accepts. Execute builds the popup, wires both
 * close paths and starts an auto-close timer. It then waits for the view to finish and tears
 * everything down. GetIconSprite supplies the icon and can be overridden.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Core;
using SOLMETOR.Areas.Machine.Components.Infra;
using SOLMETOR.Core.Extensions;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine.ReelsSceneObjects;
using SF.Common;
using SF.Common.UI;
using VDS.Areas.MachineScreen;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Login;
using UI.Common;
using SF.Common.SocialNetwork;

namespace SOLMETOR.Areas.MachineScreen.Slots
{
    public class ShareBonusCommand : CommandBase
    {
        private readonly UIFactory _uiFactory;
        private readonly GameSession _gameSession;
        private readonly ISocialNetwork _socialNetwork;

        public ShareBonusCommand(UIFactory uiFactory, GameSession gameSession, ISocialNetwork socialNetwork)
        {
            _uiFactory = uiFactory;
            _gameSession = gameSession;
            _socialNetwork = socialNetwork;
        }

        public async Task<OperationResult<bool>> Execute(IViewContext viewContext, CancellationToken cancellationToken, GameEnvironment gameEnvironment, MachineTable machineTable, int gameId)
        {
            // An already cancelled token returns an empty OperationResult without creating any UI.
            if (cancellationToken.IsCancellationRequested)
                return new OperationResult<bool>();

            var pop = _uiFactory.CreateAndInitialize<BonusShare>();
            var icon = GetIconSprite(gameEnvironment, machineTable.GetSlotData(gameId));
            var iconPlace = pop.FindById<SceneObject>("IconPlace");
            iconPlace.AddChild(icon);

            var popup = new PopupContract<bool>(pop);
            pop.ShareCommand += () => popup.DoClose(true);
            popup.OnAccept = () => popup.DoClose(true);


            ActionActivator activator = null;

            if (icon?.DrawableIcons.Count > 0)
            {

                // The icon's first drawable is animated only if it has the keyed action; the
                // action repeats on the popup's frame pulse until activator.End below.
                if (icon.DrawableIcons[0].Icon?.Actions.Count > 0)
                {
                    if (icon.DrawableIcons[0].Icon.Actions.ContainsKey(""))
                    {
                        activator = new ActionActivator(pop.FramePulse);
                        activator.Action = new RepeatInterval(icon.DrawableIcons[0].Icon.Actions[""]);
                        activator.Start();
                    }
                }
            }
            // A linked source lets the auto-close timer be cancelled after the popup returns
            // without cancelling the caller's token, while caller cancellation still reaches the
            // timer.
            var autoCloseTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);

            var autoCloseTimer = popup.StartAutoClose(5000, gameEnvironment.SlotState.IsAutospins, (b) => b, null, _gameSession, _socialNetwork, autoCloseTokenSource.Token);
            var res = await viewContext.Show(popup, cancellationToken);

            autoCloseTokenSource.Cancel();
            autoCloseTimer?.Stop();

            activator?.End();
            

            // Clearing the drawables first detaches icon0, which GetIconSprite took from the icon
            // model rather than creating, before the container is removed and disposed.
            icon?.DrawableIcons.Clear();

            iconPlace.RemoveChild(icon, Evtero.Components.ComponentRemoveMode.CascadeDispose);

            popup.Dispose();
            return res;
        }

        protected virtual IconsSceneObject GetIconSprite(GameEnvironment gameEnvironment, MachineTable.SlotData slotData)
        {
            // First throws if the slot lists no bonus icons. The container is sized like the
            // slot_start scene object, and its scale is the inverse of icon0's so the two cancel;
            // for example, an icon scale of 2 by 0.5 gives 0.5 by 2.
            var icon0 = gameEnvironment.IconModel.Icon(0, slotData.SlotParameters.BonusIcons.First());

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
