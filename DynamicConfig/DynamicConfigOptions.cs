using System;
using System.Collections.Generic;

namespace DynamicConfig
{
    /// <summary>
    /// A top-level section named after a prefix overrides the same paths of the plain sections,
    /// the first prefix winning. A top-level section named after a version (e.g. "1.2") does the
    /// same, below the prefixes, when VersionComparer finds it equal to AppVersion.
    /// </summary>
    public class DynamicConfigOptions
    {
        public IEnumerable<string> Prefixes { get; set; }

        public Version AppVersion { get; set; }

        public VersionComparer VersionComparer { get; set; }
    }
}
