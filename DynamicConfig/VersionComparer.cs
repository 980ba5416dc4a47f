using System;

namespace DynamicConfig
{
    public abstract class VersionComparer
    {
        /// <summary>
        /// Compares only the components both versions state, so 1.2 equals 1.2.5.
        /// </summary>
        public static readonly VersionComparer Weak = new WeakVersionComparer();

        public abstract int Compare(Version x, Version y);

        private class WeakVersionComparer : VersionComparer
        {
            public override int Compare(Version x, Version y)
            {
                var result = x.Major.CompareTo(y.Major);
                if (result == 0)
                {
                    result = x.Minor.CompareTo(y.Minor);
                }
                if (result == 0 && x.Build >= 0 && y.Build >= 0)
                {
                    result = x.Build.CompareTo(y.Build);
                }
                if (result == 0 && x.Revision >= 0 && y.Revision >= 0)
                {
                    result = x.Revision.CompareTo(y.Revision);
                }
                return result;
            }
        }
    }
}
