namespace SOLMETOR.Areas.RateUs
{
	/// <summary>
	/// The first five members are the stars in order; MiddleMark is the highest low rating and
	/// HighMark the highest star.
	/// </summary>
	public enum RateUsResult
	{
		OneStar,
		TwoStars,
		MiddleMark,
		FourStars,
		HighMark,
		Close,
		None
	}
}
