/*
 * Creates the static icons scene object for game 1041. It uses the same draw-order comparer as the
 * animated icons, built from one group of icon ids, { 0, 10 }.
 */
using System.Collections.Generic;
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.MachineScreen.Slots.Game1017;
using SOLMETOR.Infra;
using Evtero;
using ReelsEngine.ReelsSceneObjects;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1041
{
    class MidNightIconRenderObjectComponent : ClassicIconRenderObjectComponent
    {
        public MidNightIconRenderObjectComponent(Game game):base(game)
        {

        }

         protected override IconsSceneObject CreateIconsSceneObject(Game game)
         {
             // A new scene object is returned on each call, with its draw-order comparer already
             // set.
             var iconSceneObject = new ProspectIconsSceneObject(game);
             iconSceneObject.IconDrawOrderComparer  = new IconComparer(new List<IEnumerable<int>>{new[] { 0, 10 }});

             return iconSceneObject;
         }
    }
}
