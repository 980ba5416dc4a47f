/*
 * Shows five text labels in the root scene, each with the total bet times a fixed multiplier and a
 * "$" prefix. OnInitialize finds the labels by id "RapidFire0" to "RapidFire4". OnStart subscribes
 * to bet changes and draws the labels once straight away. OnStop unsubscribes. Initialization must
 * run before start, because the label array is filled there.
 */
using Evtero.Scene.V2;
using SF.Common.Utils;
using BRITEVEX.Machines;

namespace SOLMETOR.Areas.Machine.Components
{
    public class BetChangeComponent : SlotComponentBase
    {
        private const int Count = 5;
        
        /// <summary>
        /// Multiplyers[i] drives label i, so the array needs at least Count entries. For a total
        /// bet of 2, label 3 shows 2 * 1000 = 2000 in shortened form.
        /// </summary>
        private static readonly int[] Multiplyers = new[] { 10, 50, 100, 1000, 2500 };

        private readonly BetManager _betManager;

        private TextRendererSceneObject[] _items;

        public BetChangeComponent(BetManager betManager)
        {
            _betManager = betManager;
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            var p = GameEnvironment.RootScene;
            _items = new TextRendererSceneObject[Count];
            for (var i = 0; i < Count; i++)
            {
                _items[i] = p.FindById<TextRendererSceneObject>("RapidFire" + i);
            }
        }
        
        protected override void OnStart()
        {
            base.OnStart();

            _betManager.BetChanged += BetChanged;
            BetChanged(_betManager.CurrentBet);
        }

        private void BetChanged(Bet bet)
        {
            for (var i = 0; i < Count; i++)
            {
                // Reads TotalBet from the manager, not from the passed bet, so every label uses
                // the manager's current total.
                _items[i].Text = "$" + (_betManager.TotalBet*Multiplyers[i]).ToShortenedString(6);
            }
        }

        protected override void OnStop()
        {
            _betManager.BetChanged -= BetChanged;
        }
    }
}
