/*
 * Assigns each registered type a dense integer id starting at 0, in registration order.
 * RegisterType returns the existing id for a type already present, and GetIntType throws for an
 * unregistered type. The map is locked on every access, and a shared Default instance is provided.
 */
namespace Evtero.Utils {
    public class Type2Int {
        public static readonly Type2Int Default = new Type2Int();
        /// <summary>
        /// The capacity of 50 only presizes the dictionary; more types can still be added.
        /// </summary>
        private readonly System.Collections.Generic.Dictionary<System.Type, int> _dictionary = new System.Collections.Generic.Dictionary<System.Type, int>(50);
        private int _lastFreeId;

        /// <summary>
        /// Example: after three types are registered this is 3 and their ids are 0, 1 and 2, so it
        /// equals the id the next new type receives.
        /// </summary>
        public int LastFreeId
        {
            get
            {
                return _lastFreeId;
            }
        }

        public int GetIntType<T>()
        {
            return this.GetIntType(typeof(T));
        }

        public int GetIntType(System.Type type)
        {
            int result;
            lock (this._dictionary)
            {
                if (!this._dictionary.TryGetValue(type, out result))
                {
                    throw new System.InvalidOperationException("int type not registered");
                }
            }
            return result;
        }

        public int RegisterType<T>()
        {
            return this.RegisterType(typeof(T));
        }

        public int RegisterType(System.Type type)
        {
            int id;
            lock (this._dictionary)
            {
                if (!this._dictionary.TryGetValue(type, out id))
                {
                    id = this._lastFreeId;
                    this._dictionary.Add(type, id);
                    this._lastFreeId++;
                }
            }
            return id;
        }
    }
}
