/*
 * Fetches typed resources or raw streams by path, and unloads one resource or all of them,
 * optionally disposing.
 */
namespace BRITEVEX.Machines.Resources
{
	using System;
    using System.IO;

    public interface IResourceProvider
	{
		T Get<T>(String path) where T : class;

		Stream OpenStream(String path);

		void Initialize();

		void Unload<T>(String path, Boolean dispose = false) where T : class;

		void Unload(Boolean dispose = false);
	}
}
