namespace Core.Settings
{
	/// <summary>
	/// Typed settings store whose values are kept encrypted.
	/// </summary>
	public interface ISecureKeyValueStorage : IKeyValueStorage
	{
	}
}
