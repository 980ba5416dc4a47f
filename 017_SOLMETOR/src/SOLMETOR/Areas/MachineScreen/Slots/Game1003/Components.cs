/*
 * Game1003 customizes two slot pieces. When free games are retriggered, the scatter end runs the
 * reels' anticipation check alongside a timed sequence of info-panel messages, and it locks the
 * bottom panel while those messages show. The bottom panel skips its normal info-panel refresh
 * while the current spin response carries free spins.
 */
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.MachineScreen.Components.Animation;
using SOLMETOR.UI;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Components;
using Evtero.Entities;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Settings;
using VDS.Areas.MachineScreen;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1003 {
    class RapidFireScatterAnimationComponent : ScatterAnimationComponent {
        private readonly MachinesEventAggregator _eventAggregator;

        public RapidFireScatterAnimationComponent( MachinesEventAggregator eventAggregator ){
            _eventAggregator = eventAggregator;
        }

        /// <summary>
        /// Returns a ParallelInterval with two tracks. One track holds the anticipation action from
        /// CheckAnticipationsBehavior. The other shows the bonus message, locks the bottom panel,
        /// then shows the retrigger and extra-games messages with a 2000 delay after each, and
        /// finally unlocks the panel.
        /// </summary>
        protected override AbstractIntervalAction CreateScatterEnd( ClassicActionPlanBuilder apb, SpinResponseEx current, SpinResponseEx previous ) {

            var anim = apb.CheckAnticipationsBehavior( current.ViewReels, GameEnvironment.GameConfig.AnticipationConfig, GetRegularSpinConfig(), GetRegularSoundModel() );
            var animate = new List<AbstractIntervalAction>();
            animate.Add( ClassicActionPlans.InfoPanel.Bonus( _eventAggregator ) );
            // The panel stays disabled from here until the matching enable action at the end of
            // this list. Dropping either action would leave the panel locked, or open while the
            // messages play.
            animate.Add( new FuncIntervalAction( () => _eventAggregator.DisableBottomPanel.OnNext( Unit.Nothing ), true ) );
            animate.Add( ActionPlans.Delay( 2000 ) );
            animate.Add( ClassicActionPlans.InfoPanel.FreeGamesRetriggered( _eventAggregator ) );
            animate.Add( ActionPlans.Delay( 2000 ) );
            // The number of added games is the difference in total free spins between the two
            // responses. For example, 15 after 10 gives 5. This needs a non-null previous
            // response.
            animate.Add( ClassicActionPlans.InfoPanel.MoreFreeGames( _eventAggregator, current.TotalFreeSpins - previous.TotalFreeSpins ) );
            animate.Add( ActionPlans.Delay( 2000 ) );
            animate.Add( new FuncIntervalAction( () => _eventAggregator.EnableBottomPanel.OnNext( Unit.Nothing ), true ) );

            var anims = new List<AbstractIntervalAction>();
            anims.Add( anim );
            
            // Running both tracks in parallel lets the anticipation play during the message
            // sequence instead of before or after it.
            return new ParallelInterval(
                new SequenceInterval( anims ),
                new SequenceInterval( animate.ToArray() )
            );

        }
    }

    class RapidFireBottomPanelComponent : ClassicBottomPanelComponent {
        public RapidFireBottomPanelComponent(Game game, MachinesEventAggregator eventAggregator, BetManager betManager, AppSettings appSettings, GameSession gameSession, GamerSettings gamerSettings, AppEventAggregator appEventAggregator, SessionEventAggregator sessionEventAggregator, Navigator navigator, NavigationStack navigationStack) : base(game, eventAggregator, betManager, appSettings, gameSession, gamerSettings, appEventAggregator, sessionEventAggregator, navigator, navigationStack) {}

        protected override void UpdateInfoPanel() {
            // While the response holds free spins, the base refresh is skipped so the free-game
            // messages are not overwritten. With no response yet, control falls through to the
            // base.
            if (_currentResponse != null && _currentResponse.FreeSpins.Count > 0) return;
            base.UpdateInfoPanel();
        }
    }

}
