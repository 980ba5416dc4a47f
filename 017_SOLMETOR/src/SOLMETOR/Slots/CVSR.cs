namespace SOLMETOR.Slots
{
    /// <summary>
    /// Names of the bonus content: the content manager in the game's map and the scene it holds.
    /// </summary>
    public static class CVSR
    {
        public const string manager_bonus = BRITEVEX.Machines.GameStruct.Bonus;
        public const string object_sceneBonus = "sceneBonus.object";
    }
}
