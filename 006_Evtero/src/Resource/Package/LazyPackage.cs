/*
 * Wraps a Package built on demand: the creator runs on the first ReadResource or GetEntries call,
 * and later calls reuse that package.
 */
using System;
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class LazyPackage : Package
    {
        private readonly Lazy<Package> _lazy;

        public LazyPackage(Func<Package> creator)
        {
            _lazy = new Lazy<Package>(creator);
        }

        protected override void Dispose(bool disposing)
        {
            // Checking IsValueCreated keeps Dispose from running the creator only to dispose a
            // package that was never used.
            if (disposing && _lazy.IsValueCreated)
                _lazy.Value.Dispose();
        }

        public override object ReadResource(Type type, string name)
        {
            return _lazy.Value.ReadResource(type, name);
        }

        public override string[] GetEntries(Type type)
        {
            return _lazy.Value.GetEntries(type);
        }
    }
}
