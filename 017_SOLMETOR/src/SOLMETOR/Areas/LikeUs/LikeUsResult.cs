namespace SOLMETOR.Areas.LikeUs
{
	public enum LikeUsResult
	{
		None,
		Close,
		Like,
		AlreadyLiked
	}
}
