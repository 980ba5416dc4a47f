namespace BRITEVEX.Shared.LevelUp
{

/// <summary>
/// object transporting level up reward details to <see cref="LevelUpPopup"/>.
/// </summary>
public class LevelUpPopupInfo
{
	/// <summary>
	/// Amounts are doubles and are shown through ToCommaSeparatedString.
	/// </summary>
	public double MaxBet;

	public double SpecialBonus;

	public double MaxMegaBonus;

	public double CoinsGift;

	public long Level;

	public bool HideShareCheckbox;

    public double TrsPoints;
}

}
