namespace Facebook.Common.DTO
{
	// Do not remove properties below. They are used in reflection
	// UserDto is used as an template type/subtype for GetMeCommand's response
	public class UserDto
	{
		public string name;
		public string last_name;
		public string first_name;
		public string id;
		public string email;
		public string gender;

		/// <summary>
		/// Only the entry count and paging are read, so entries stay untyped.
		/// </summary>
		public DataWrapperDto<object[]> friends;

		public DataWrapperDto<LikeDto[]> likes;
		/// <summary>
		/// All statuses arrive here; ToUser keeps only granted ones.
		/// </summary>
		public DataWrapperDto<PermissionDto[]> permissions;
	}

	// Do not remove properties below. They are used in reflection
	// LikeDto is used as an template type/subtype for UserDto.likes.data array
	public class LikeDto
	{
		public string id;
	}
}
