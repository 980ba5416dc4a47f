/*
 * Builds typed resources by path; TryBuild reports success as a boolean.
 */
using System;

namespace BRITEVEX.Machines.Resources
{
	public interface IResourceBuilder : IDisposable
	{
		void Build<T>(String path);

		Boolean TryBuild<T>(String path);
	}
}
