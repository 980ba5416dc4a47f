/*
 * Binds a popup scene, loaded from the resource named in the attribute, to code.
 * InitializeComponents looks up child objects by ID under the Mode node, wires the three buttons'
 * Clicked events to public Action delegates, and creates a string-keyed data model bound to this
 * control. Callers set model properties to feed values and assign the Action fields to react to
 * clicks. They call the Mode_ methods to switch visuals, each of which sends a string event to one
 * scene object's state machine. InitializeComponents must run before any of this, because the
 * fields it assigns stay null until then.
 */
using System;

namespace Ext.Popups.BuyNextPR
{
    using SF.Common.UI;

    using Nito.AsyncEx;

    using Evtero;
    using Evtero.Events;
    using Evtero.Content;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;

    /// <summary>
    /// The string IDs passed to FindById in InitializeComponents refer to objects in the scene
    /// built from this resource.
    /// </summary>
    [SceneResource("Ext/Popups/BuyNextPR/sceneBuyNextPR_@.object", ScreenConstructor._X1280x720)]
    public class BuyNextPR_ : UIControl
    {
        #region Scene Object Fields
        /// <summary>
        /// _mode is the parent that every other field is looked up under, and it also carries the
        /// tier state machine driven by the Mode_ methods.
        /// </summary>
        SceneObject _mode;
		BitmapTextSceneObject _bbTxt;
		BitmapTextSceneObject _dbTxt;
		BitmapTextSceneObject _sofTxt;
		BitmapTextSceneObject _purchaseTxt;
		Button _moreBenefitsBtn;
		Button _closeBtn;
		Button _okBtn;
		BitmapTextSceneObject _costTxt;
        #endregion
        #region Event System
        #region Delegates
        /// <summary>
        /// Each one is invoked from the matching button's Clicked handler, and a null one makes the
        /// click do nothing. They can be assigned at any time, because the handler reads the field
        /// when the click happens, not when it is wired.
        /// </summary>
        public Action MorebenefitsCommand;
        public Action CloseCommand;
        public Action OkCommand;
        #endregion
        #endregion
        #region Model
        /// <summary>
        /// Each property reads and writes through the base Model's Get/Set under a fixed
        /// brace-wrapped key, so the key string, not the property name, identifies the value. The
        /// model is constructed around the owning control.
        /// </summary>
        public class BuyNextPR_Model : SOLMETOR.Resources.Core.Model
        {
            static readonly string BBKey = "{BB}";
            static readonly string DBKey = "{DB}";
            static readonly string SOFKey = "{SOF}";
            static readonly string PurchaseKey = "{Purchase}";
            static readonly string CostKey = "{Cost}";
            static readonly string CoinsKey = "{Coins}";

            public BuyNextPR_Model(BuyNextPR_ sceneObject) : base(sceneObject) { }
            
            public string BB
            {
                get { return Get<string>(BBKey); }
                set { Set<string>(BBKey, value); }
            }
            
            public string DB
            {
                get { return Get<string>(DBKey); }
                set { Set<string>(DBKey, value); }
            }
            
            public string SOF
            {
                get { return Get<string>(SOFKey); }
                set { Set<string>(SOFKey, value); }
            }
            
            public string Purchase
            {
                get { return Get<string>(PurchaseKey); }
                set { Set<string>(PurchaseKey, value); }
            }
            
            public string Cost
            {
                get { return Get<string>(CostKey); }
                set { Set<string>(CostKey, value); }
            }
            
            public string Coins
            {
                get { return Get<string>(CoinsKey); }
                set { Set<string>(CoinsKey, value); }
            }
        }

        /// <summary>
        /// This is null until InitializeComponents runs, and each call of that method assigns a
        /// fresh model.
        /// </summary>
        public BuyNextPR_Model DataModel;
        #endregion
        public BuyNextPR_(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) { }
        
        protected override void InitializeComponents()
        {
            #region Scene Objects
            // This is resolved first because every lookup below searches inside it.
            _mode = _sceneObject.FindById<SceneObject>("Mode");

            _bbTxt = _mode.FindById<BitmapTextSceneObject>("BbTxt");

            _dbTxt = _mode.FindById<BitmapTextSceneObject>("DbTxt");

            _sofTxt = _mode.FindById<BitmapTextSceneObject>("SofTxt");

            _purchaseTxt = _mode.FindById<BitmapTextSceneObject>("PurchaseTxt");

            _moreBenefitsBtn = _mode.FindById<Button>("MoreBenefitsBtn");
            // The lambda checks the delegate on every click, so an unassigned command is skipped
            // instead of being invoked as null.
            _moreBenefitsBtn.Clicked += () => { if (MorebenefitsCommand != null) MorebenefitsCommand(); };

            _closeBtn = _mode.FindById<Button>("CloseBtn");
            _closeBtn.Clicked += () => { if (CloseCommand != null) CloseCommand(); };

            _okBtn = _mode.FindById<Button>("OkBtn");
            _okBtn.Clicked += () => { if (OkCommand != null) OkCommand(); };

            _costTxt = _mode.FindById<BitmapTextSceneObject>("CostTxt");
            #endregion

            #region Data Model
            // The model is created after all lookups and before the base call, so it already
            // exists when base initialization runs.
            DataModel = new BuyNextPR_Model(this);
            #endregion

            base.InitializeComponents();
        }

        #region Scene Manipulation Methods
        #region Core Mode

        /// <summary>
        /// Each tier method sends a fixed string to _mode's state machine, for example
        /// Mode_RoyalDiamond sends "royal_diamond". The string is the only difference between these
        /// methods.
        /// </summary>
        public void Mode_Bronze()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("bronze"));
        }

        public void Mode_Silver()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("silver"));
        }

        public void Mode_Gold()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("gold"));
        }

        public void Mode_Platinum()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("platinum"));
        }

        public void Mode_Diamond()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("diamond"));
        }

        public void Mode_RoyalDiamond()
        {
            _mode.StateMachine.SendEvent(new ParamEvent<string>("royal_diamond"));
        }
        #endregion
        #endregion

        #region Dependent Scene Modes
        /// <summary>
        /// These target the individual button's own state machine, not _mode, so button state and
        /// tier state are set independently.
        /// </summary>
        public void Mode_MoreBenefitsBtn_Up()
        {
            _moreBenefitsBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Mode_MoreBenefitsBtn_Hide()
        {
            _moreBenefitsBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void Mode_CloseBtn_Up()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Mode_CloseBtn_Hide()
        {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("hide"));
        }

        public void Mode_OkBtn_Up()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        /// <summary>
        /// This targets the same button as Mode_OkBtn_Up but sends the event "up2".
        /// </summary>
        public void Mode_OkBtn_Up2()
        {
            _okBtn.StateMachine.SendEvent(new ParamEvent<string>("up2"));
        }

        #endregion
    }
}
