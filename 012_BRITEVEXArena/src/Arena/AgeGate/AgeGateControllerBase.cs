using SF.Common.Controllers.Infra;

namespace BRITEVEX.Arena.Arena.AgeGate
{
    /// <summary>
    /// The age check run before login. A game that asks the player's age derives its gate from
    /// this and registers it in its place; this one asks nothing and lets the player in.
    /// </summary>
    public class AgeGateControllerBase : ControllerWithResultBase<AgeGateResult>
    {
        protected override void OnInitialize()
        {
        }

        protected override void OnStart()
        {
            Complete(AgeGateResult.AccessGranted);
        }

        protected override void OnStop()
        {
        }

        protected override void OnDispose()
        {
        }
    }
}
