/*
 * Binds settings properties to the secure key-value store through PropertyProvider's caching and
 * write-back.
 */
using Core.Settings;

namespace BRITEVEX.Shared.Settings
{
	public class ApplicationSecureSettingsProvider : PropertyProvider
	{
		public ApplicationSecureSettingsProvider(ISecureKeyValueStorage storage) : base(storage)
		{
		}
	}
}
