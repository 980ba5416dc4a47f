/*
 * Result kinds of an in-app action; None is explicitly set to 0.
 */
namespace BRITEVEX.Arena.Arena
{
    public enum InAppResultType
    {
        None = 0,

        CollectFreeSpins,

        OpenTournamania,

        OpenMachine,

        FbInvite,

        FreeSpinAward
    }
}
