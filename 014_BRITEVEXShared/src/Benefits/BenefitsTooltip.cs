/*
 * Wraps the benefits tooltip scene. InitializeComponents looks up the tooltip, its box container
 * and three boxes with their title and small text renderers by scene id, and the public methods
 * drive the scene's state machines by sending named string events. ApplyBenefits picks a one-,
 * two- or three-box layout, and ApplyTotalRewardsSocialView writes the status-points title of the
 * total-rewards-social box.
 */
using System;
using Evtero;
using Evtero.Content;
using Evtero.Ext;
using Evtero.Scene.V2;
using SF.Common.UI;

namespace BRITEVEX.Shared.Benefits
{
    [SceneResource("Popups/BenefitsTooltip/sceneBenefitsTooltip.object", ScreenConstructor.Size1920x1080)]
    public class BenefitsTooltip : UIControl
    {
        private SceneObject _tooltip;

        private SceneObject _boxContainer;
        private SceneObject _boxCollectAll;
        private SceneObject _boxTotalRewardsSocial;
        private SceneObject _box3hr;

        private MultilineTextRendererSceneObject _boxCollectAllSmallTxt;
        private MultilineTextRendererSceneObject _boxTotalRewardsSocialSmallTxt;
        private MultilineTextRendererSceneObject _box3hrSmallTxt;
        
        private MultilineTextRendererSceneObject _boxCollectAllTitleTxt;
        private MultilineTextRendererSceneObject _boxTotalRewardsSocialTitleTxt;
        private TextRendererSceneObject _box3hrTitleTxt;

        public BenefitsTooltip(SceneObject rootSceneObject, IHierarchicContentManager contentManager)
            : base(rootSceneObject, contentManager)
        {
            
        }

        /// <summary>
        /// Only the number of benefits decides the layout, and the benefit types themselves are not
        /// read. For example, two entries send ShowTwoBoxes, while zero or four entries throw
        /// NotSupportedException.
        /// </summary>
        public void ApplyBenefits(params BenefitType[] benefits)
        {
            switch (benefits.Length)
            {
                case 1:
                    BoxContainer_ShowOneBox();
                    break;

                case 2:
                    BoxContainer_ShowTwoBoxes();
                    break;

                case 3:
                    BoxContainer_ShowThreeBoxes();
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unloads the content manager this control was built with before the base dispose
                // runs.
                ContentManager.UnLoad();
            }

            base.Dispose(disposing);
        }

        public void Tooltip_ShowElements()
        {
            // The string is matched by the scene's state machine, so it must stay in step with the
            // event names defined in the scene resource; the same holds for each of these methods.
            _tooltip.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowElements"));
        }

        public void Tooltip_HideElements()
        {
            _tooltip.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("HideElements"));
        }

        public void BoxContainer_ShowTwoBoxes()
        {
            _boxContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowTwoBoxes"));
        }

        public void BoxContainer_ShowThreeBoxes()
        {
            _boxContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowThreeBoxes"));
        }

        public void BoxContainer_ShowOneBox()
        {
            _boxContainer.StateMachine.SendEvent(new Evtero.Events.ParamEvent<string>("ShowOneBox"));
        }

        protected override void InitializeComponents()
        {
            // Lookups follow the hierarchy: each box is searched inside the container and each
            // text inside its own box, so the shared ids SmallTxt and TitleTxt resolve to a
            // different object per box.
            _tooltip = _sceneObject.FindById<SceneObject>("tooltip");
            
            _boxContainer = _tooltip.FindById<SceneObject>("BoxContainer");
            _boxCollectAll = _boxContainer.FindById<SceneObject>("BoxCollectAll");
            _boxTotalRewardsSocial = _boxContainer.FindById<SceneObject>("BoxTotalRewardsSocial");
            _box3hr = _boxContainer.FindById<SceneObject>("Box3hr");
            
            _boxCollectAllSmallTxt = _boxCollectAll.FindById<MultilineTextRendererSceneObject>("SmallTxt");
            _boxTotalRewardsSocialSmallTxt = _boxTotalRewardsSocial.FindById<MultilineTextRendererSceneObject>("SmallTxt");
            _box3hrSmallTxt = _box3hr.FindById<MultilineTextRendererSceneObject>("SmallTxt");
            
            _boxCollectAllTitleTxt = _boxCollectAll.FindById<MultilineTextRendererSceneObject>("TitleTxt");
            _boxTotalRewardsSocialTitleTxt = _boxTotalRewardsSocial.FindById<MultilineTextRendererSceneObject>("TitleTxt");
            // The 3hr box title is looked up as a single-line text renderer, unlike the other two
            // multiline titles, so the scene object must be of that type.
            _box3hrTitleTxt = _box3hr.FindById<TextRendererSceneObject>("TitleTxt");

            base.InitializeComponents();
        }

        /// <summary>
        /// In maintenance the number is replaced by the word Get, giving Get Status Points.
        /// Otherwise the points are formatted with ToCommaSeparatedString and followed by Status
        /// Points.
        /// </summary>
        public void ApplyTotalRewardsSocialView(double statusPoints, bool isMaintenance)
        {
            _boxTotalRewardsSocialTitleTxt.Text = string.Format("{0} Status Points",
                isMaintenance
                    ? "Get"
                    : statusPoints.ToCommaSeparatedString()
                );
        }
    }
}
