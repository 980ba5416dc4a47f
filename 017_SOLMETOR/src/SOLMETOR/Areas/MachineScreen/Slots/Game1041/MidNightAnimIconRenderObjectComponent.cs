/*
 * Creates the animated icons scene object for game 1041. Its draw-order comparer is built from one
 * group of icon ids, { 0, 10 }, and is used to order icons when they are drawn.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using SOLMETOR.Infra;
using Evtero;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    class MidNightAnimIconRenderObjectComponent : ClassicAnimIconRenderObjectComponent
    {
        public MidNightAnimIconRenderObjectComponent(Game game)
            : base(game)
        {
        }

        protected override IconsSceneObject CreateIconSceneObject()
        {
            // A new scene object is created on each call, with the comparer set on it before it is
            // returned.
            var icosSoj = new ProspectAnimIconsSceneObject(_game);
            icosSoj.IconDrawOrderComparer = new IconComparer(new List<IEnumerable<int>> {new[] {0, 10}});


            return icosSoj;
        }

    }
}
