/*
 * Builds the contest popups that the tournament controllers ask for. Several popups go through
 * Create, which makes a generic titled window showing the given text lines and a single "Ok"
 * button. The maintenance and contest-ended popups instead use dedicated views whose OK command
 * closes the popup with a fixed result.
 */
using BRITEVEX.Machines.Tournamania.Controllers;
using BRITEVEX.Machines.Tournamania.View;
using BRITEVEX.Shared;
using BRITEVEX.Shared.API.Model.Lobby;
using Evtero;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Login;
using BRITEVEX.Shared.Payments.Model;
using SF.Common.UI;
using UI.Common;
using System.Linq;
using Evtero.Scene.V2;
using SOLMETOR.Areas.Generic;
using BRITEVEX.Shared.Common.Model;

namespace SOLMETOR.Areas.Contests
{
    public class ContestsPopups : ITournamaniaPopups
    {
        private readonly UIFactory _uiFactory;

        public ContestsPopups(UIFactory uiFactory)
        {
            _uiFactory = uiFactory;
        }

        /// <summary>
        /// Each string becomes a green text line. The "Ok" button and the popup's own dismiss
        /// callback are both wired to c.Cancel, so these popups end by cancelling and never close
        /// with a value of T. Because Select is deferred, the GenericLine objects are created only
        /// when the popup data enumerates the sequence.
        /// </summary>
        private Popup<T> Create<T>(params string[] strings)
        {
            var u = _uiFactory.CreateAndInitialize<global::UI.Common.Generic>();

            var c = new PopupContract<T>(u);

            var b = _uiFactory.CreateAndInitialize<GenericBtn>();
            b.DataModel.NameBtn = "Ok";
            b.GenericCommand = c.Cancel;

            var lines = strings.Select(x =>
            {
                var l = _uiFactory.CreateAndInitialize<GenericLine>();
                l.Mode_Green();
                l.DataModel.Line = x;
                return l;
            });
            u.WithData(new GenericPopupConstructionParemeterInfo("Contests", lines, new SceneObject[] { b }, c.Cancel, true, true));

            return c;
        }

        public Popup<IntroPopupResult> CreateStandaloneIntroPopup(Evtero.Graphics.SpriteFrameSheet avatar)
        {
            return Create<IntroPopupResult>("StandaloneIntro Popup", "Will be implemented soon");
        }

        public Popup<Unit> CreateMaintenancePopup()
        {
            // Closing through OkCommand completes the popup with Unit.Nothing, unlike Create's
            // cancel path.
            var u = _uiFactory.CreateAndInitialize<UnderMaitenance>();
            var c = new PopupContract<Unit>(u);
            u.OkCommand = () => c.DoClose(Unit.Nothing);
            return c;
        }

        public Popup<ContestEndedPopup.ContestEndedPopupResult> CreateContestEndedPopup(string contestName)
        {
            var u = _uiFactory.CreateAndInitialize<TournamentsEnded>();
            var c = new PopupContract<ContestEndedPopup.ContestEndedPopupResult>(u);
            // The popup always closes with Ok, whatever contest it was opened for.
            u.OkCommand = () => c.DoClose(ContestEndedPopup.ContestEndedPopupResult.Ok);
            return c;
        }

        public Popup<bool> CreateRemoveGamePopup(GameModel game)
        {
            return Create<bool>("Remove Game Popup", "Will be implemented later");
        }

        public Popup<Unit> CreateCannontRemoveGamePopup(GameModel game)
        {
            return Create<Unit>("Cannont Remove Game Popup", "Will be implemented soon");
        }
    }
}
