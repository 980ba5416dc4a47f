namespace Facebook.Common.DTO
{
	// Do not remove properties below. They are used in reflection
	// FriendDto is used as an template type/subtype for FriendsResponse.data array
	public class FriendDto
	{
		/// <summary>
		/// Field names match the response keys exactly, so renaming them breaks deserialization.
		/// </summary>
		public string first_name;
		public string last_name;
		public string name;
		public string id;
		public bool installed;
		/// <summary>
		/// Wrapped picture object; its data holds the image url.
		/// </summary>
		public DataWrapperDto<PictureDataDto> picture;
	}

	// Do not remove properties below. They are used in reflection
	// PictureDataDto is used as an template type/subtype for FriendDto.picture.data array
	public class PictureDataDto
	{
		public string url;
	}
}
