/*
 * Checks each spin response for a winning line of at least IconCount positions that pays at least
 * five times the total bet. When one is found, it queues a "five of a kind" notification showing
 * that symbol's sprites. To pick the symbol, it keeps paying lines that are long enough, orders
 * them by payout, and maps their reel positions to icon ids. The first line with a non-wild,
 * non-bonus symbol, or with enough wilds, decides. The popup takes sprites detached from the
 * slot's icon scene, and the notification controller's completion callback disposes everything
 * that was loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SOLMETOR.Areas.Share;
using SOLMETOR.Controllers.Slot;
using SOLMETOR.LobbyScreen;
using Evtero;
using Evtero.Components;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Renderers;
using Evtero.Scene.V2;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common.Resources;
using SF.Common.Utils;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.RegistrationReminders;
using UI.Common.InGameNotifications;
using FiveOfAKind = UI.Common.InGameNotifications.FiveOfAKind;

namespace SOLMETOR.Areas.Machine.Components
{
    public class FiveInRowPopupComponent : SlotComponentBase, IEventHandler
    {
        protected virtual int IconCount
        {
            get { return 5; }
        }

        /// <summary>
        /// A sentinel meaning no qualifying symbol; MegaWinPopupComponent compares against it to
        /// decide sharing.
        /// </summary>
        public const int EmptyIconId = -1;

        public Size IconSize
        {
            get { return _iconSize; }
        }

        private readonly IGameContentProvider _gameContentProvider;
        private readonly TooltipNotificationController _tooltipNotificationController;
        private readonly UIFactory _uiFactory;
        private readonly RegistrationReminderService _registrationReminderService;
        private readonly ShowNotificationCommand _showNotificationCommand;

        private ResourceHierarchyHolder _cmp;
        private Size _iconSize;

        public FiveInRowPopupComponent(UIFactory uiFactory, CommandFactory commandFactory,
            RegistrationReminderService registrationReminderService, IGameContentProvider gameContentProvider,
            TooltipNotificationController tooltipNotificationController)
        {
            _uiFactory = uiFactory;
            _registrationReminderService = registrationReminderService;
            _gameContentProvider = gameContentProvider;
            _tooltipNotificationController = tooltipNotificationController;
            _showNotificationCommand = commandFactory.Get<ShowNotificationCommand>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // IconSize comes from the "slot_start" scene object, so it is only valid after
            // initialization.
            _iconSize = GameEnvironment.RootScene.BfSearch<SceneObject>("slot_start").Size;
        }

        public virtual int GetIconId(SpinResponseEx response)
        {
            var result = EmptyIconId;
            if (response.WinLines.Count == 0)
            {
                return result;
            }
            var winLines = GetMatchedWinLines(response);
            if (winLines.Count > 0)
            {
                result = GetIconId(winLines, response);
            }
            return result;
        }

        public virtual Task HandleEvent(SpinResponseEx current, SpinResponseEx previous)
        {
            var iconId = GetIconId(current);
            // Total bet is the per-line value times the line count. With BetValue 2 and 20 lines
            // the total is 40, so the win must reach at least 200.
            var betValue = current.Bet.BetValue * current.Bet.Lines;
            if (iconId == EmptyIconId || current.WinAmount < betValue*5)
            {
                return TaskUtils.CompletedTask;
            }
            ShowNotification(current, iconId);

            // The reminder timestamp is refreshed only when the service approves the five-in-row
            // trigger.
            if (_registrationReminderService.Approve(RegistrationReminderTriggers.FiveInRow))
                _registrationReminderService.UpdateTimeStamp();

            return TaskUtils.CompletedTask;
        }

        /// <summary>
        /// Being async void, this is not awaited; HandleEvent returns a completed task before the
        /// popup appears.
        /// </summary>
        protected virtual async void ShowNotification(SpinResponseEx current, int iconId)
        {
            var cmp = _gameContentProvider.GameContentManagers(GameId);
            var icons = cmp.Map["slot"].Load<SceneObject>("sceneIcons.object");
            icons.Initialize();
            // For icon id 7 this looks up "icon_7".
            var path = string.Format("icon_{0}", iconId);
            var spriteSceneObjects = icons.FindById<SceneObject>(path).FindByType<SpriteSceneObject>();
            foreach (var spriteSceneObject in spriteSceneObjects)
            {
                // The sprites are detached from the loaded icons scene so they can be re-parented
                // under the popup's IconPlace.
                spriteSceneObject.ExtractedFromParent();
            }
            if (Parent is SlotController)
            {
                var content = _uiFactory.CreateAndInitialize<FiveOfAKind>();
                var iconPlace = content.FindById<SceneObject>("IconPlace");
                // Clears whatever IconPlace held so that only the winning symbol's sprites are
                // shown.
                iconPlace.RemoveAllChildren(ComponentRemoveMode.Remove);
                foreach (var spriteSceneObject in spriteSceneObjects)
                {
                    // Each sprite is stretched to the slot's size, keeps its aspect ratio, and is
                    // centred at the origin.
                    spriteSceneObject.Size = iconPlace.Size;
                    spriteSceneObject.NormalSpriteRenderer.StretchMode = StretchMode.Keep | StretchMode.AlignBoth;
                    spriteSceneObject.TransformModel.Position = new Vector2D(0, 0);
                    spriteSceneObject.NormalSpriteRenderer.VerticalAlignment = VAlignment.Center;
                    spriteSceneObject.NormalSpriteRenderer.HorizontalAlignment = HAlignment.Center;
                    iconPlace.AddChild(spriteSceneObject);
                }
                var cts = new CancellationTokenSource();
                // The last callback disposes the popup, the icons scene, the content manager and
                // the token source together, once the controller is done with the notification.
                _tooltipNotificationController.Enqueue(() => _showNotificationCommand.Execute(_tooltipNotificationController, content, cts.Token), NotificationType.FiveOfKind, cts, () =>
                    {
                        content.Dispose();
                        icons.Dispose();
                        cmp.Dispose();
                        cts.Dispose();
                    });
            }
        }

        protected virtual List<Line> GetMatchedWinLines(SpinResponseEx response)
        {
            // Requiring a positive WinAmount drops non-paying lines, and the descending sort means
            // the highest-paying line is tried first.
            return response.WinLines.Where(p => p.IconsIndexes.Count >= IconCount && p.WinAmount > 0).OrderByDescending(p => p.WinAmount).ToList();
        }

        protected virtual int GetIconId(IEnumerable<Line> winLines, SpinResponseEx response)
        {
            foreach (var winLine in winLines)
            {
                var ids = ToIconDrawIds(response, winLine);
                // Except removes wilds and bonus icons and also removes duplicates, so the list
                // holds distinct regular symbols. For ids [3, W, 3, 3, 3] the list is [3], and the
                // result is 3.
                var list = ids.Except(Params.WildIcons).Except(Params.BonusIcons).ToList();
                if (list.Count > 0)
                {
                    var result = list[0];
                    // If there is more than one distinct regular symbol, Params chooses an
                    // associated index. That index is kept only if IconModel has an icon for it at
                    // position 0.
                    if (list.Count > 1)
                    {
                        var index = Params.GetAssociatedIconIndex(list, EmptyIconId);
                        result = GameEnvironment.IconModel.Icon(0, index) != null ? index : EmptyIconId;
                    }
                    return result;
                }
                // A line with no regular symbols counts only if at least IconCount of its entries
                // are wild; its first id is then returned.
                if (ids.Count(item => Params.WildIcons.Contains(item)) >= IconCount)
                {
                    return ids[0];
                }
            }
            return EmptyIconId;
        }

        protected virtual IList<int> ToIconDrawIds(SpinResponseEx response, Line winLine)
        {
            // Position p maps to reel p % Reels and row p / Reels. With 5 reels, p = 7 gives reel
            // 2, row 1.
            return winLine.IconsIndexes.Select(p => response.ViewReels[p % Params.Reels][p / Params.Reels]).ToList();
        }
    }
}
