/*
 * Game1006 replaces the anticipation sounds with three scene sounds looked up by id in the root
 * scene. When the first one is not found, it falls back to the base set.
 */
using SOLMETOR.Areas.Machine.Components;
using SOLMETOR.Areas.Machine.Reels;
using SOLMETOR.UI;
using Evtero;
using Evtero.Actions.Interval;
using Evtero.Scene.V2;
using ReelsEngine;
using ReelsEngine.BaseGame;
using ReelsEngine.BaseGame.ReelNetAPI;
using SF.Common;
using BRITEVEX.Machines;
using BRITEVEX.Machines.Networking.Model;
using BRITEVEX.Shared;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;
using BRITEVEX.Shared.Common.Views.Overlays;
using BRITEVEX.Shared.Settings;
using SOLMETOR.Areas.MachineScreen;
using Evtero.Events;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1006 {
    class TrippleSweetsReelSoundModelComponent : ReelSoundModelComponent {
        protected override SoundPlayerSceneObject[] GetAnticipatorSounds( SceneObject soundScene ) {
            var result = new SoundPlayerSceneObject[3];
            result[0] = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>( "Bonushit1" );
            result[1] = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>( "Bonushit2" );
            result[2] = GameEnvironment.RootScene.FindById<SoundPlayerSceneObject>( "Intro" );
            // Only the first lookup decides whether to fall back. The second and third entries are
            // returned as they were found.
            if ( result[0] == null ) return base.GetAnticipatorSounds( soundScene );
            return result;
        }
    }

}
