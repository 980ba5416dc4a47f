/*
 * Holds the remote-assets event stream: code pushes a package identifier into
 * RemoteAssetsPackageInitialized, and subscribers read it through
 * RemoteAssetsPackageInitializedReplay, which the base class's CreateConnectedReplay builds from
 * that same subject.
 */
using System;
using System.Reactive;
using System.Reactive.Subjects;

using BRITEVEX.Shared.Analytics;
using BRITEVEX.Shared.Assets.Model;
using BRITEVEX.Shared.Common;
using BRITEVEX.Shared.Common.Model;

namespace BRITEVEX.Shared.Assets
{
    public class RemoteAssetsEventAggregator : EventAggregatorBase
    {
        #region Remote Assets Package
        
        public readonly ISubject<string> RemoteAssetsPackageInitialized = new Subject<string>();
        public readonly IObservable<string> RemoteAssetsPackageInitializedReplay;

        public RemoteAssetsEventAggregator()
        {
            RemoteAssetsPackageInitializedReplay = CreateConnectedReplay(RemoteAssetsPackageInitialized);
        }

        #endregion
    }
}
