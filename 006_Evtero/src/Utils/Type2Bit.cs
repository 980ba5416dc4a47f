/*
 * Gives each registered type its own single-bit ulong mask, assigned in registration order, so
 * sets of types can be combined and tested with bitwise operations. All access to the map is
 * locked, and a shared Default instance is provided. GetBitType only looks types up and throws for
 * unregistered ones, while RegisterType returns the existing mask for a type already present.
 */
namespace Evtero.Utils {
    public class Type2Bit {
        public static readonly Type2Bit Default = new Type2Bit();
        private readonly System.Collections.Generic.Dictionary<System.Type, ulong> _dictionary = new System.Collections.Generic.Dictionary<System.Type, ulong>();
        private int _currentBit;

        /// <summary>
        /// The number of bits handed out so far, which is also the bit index the next new type will
        /// receive.
        /// </summary>
        public int LastFreeBit
        {
            get
            {
                return _currentBit;
            }
        }

        public ulong GetBitType<T>()
        {
            return this.GetBitType(typeof(T));
        }

        public ulong GetBitType(System.Type type)
        {
            ulong result;
            lock (this._dictionary)
            {
                if (!this._dictionary.TryGetValue(type, out result))
                {
                    throw new System.InvalidOperationException("bit type not registered");
                }
            }
            return result;
        }

        public ulong RegisterType<T>()
        {
            return this.RegisterType(typeof(T));
        }

        public ulong RegisterType(System.Type type)
        {
            ulong bit;
            lock (this._dictionary)
            {
                if (!this._dictionary.TryGetValue(type, out bit))
                {
                    // The shift count of a ulong is taken mod 64, so a 65th type would get bit 0
                    // again and share it with the first; registration stops at 64 types.
                    if (this._currentBit >= 64)
                    {
                        throw new System.InvalidOperationException("no free bit type left");
                    }
                    // Example: the first type gets 1, the second 2, the third 4, and the 64th gets
                    // 1uL << 63.
                    bit = 1uL << this._currentBit;
                    this._dictionary.Add(type, bit);
                    this._currentBit++;
                }
            }
            return bit;
        }
    }
}
