/*
 * Applies pending updates to a bundle of remote resources and keeps the file store and saved
 * settings in step with them. HasUpdate and HasForceUpdate report whether any resource carries a
 * pending Update or ForceUpdate. Update then moves each pending update into its resource and saves
 * the whole list under the bundle id.
 */
namespace BRITEVEX.Shared.Machines.Logic
{
    using System.Collections.Generic;
    using System.Linq;

    using global::RemoteResources;

    public class RemoteResourceBundleUpdater : IRemoteResourceBundleUpdater<int, RemoteResource>
    {
        private readonly IRemoteResourceStorage _storage;

        private readonly IRemoteResourceSettings<int, RemoteResource> _settings;

        public RemoteResourceBundleUpdater(IRemoteResourceStorage storage, IRemoteResourceSettings<int, RemoteResource> settings)
        {
            _storage = storage;
            _settings = settings;
        }

        public bool HasUpdate(RemoteResourceBundle<int, RemoteResource> bundle)
        {
            return bundle.Resources.Any(r => r.Update != null);
        }

        public bool HasForceUpdate(RemoteResourceBundle<int, RemoteResource> bundle)
        {
            return bundle.Resources.Any(r => r.ForceUpdate != null);
        }

        public void Update(RemoteResourceBundle<int, RemoteResource> bundle)
        {
            foreach (var resource in bundle.Resources)
            {
                if (resource.Update != null)
                {
                    // The file and settings entry are removed before CopyTo, so they belong to the
                    // resource as it is now, before its fields take the update's values.
                    _storage.DeleteFile(resource.FileName);
                    _settings.Delete(resource);
                    resource.Update.CopyTo(resource);
                    // Offset goes back to 0, so the updated resource starts with no recorded
                    // progress.
                    resource.Offset = 0;
                }
            }
            // This runs even when no resource had an update, so the stored list is rewritten each
            // time.
            _settings.Set(bundle.Id, bundle.Resources);
        }
    }
}
