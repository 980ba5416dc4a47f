/*
 * Uses the root scene's BonusIntroSound stream as the welcome sound and stops it each time the
 * state machine enters MakeRequest.
 */
using SOLMETOR.Areas.Machine.Components;
using Evtero.Scene.V2;

namespace SOLMETOR.Areas.MachineScreen.Slots.Game1027
{
    internal class RumbleReelsWelcomeSoundComponent : WelcomeSoundComponent
    {
        protected override StreamingSceneObject GetWelcomeSound()
        {
            return GameEnvironment.RootScene.FindById<StreamingSceneObject>("BonusIntroSound");
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            StateMachine.MakeRequest.Entered += () => GetWelcomeSound().Stop();
        }
    }
}
