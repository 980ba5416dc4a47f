/*
 * Process-wide holder for the storage provider; Provider is null until Initialize, and a later
 * Initialize replaces it.
 */
namespace Core.Storage
{
    public static class XFileStorage
    {
        private static IStorage _provider;

        public static void Initialize(IStorage provider)
        {
            _provider = provider;
        }

        public static IStorage Provider
        {
            get { return _provider; }
        }
    }
}
