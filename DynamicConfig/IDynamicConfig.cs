using System.Collections.Generic;

namespace DynamicConfig
{
    /// <summary>
    /// The game's settings, read by "section:key" paths once Build has resolved them.
    /// </summary>
    public interface IDynamicConfig
    {
        void Build(DynamicConfigOptions options);

        /// <summary>
        /// Throws KeyNotFoundException for a missing key and InvalidCastException for a value
        /// that is not a T.
        /// </summary>
        T Get<T>(string keyPath);

        /// <summary>
        /// A missing key or a value that is not a T gives false and default(T).
        /// </summary>
        bool TryGet<T>(string keyPath, out T value);

        IEnumerable<string> AllKeys { get; }
    }
}
