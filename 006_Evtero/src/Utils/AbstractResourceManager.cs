/*
 * Caches disposable resources keyed by a description and creates each one on demand through the
 * subclass's CreateResource, so later requests get the cached instance. GetResource first looks in
 * the dictionary under a read lock. On a miss it hands creation to the injected marshaller, and
 * the lambda adds the new resource under a write lock. Disposing the manager disposes every cached
 * resource.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Evtero.Utils {
    public abstract class AbstractResourceManager<TResource, TDescription> : Disposable where TResource : class, IDisposable {
        protected AbstractResourceManager(IMarshaller marshaller, IEqualityComparer<TDescription> comparer) {
            _marshaller = marshaller;
            _readWriteLock = new ReaderWriterLockSlim(LockRecursionPolicy.NoRecursion);
            // The comparer decides which descriptions count as the same key, so equal descriptions
            // share one resource.
            Resources = new Dictionary<TDescription, TResource>(comparer);
        }

        public TResource GetResource(TDescription description) {
            TResource res;
            _readWriteLock.EnterReadLock();
            Resources.TryGetValue(description, out res);
            _readWriteLock.ExitReadLock();
            // A null from the lookup means a miss; the method returns whatever res holds once
            // Marshal returns.
            if(res == null)
                _marshaller.Marshal(() => {
                                        res = CreateResource(description);
                                        // If CreateResource returns null, nothing is cached and
                                        // null is returned.
                                        if(res != null) {
                                            TResource duplicate = null;
                                            _readWriteLock.EnterWriteLock();
                                            try {
                                                TResource existing;
                                                // Another call may have stored a resource for the
                                                // same description after the read lock was released.
                                                // In that case the cached one wins, and the freshly
                                                // created one is disposed after the lock is left.
                                                if(Resources.TryGetValue(description, out existing)) {
                                                    duplicate = res;
                                                    res = existing;
                                                } else
                                                    Resources.Add(description, res);
                                            } finally {
                                                _readWriteLock.ExitWriteLock();
                                            }
                                            if(duplicate != null)
                                                duplicate.Dispose();
                                        }
                                    });

            return res;
        }

        protected override void Dispose(bool disposing) {
            // The cached resources are disposed only on explicit disposal.
            if(disposing)
                foreach(var resource in Resources.Values) {
                    resource.Dispose();
                }
        }

        protected abstract TResource CreateResource(TDescription description);

        protected readonly Dictionary<TDescription, TResource> Resources;
        private readonly IMarshaller _marshaller;
        private readonly ReaderWriterLockSlim _readWriteLock;
    }
}
