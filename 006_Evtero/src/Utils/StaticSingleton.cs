/*
 * Caches one shared empty array per element type and one default-constructed instance per type T.
 */
namespace Evtero.Utils {
    public static class EmptyArray<T> {
        public static readonly T[] Instance = new T[0];
    }

    public static class StaticSingleton<T> where T : new() {
        public static readonly T Instance = new T();
    }
}
