namespace BRITEVEX.Machines.Resources
{
	/// <summary>
	/// One machine's resources: built and cached by path, read back by type and path.
	/// </summary>
	public interface IResourceManager : IResourceProvider, IResourceBuilder
	{
	}
}
