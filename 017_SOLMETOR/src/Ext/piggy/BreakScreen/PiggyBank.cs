/*
 * Binds the piggy-bank break screen's scene objects to code. The class attribute ties the class to
 * a scene resource. InitializeComponents looks up the named children under the root and wires four
 * buttons to public Action fields, and PiggyBankModel exposes eight string values. Callers assign
 * the Action fields to react to clicks, write DataModel properties to supply values, and drive
 * visual states through the event wrappers in the other half of this partial class, which share
 * the private fields filled in here.
 */
using System;
using Evtero.Scene.V2;
using Evtero.Scene.V2.Widgets;
using Evtero.Content;
using Evtero.Events;
using SOLMETOR.Resources.Core;
using SF.Common.UI;

namespace Ext.piggy.BreakScreen
{
    [SceneResource("Ext/piggy/BreakScreen/scenePiggyBank@.object", ScreenConstructor.UIControl)]
    public partial class PiggyBank : UIControl
    {
    #region Actions

        /// <summary>
        /// Invoked when the tell-me-more button is clicked; while it is null the click does
        /// nothing, because the handler checks for null before calling it.
        /// </summary>
        public Action TellmemoreCommand;

        public Action BreakCommand;

        public Action CloseCommand;

        public Action Eq2tooltipCommand;

    #endregion

    #region Models

        /// <summary>
        /// Each property reads and writes through Get and Set with a brace-wrapped key string, so
        /// the key text, not the property name, is what the model passes along to identify the
        /// value.
        /// </summary>
        public class PiggyBankModel : Model
        {
            private static readonly string CoinsKey = "{Coins}";
            private static readonly string PriceKey = "{Price}";
            private static readonly string OldOfferKey = "{OldOffer}";
            private static readonly string PercentKey = "{Percent}";
            private static readonly string SeedKey = "{Seed}";
            private static readonly string WasHRKey = "{WasHR}";
            private static readonly string HRKey = "{HR}";
            private static readonly string StatusKey = "{Status}";

            public PiggyBankModel(PiggyBank sceneObject) : base(sceneObject)
            {
            }

            public string Coins { get { return Get(CoinsKey); } set { Set(CoinsKey, value); } }
            public string Price { get { return Get(PriceKey); } set { Set(PriceKey, value); } }
            public string OldOffer { get { return Get(OldOfferKey); } set { Set(OldOfferKey, value); } }
            public string Percent { get { return Get(PercentKey); } set { Set(PercentKey, value); } }
            public string Seed { get { return Get(SeedKey); } set { Set(SeedKey, value); } }
            public string WasHR { get { return Get(WasHRKey); } set { Set(WasHRKey, value); } }
            public string HR { get { return Get(HRKey); } set { Set(HRKey, value); } }
            public string Status { get { return Get(StatusKey); } set { Set(StatusKey, value); } }
        }

        /// <summary>
        /// Null until InitializeComponents creates it, so writing to its properties before that
        /// would throw.
        /// </summary>
        public PiggyBankModel DataModel;

    #endregion

    #region Private members


    #endregion

    #region Construction

        public PiggyBank(SceneObject rootSceneObject,
                         IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
        }

    #endregion 

    #region Public methods

        /// <summary>
        /// Returns the root Mode object found in InitializeComponents; it is null until that method
        /// has run.
        /// </summary>
        public SceneObject Mode { get { return _mode; } }

    #endregion

    #region From UIControl

        protected override void InitializeComponents()
        {
            // Lookups go parent first: most children are searched under _mode, and deeper ones
            // under an object already found, so reordering these lines would use a still-null
            // field as a search root.
            _mode = _sceneObject.FindById<Evtero.Scene.V2.SceneObject>("Mode");
            _piggy = _mode.FindById<Evtero.Scene.V2.SceneObject>("Piggy");
            _finalBillboard = _mode.FindById<Evtero.Scene.V2.SceneObject>("FinalBillboard");
            _tellMeMoreBtn = _mode.FindById<Evtero.Scene.V2.Widgets.Button>("TellMeMoreBtn");
            // The lambda reads TellmemoreCommand at click time, so the command can be assigned
            // after initialization and replaced later.
            _tellMeMoreBtn.Clicked += () => { if (null != TellmemoreCommand) TellmemoreCommand(); };
            _breakBtn = _mode.FindById<Evtero.Scene.V2.Widgets.Button>("BreakBtn");
            _breakBtn.Clicked += () => { if (null != BreakCommand) BreakCommand(); };
            _billboard = _mode.FindById<Evtero.Scene.V2.SceneObject>("Billboard");
            _doubleSeedContainer = _mode.FindById<Evtero.Scene.V2.SceneObject>("DoubleSeedContainer");
            _benefitsTooltip = _mode.FindById<Evtero.Scene.V2.SceneObject>("BenefitsTooltip");
            _closeBtn = _mode.FindById<Evtero.Scene.V2.Widgets.Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (null != CloseCommand) CloseCommand(); };
            _eQ2ToolTip = _mode.FindById<Evtero.Scene.V2.Widgets.Button>("EQ2ToolTip");
            _eQ2ToolTip.Clicked += () => { if (null != Eq2tooltipCommand) Eq2tooltipCommand(); };
            _lightsWall = _mode.FindById<Evtero.Scene.V2.SceneObject>("LightsWall");
            _pricePiggyText = _breakBtn.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("PricePiggyText");
            _doubleSeed = _doubleSeedContainer.FindById<Evtero.Scene.V2.SceneObject>("DoubleSeed");
            _statusPointsText = _benefitsTooltip.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("StatusPointsText");
            _blinkingTextEarthquake = _eQ2ToolTip.FindById<Evtero.Scene.V2.SpriteSceneObject>("BlinkingTextEarthquake");
            // Two children share the id BillboardCoins; searching from _finalBillboard and from
            // _billboard keeps them apart, and the same holds for the two ValueBillboardText
            // lookups below.
            _finalBillboardBillboardCoins = _finalBillboard.FindById<Evtero.Scene.V2.SceneObject>("BillboardCoins");
            _billboardBillboardCoins = _billboard.FindById<Evtero.Scene.V2.SceneObject>("BillboardCoins");
            _oldOfferText = _billboardBillboardCoins.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("OldOfferText");
            _multiplierText = _doubleSeed.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("MultiplierText");
            _finalBillboardBillboardCoinsValueBillboardText = _finalBillboardBillboardCoins.FindById<Evtero.Scene.V2.MultilineBitmapTextSceneObject>("ValueBillboardText");
            _billboardBillboardCoinsValueBillboardText = _billboardBillboardCoins.FindById<Evtero.Scene.V2.MultilineBitmapTextSceneObject>("ValueBillboardText");

            // Created after all lookups and before the base call, so DataModel already exists when
            // base.InitializeComponents runs.
            DataModel = new PiggyBankModel(this);

            base.InitializeComponents();
        }

    #endregion
    }
}
