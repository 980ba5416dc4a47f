namespace UI.Lobby
{
	/// <summary>
	/// What a tap on a lobby poster does: a plain poster reports its message, a featured game opens
	/// the game named by the poster.
	/// </summary>
	public enum PosterType
	{
		Poster,
		FeaturedGame
	}
}
