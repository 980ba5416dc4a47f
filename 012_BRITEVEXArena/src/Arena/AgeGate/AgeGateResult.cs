/*
 * Two outcomes of an age check: AccessGranted is 0 and AccessDenied is 1.
 */
namespace BRITEVEX.Arena.Arena.AgeGate
{
    public enum AgeGateResult : int
    {
        AccessGranted,
        AccessDenied
    }
}
