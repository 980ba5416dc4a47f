/*
 * Game1014 gives icons 0 and 1 a separate animation on winning lines. After the reels stop, each
 * such icon on a win line plays its "anim" action on a raised icon holder. During the animation
 * the spin and max-bet buttons and the side panels are disabled, and they are re-enabled
 * afterwards. The component set wires this builder together with the bottom panel. An icon
 * enumerator never yields 0 or 1 while spinning, and the icon model registers the "anim" and
 * "normal" action names the builder looks up. The spin animation appends the multiplier animation
 * both to the regular stop animation and to the immediate-stop path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Components.Animation;
using SOLMETOR.Areas.Machine.Info;
using SOLMETOR.UI;
using Evtero;
using Evtero.Actions;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using ReelsEngine.Components;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.API;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Machines.Slots;
using BRITEVEX.Machines.Slots.Components.Infra;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Settings;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.Areas.MachineScreen;
using SOLMETOR.Areas.MachineScreen.Reels;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1014 {
    class WhichWitchActionPlanBuilder : ClassicActionPlanBuilder {
        /// <summary>
        /// These names are action keys, and they must match the names passed to ClassicIconModel in
        /// WhichWitchIconModelComponent.
        /// </summary>
        private static string _multAnimName = "anim";
        private static string _multNormName = "normal";
        private static string _backHideState = "hide";
        private static string _backShowState = "show";

        /// <summary>
        /// Used only to disable the spin and max-bet buttons while multiplier icons animate.
        /// </summary>
        readonly ClassicBottomPanelComponent _bottomPanelComponent;

        public WhichWitchActionPlanBuilder(ReelEngine engine, SceneObject linesSceneObject, MachinesEventAggregator eventAggregator, int gapIndex, string animationName, IReelAnimationActivator anticipatorActivator, IReelAnimationActivator wildActivator, IReelAnimationActivator featureActivator, SlotStateProvider slotState, List<int> wildIcons, List<int> scatterIcons, SlotInfoMessage slotInfoMessage, IWildEnumerator wildEnumerator, BetManager betManager, ClassicBottomPanelComponent bottomPanelComponent, ClassicAnticipationModel anticipationModel) : base(engine, linesSceneObject, eventAggregator, gapIndex, animationName, anticipatorActivator, wildActivator, featureActivator, slotState, wildIcons, scatterIcons, slotInfoMessage, wildEnumerator, betManager, anticipationModel) {
            _bottomPanelComponent = bottomPanelComponent;
        }

        public AbstractIntervalAction MultiplierIconsAnimation( List<Line> winLines, List<List<int>> viewReels, SceneObject animHolder, SceneObject staticHolder ) {
            // The lambda is handed to LazyAction instead of being called here. That way it reads
            // stopped entities when it runs, after WaitForSlotStop at the end of this method.
            var anims = new LazyAction( () => {
                var animActs = new List<AbstractIntervalAction>();
                foreach ( var line in winLines )
                    foreach ( var icIdx in line.IconsIndexes ) {
                        // Icon indexes run across reels first. With 5 reels, index 7 gives reel 7
                        // % 5 = 2 and row 7 / 5 = 1.
                        var reelIdx = icIdx % viewReels.Count;
                        var icNumber = icIdx / viewReels.Count;

                        var iconToAnimate = viewReels[reelIdx][icNumber];
                        if ( iconToAnimate != 0 && iconToAnimate != 1 ) continue;
                        
                        var entity = engine.GetStopedEntity( reelIdx, icNumber );
                        if ( entity == null ) continue;
                        // Sets the stopped entity's drawable to the icon id, so the entity shows
                        // that icon before its animation starts.
                        entity.Set( engine.EntitiesEngine.GetComponentIndex( ComponentNames.DrawableIndex ), iconToAnimate );
                            // The icon model entry for this reel and icon supplies the "anim"
                            // action. That action is used here only for its Done event.
                            var tune = engine.IconModel.Icon( reelIdx, iconToAnimate, true );

                        var animated = tune.Actions[_multAnimName];
                        var wait = new WaitAction();
                            // The wait ends when the icon's animation reports Done, so each icon's
                            // sequence lasts as long as its animation.
                            animated.Done += () => { wait.Skip = true; };
                        var animSeq = new SequenceInterval( new [] {
                            // Start animation.
                            ActionPlans.Line.StartAnimationOnIcon( engine, reelIdx, icNumber, _multAnimName ),
                            wait,
                            // Stop animation.
                            ActionPlans.Line.StopAnimationOnIcon( engine, reelIdx, icNumber, _multAnimName ),
                        } );
                            animActs.Add( animSeq );
                        }

                // When no win line holds icon 0 or 1, nothing is disabled, and the holder draw
                // order stays untouched.
                if ( animActs.Count <= 0 ) return new EmptyIntervalAction();
                // Captured before the raise so the end action can restore the holder's original
                // draw order.
                var animDrawOrder = animHolder.DrawOrder;
                return new SequenceInterval(
                    new FuncIntervalAction( () => {
                    _bottomPanelComponent.BottomPanel.SpinBtn_DisStop();
                    _bottomPanelComponent.BottomPanel.MaxBetBtn_Dis();
                    _eventAggregator.DisableBonusBottomPanel.OnNext( Unit.Nothing );
                    _eventAggregator.DisableRightSidePanel.OnNext(Unit.Nothing);
                        // Drawing the animation holder one above the static holder keeps the
                        // animated icons on top while they play.
                        animHolder.DrawOrder = staticHolder.DrawOrder + 1;
                    }, true ),
                    new ParallelInterval( animActs ),
                    new FuncIntervalAction(() => {
                            _eventAggregator.EnableBonusBottomPanel.OnNext(Unit.Nothing);
                            // This enable call passes false, unlike the disable call, which passes
                            // Unit.Nothing.
                            _eventAggregator.EnableRightSidePanel.OnNext(false);
                            animHolder.DrawOrder = animDrawOrder;
                        },true));
            } );
            // The animation is built only after the slot has stopped, so the stopped entities
            // exist when it runs.
            return new SequenceInterval( WaitForSlotStop( engine ), anims );
        }

        protected override string GetAnimationName( int iconIndex, int reelNumber, int lineNumber, Line winLine ) {
            var result = base.GetAnimationName(iconIndex, reelNumber, lineNumber, winLine);
            // For icons 0 and 1, the win-line animation uses "normal" instead of the base name,
            // leaving "anim" to MultiplierIconsAnimation.
            if (iconIndex == 0 || iconIndex == 1) result = _multNormName;
            return result;
        }
    }

    class WhichWitchActionPlanBuilderComponent : ClassicActionPlanBuilderComponent {
        readonly ClassicBottomPanelComponent _bottomPanelComponent;

        public WhichWitchActionPlanBuilderComponent(MachinesEventAggregator eventAggregator, BetManager betManager, ClassicBottomPanelComponent bottomPanelComponent) : base( eventAggregator, betManager ) {
            _bottomPanelComponent = bottomPanelComponent;
        }

        protected override BaseActionPlanBuilder CreateActionPlanBuilder() {
            var linesSceneObject = GameEnvironment.RootScene.FindById<SceneObject>( "Lines" );
            // Builds the Game1014 builder from the shared game environment with an empty animation
            // name and a BaseWildEnumerator of 1. It also passes the bottom panel that
            // MultiplierIconsAnimation needs.
            return new WhichWitchActionPlanBuilder( GameEnvironment.ReelEngine, linesSceneObject, _eventAggregator, Params.GapIndex, string.Empty,
                GameEnvironment.AnticipatorActivator, GameEnvironment.WildActivator, GameEnvironment.FeatureActivator, GameEnvironment.SlotState, Params.WildIcons, Params.ScatterIcons, Params.SlotInfoMessage, new BaseWildEnumerator( 1 ), this._betManager, this._bottomPanelComponent, GetAnticipationModel() );
        }
    }

    class WhichWitchComponents : ClassicSlotComponents {
        public WhichWitchComponents( ComponentFactory controllerContext ) : base( controllerContext ) { }

        protected override void Configure() {
            // The classic set is configured first, and the four replacements then override entries
            // it registered.
            base.Configure();
            Replace<ClassicActionPlanBuilderComponent, WhichWitchActionPlanBuilderComponent>();
            Replace<RegularSpinAnimationComponent, WhichWitchRegularSpinAnimationComponent>();
            Replace<ClassicIconEnumeratorComponent, WhichWitchIconEnumeratorComponent>();
            Replace<ClassicIconModelComponent, WhichWitchIconModelComponent>();
        }
    }

    class WhichWitchIconEnumerator : ClassicIconEnumerator {
        public WhichWitchIconEnumerator(int reelCount, int lineCount, int gapIndex) : base(reelCount, lineCount, gapIndex) {}

        public override int GetNext( int reelIndex, uint enumerationIndex ) {
            var next = base.GetNext(reelIndex, enumerationIndex);
            // For example, if the base returns 1, the result is 8. Icons 0 and 1 therefore never
            // come from this enumerator.
            if ( next == 0 || next == 1 ) next = 8;
            return next;
        }
    }

    class WhichWitchIconEnumeratorComponent : ClassicIconEnumeratorComponent {
        protected override IIconEnumerator CreateIconEnumerator() {
            return new WhichWitchIconEnumerator(Params.Reels, Params.Lines, Params.GapIndex );
        }
    }

    class WhichWitchIconModelComponent : ClassicIconModelComponent {
        protected override IIconModel CreateIconModel( SceneObject icons, SceneObject sounds ) {
            // The name list adds "anim" and "normal" next to the empty name. These are the keys
            // the builder reads through tune.Actions.
            return new ClassicIconModel( Params.GapIndex, icons, _iconsAnim, sounds, CreateIconNameConvention(), Params.IconCount, Params.IconsSettings, new []{ string.Empty, "anim", "normal" } );
        }
    }

    class WhichWitchRegularSpinAnimationComponent : RegularSpinAnimationComponent {
        public WhichWitchRegularSpinAnimationComponent( MachinesEventAggregator eventAggregator, BetManager betManager) : base( eventAggregator, betManager ) {}

        protected override void OnInitialize() {
            base.OnInitialize();
            // This requires WhichWitchActionPlanBuilderComponent to be in the set, which
            // WhichWitchComponents arranges.
            var apb = GameEnvironment.GetActionPlanBuilder<WhichWitchActionPlanBuilder>();
                var animHolder = GameEnvironment.RootScene.FindById<SceneObject>( "anim_icons_holder" );
            var staticHolder = GameEnvironment.RootScene.FindById<SceneObject>( "icons_holder" );
            // The immediate-stop path also plays the multiplier animation, using the win lines and
            // reels of the response it receives.
            GameEnvironment.GameStateMachine.ImmediatelyStopToStop.SetLazyAnimation( r => apb.MultiplierIconsAnimation( r.WinLines, r.ViewReels, animHolder, staticHolder ) );
        }

        protected override AbstractIntervalAction CreateStopAnimation( BaseActionPlanBuilder apb, SpinResponseEx response ) {
            var animHolder = GameEnvironment.RootScene.FindById<SceneObject>( "anim_icons_holder" );
            var staticHolder = GameEnvironment.RootScene.FindById<SceneObject>( "icons_holder" );
            
            var anims = new List<AbstractIntervalAction>();
            // The base stop animation runs first, and the multiplier animation follows it in the
            // same sequence. If the builder is another type, only the base animation is returned.
            anims.Add( base.CreateStopAnimation( apb, response ) );
            var casted = apb as WhichWitchActionPlanBuilder;
            if ( casted != null ) 
                anims.Add(casted.MultiplierIconsAnimation(response.WinLines, response.ViewReels, animHolder, staticHolder));

            return new SequenceInterval( anims );
        }
    }

}
