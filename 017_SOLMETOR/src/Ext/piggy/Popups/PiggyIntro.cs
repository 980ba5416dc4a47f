/*
 * Binds the piggy intro popup's scene. InitializeComponents finds the GreatBtn button, the
 * ValueText text and the button's BtnBg child, forwards clicks to GreatCommand, and creates a
 * model holding a single Coins value.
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
    [SceneResource("Ext/piggy/Popups/scenePiggyIntro@.object", ScreenConstructor.UIControl)]
    public partial class PiggyIntro : UIControl
    {
    #region Actions

        /// <summary>
        /// Checked for null inside the click handler at click time, so it can be set or changed
        /// after initialization.
        /// </summary>
        public Action GreatCommand;

    #endregion

    #region Models

        public class PiggyIntroModel : Model
        {
            private static readonly string CoinsKey = "{Coins}";

            public PiggyIntroModel(PiggyIntro sceneObject) : base(sceneObject)
            {
            }

            public string Coins { get { return Get(CoinsKey); } set { Set(CoinsKey, value); } }
        }

        public PiggyIntroModel DataModel;

    #endregion

    #region Private members


    #endregion

    #region Construction

        public PiggyIntro(SceneObject rootSceneObject,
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
            // GreatBtn must be found first, because BtnBg is searched beneath it.
            _greatBtn = _sceneObject.FindById<Evtero.Scene.V2.Widgets.Button>("GreatBtn");
            _greatBtn.Clicked += () => { if (null != GreatCommand) GreatCommand(); };
            _valueText = _sceneObject.FindById<Evtero.Scene.V2.BitmapTextSceneObject>("ValueText");
            _btnBg = _greatBtn.FindById<Evtero.Scene.V2.NinePatchSceneObject>("BtnBg");

            // DataModel stays null until this line runs, and it is in place before the base call.
            DataModel = new PiggyIntroModel(this);

            base.InitializeComponents();
        }

    #endregion
    }
}
