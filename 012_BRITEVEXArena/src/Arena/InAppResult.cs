namespace BRITEVEX.Arena.Arena
{
    /// <summary>
    /// What the in-app message asks for when it closes: a machine to open, free spins to collect,
    /// or nothing (Default).
    /// </summary>
    public class InAppResult
    {
        public static readonly InAppResult Default = new InAppResult();

        public InAppResultType Type;

        public int GameId;

        public int FreeSpinsAmount;
    }
}
