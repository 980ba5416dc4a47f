/*
 * Binds the piggy X-more popup. InitializeComponents finds the Modes root and, beneath it, three
 * buttons, two amount texts and a DoubleSeed object, then the price text inside BreakBtn and the
 * multiplier text inside DoubleSeed. Clicks are forwarded to CloseCommand, BreakCommand and
 * OpenstoreCommand when they are set, and PiggyXMoreModel exposes Price, Amount and Seed strings.
 */
using System;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Content;
using Evtero.Events;
using SOLMETOR.Resources.Core;
using SF.Common.UI;

namespace Ext.piggy.Popups
{
    [SceneResource("Ext/piggy/Popups/scenePiggyXMore@.object", ScreenConstructor.UIControl)]
    public partial class PiggyXMore : UIControl
    {
    #region Actions

        /// <summary>
        /// Each of these three commands is read at click time by its button's handler, which skips
        /// the call while the command is null.
        /// </summary>
        public Action CloseCommand;

        public Action BreakCommand;

        public Action OpenstoreCommand;

    #endregion

    #region Models

        public class PiggyXMoreModel : Model
        {
            private static readonly string PriceKey = "{Price}";
            private static readonly string AmountKey = "{Amount}";
            private static readonly string SeedKey = "{Seed}";

            public PiggyXMoreModel(PiggyXMore sceneObject) : base(sceneObject)
            {
            }

            public string Price { get { return Get(PriceKey); } set { Set(PriceKey, value); } }
            public string Amount { get { return Get(AmountKey); } set { Set(AmountKey, value); } }
            public string Seed { get { return Get(SeedKey); } set { Set(SeedKey, value); } }
        }

        public PiggyXMoreModel DataModel;

    #endregion

    #region Private members


    #endregion

    #region Construction

        public PiggyXMore(SceneObject rootSceneObject,
                          IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

    #endregion 

    #region Public methods

    #endregion

    #region From UIControl

        protected override void InitializeComponents()
        {
            _modes = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Modes");
            _closeBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (null != CloseCommand) CloseCommand(); };
            _breakBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("BreakBtn");
            _breakBtn.Clicked += () => { if (null != BreakCommand) BreakCommand(); };
            _openStoreBtn = _modes.FindById<Evtero.Scene.V2.Widgets.Button>("OpenStoreBtn");
            _openStoreBtn.Clicked += () => { if (null != OpenstoreCommand) OpenstoreCommand(); };
            // Both amount texts are searched directly under Modes, not inside any button.
            _amountText0 = _modes.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("AmountText0");
            _amountText1 = _modes.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("AmountText1");
            _doubleSeed = _modes.FindById<Evtero.Scene.V2.SceneObject>("DoubleSeed");
            // BreakBtn and DoubleSeed must already be assigned, since their children are searched
            // from them rather than from _modes.
            _pricePiggyText = _breakBtn.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PricePiggyText");
            _multiplierText = _doubleSeed.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("MultiplierText");

            // Created after every lookup, so DataModel is null if InitializeComponents has not
            // run.
            DataModel = new PiggyXMoreModel(this);

            base.InitializeComponents();
        }

    #endregion
    }
}
