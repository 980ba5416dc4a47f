/*
 * Binds a game-board symbol scene resource. InitializeComponents resolves the Modes object once
 * and then finds every other child beneath it. Clicks on the close and show buttons are forwarded
 * to the public CloseCommand and ShowCommand delegates. After that, the control changes its look
 * only by sending string events to state machines. Each Modes_ method is a one-line trigger, and
 * what an event name actually does is defined by the scene resource's state machine, not here.
 */
namespace Scrabble.GameBoard {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Evtero.Content;
    using Evtero.Events;
    using Evtero.Scene.V2;
    using Evtero.Scene.V2.Widgets;
    using SF.Common.UI;

    /*DataModelEnd*/
    /*SceneModelStart*/[SceneResource("Scrabble/GameBoard/sceneSymbol.object", ScreenConstructor.ByResource/*choice from scene resources start*/)]/*SceneModelEnd*/
    public class Symbol: UIControl {
        /*GenDeclareStart*/
        private SceneObject _modes;
        private BitmapTextSceneObject _wordCostText;
        private Button _closeBtn;
        /// <summary>
        /// Invoked from the close button's Clicked handler, and a click does nothing while this is
        /// null. The handler reads the field at click time, so a delegate assigned after
        /// InitializeComponents still takes effect.
        /// </summary>
        public Action CloseCommand;
        private Button _showBtn;
        public Action ShowCommand;
        /// <summary>
        /// FindAllById collects every match, so this holds all SymbolText objects under Modes. The
        /// SymbolCostText collection below is gathered the same way.
        /// </summary>
        private IReadOnlyCollection<BitmapTextSceneObject> _modesSymbolText;
        private IReadOnlyCollection<BitmapTextSceneObject> _modesSymbolCostText;

        /*DataModelStart*//*DataModelEnd*/
        /*GenDeclareEnd*/

        public Symbol(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager) {
            /*CtorStart*//*CtorEnd*/
        }
        //==============================================
        protected override void InitializeComponents() {
            /*GenInitSceneStart*/
            _modes                     = _sceneObject.FindById<SceneObject>("Modes"                    );
            // This search starts from _modes rather than from the root, so _modes has to be
            // resolved before this and each following lookup.
            _wordCostText              = _modes      .FindById<BitmapTextSceneObject>("WordCostText"   );
            _closeBtn                  = _modes      .FindById<Button>("CloseBtn"                      );
            // The lambda looks up CloseCommand on every click instead of capturing its current
            // value, so the delegate can be replaced or cleared later without subscribing again.
            _closeBtn.Clicked += () => {
                if (CloseCommand != null) CloseCommand();
            };
            _showBtn                   = _modes      .FindById<Button>("ShowBtn"                       );
            _showBtn.Clicked += () => {
                if (ShowCommand != null) ShowCommand();
            };
            _modesSymbolText = _modes.FindAllById<BitmapTextSceneObject>("SymbolText");
            _modesSymbolCostText = _modes.FindAllById<BitmapTextSceneObject>("SymbolCostText");

            /*DataModelInitStart*//*DataModelInitEnd*/
            /*GenInitSceneEnd*/
            /*InitEnd*/

            base.InitializeComponents();
        }
        //==============================================
        /*GenFuncStart*/
        public void Modes_ShowHide() {
            // Each Modes_ method sends exactly one string event to the Modes state machine. The
            // name must match a transition in the scene resource, and the resulting state is
            // decided there.
            _modes.StateMachine.SendEvent(new ParamEvent<string>("show_hide"));
        }

        public void Modes_ShowTl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("show_tl"));
        }

        public void Modes_ShowTr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("show_tr"));
        }

        public void Modes_ShowBr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("show_br"));
        }

        public void Modes_ShowBl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("show_bl"));
        }

        /// <summary>
        /// The close_ events use the same hide, tl, tr, br and bl suffixes as the show_ events
        /// above, and the cost_ events below follow the same pattern.
        /// </summary>
        public void Modes_CloseHide() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("close_hide"));
        }

        public void Modes_CloseTl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("close_tl"));
        }

        public void Modes_CloseTr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("close_tr"));
        }

        public void Modes_CloseBr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("close_br"));
        }

        public void Modes_CloseBl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("close_bl"));
        }

        public void Modes_CostHide() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("cost_hide"));
        }

        public void Modes_CostTl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("cost_tl"));
        }

        public void Modes_CostTr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("cost_tr"));
        }

        public void Modes_CostBr() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("cost_br"));
        }

        public void Modes_CostBl() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("cost_bl"));
        }

        public void Modes_HintHide() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("hint_hide"));
        }

        public void Modes_HintAnim() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("hint_anim"));
        }

        /// <summary>
        /// grid, stack and highlighted have no suffix but go to the same Modes state machine as the
        /// suffixed events.
        /// </summary>
        public void Modes_Grid() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("grid"));
        }

        public void Modes_Stack() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("stack"));
        }

        public void Modes_Highlighted() {
            _modes.StateMachine.SendEvent(new ParamEvent<string>("highlighted"));
        }

        /// <summary>
        /// Unlike the Modes_ methods, this sends up to the close button's own state machine.
        /// Modes_ShowBtn_Up does the same for the show button.
        /// </summary>
        public void Modes_CloseBtn_Up() {
            _closeBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }

        public void Modes_ShowBtn_Up() {
            _showBtn.StateMachine.SendEvent(new ParamEvent<string>("up"));
        }
        /*GenFuncEnd*/
        //==============================================
        /*FuncStart*//*FuncEnd*/
    }
}
