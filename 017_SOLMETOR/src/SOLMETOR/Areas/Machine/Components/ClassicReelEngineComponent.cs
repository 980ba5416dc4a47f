/*
 * Creates ClassicReelEngine instances from the render objects, icon model, reel config, icon
 * enumerator and state machine held in GameEnvironment. It keeps each engine so that its engines
 * are disposed together with this component. Those GameEnvironment values must already be set by
 * earlier components when CreateReelEngine runs.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Reels;
using BRITEVEX.Machines;
using ReelsEngine;
using Evtero;

namespace SOLMETOR.Areas.Machine.Components
{
    public class ClassicReelEngineComponent : ReelEngineComponent
    {
        /// <summary>
        /// Every engine created by this component is kept here so OnDispose can reach it. Entries
        /// are never removed.
        /// </summary>
        protected readonly List<ClassicReelEngine> _engineList;

        public ClassicReelEngineComponent(Game game)
            : base(game)
        {
            _engineList = new List<ClassicReelEngine>();
        }

        protected override ReelEngine CreateReelEngine(Game game)
        {
            var engine = new ClassicReelEngine(game, 
                                               GameEnvironment.IconRenderObject, 
                                               GameEnvironment.AnimIconRenderObject, 
                                               (ClassicIconModel)GameEnvironment.IconModel,
                                               GameEnvironment.ReelConfig,
                                               GameEnvironment.IconEnumerator,
                                               GameEnvironment.GameStateMachine
                                              );

            _engineList.Add(engine);

            return engine;
        }

        protected override void OnDispose()
        {
            foreach (var engine in _engineList)
            {
                // Each engine's inner engines are disposed before the base disposal runs.
                engine.DisposeEngines();
            }

            base.OnDispose();
        }
    }
}
