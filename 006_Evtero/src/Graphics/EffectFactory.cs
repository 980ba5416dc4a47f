/*
 * Builds the effect object that serves a requested set of interface bits. Each registered creator
 * pairs a factory delegate with the mask it can serve and sits in a bucket indexed by that mask's
 * bit count. A lookup walks the buckets upward from the request's own bit count and returns the
 * first creator whose mask contains every requested bit. The creator covering the fewest
 * interfaces therefore wins, and within one bucket the earliest registered wins. The constructor
 * registers the built-in effects, and ComposeEffect widens an existing effect's mask before
 * repeating the lookup.
 */
using System.Collections.Generic;
using Evtero.Utils;
namespace Evtero.Graphics
{
    /// <summary>
    /// Pairs a factory delegate with the interface mask that delegate can serve.
    /// </summary>
    internal class EffectCreator
    {
        private readonly int _typesMask;
        private readonly System.Func<RenderSupport, int, Effect> _func;

        public EffectCreator(System.Func<RenderSupport, int, Effect> func, int typesMask)
        {
            _typesMask = typesMask;
            _func = func;
        }

        /// <summary>
        /// Passes the requested mask to the delegate, not the creator's own mask; the Joint and
        /// Joint2 lambdas forward it, so the new instance implements only the interfaces that were
        /// asked for.
        /// </summary>
        public Effect CreateEffect(RenderSupport renderSupport, int typesMask)
        {
            return _func(renderSupport, typesMask);
        }

        /// <summary>
        /// True when every requested bit is also in this creator's mask. With _typesMask 0b1011,
        /// request 0b0011 ANDs to 0b0011 (true), while request 0b0101 ANDs to 0b0001 (false).
        /// </summary>
        public bool IsSupersetOf(int typesMask)
        {
            return (this._typesMask & typesMask) == typesMask;
        }
    }
    public class EffectFactory
    {
        /// <summary>
        /// Highest bucket index that holds any creator; the upward search stops there.
        /// </summary>
        private int _maxInterfacesCount;
        /// <summary>
        /// Indexed by the bit count of each creator's mask; a slot stays null until a creator with
        /// that count registers.
        /// </summary>
        private readonly List<EffectCreator>[] _effectCreatorsCollection;
        private readonly RenderSupport _renderSupport;
        public EffectFactory(RenderSupport renderSupport)
        {
            _renderSupport = renderSupport;
            _effectCreatorsCollection = new List<EffectCreator>[EffectRegistrator.DefaultEffectRegistrator.InterfacesCount];
            // Order matters inside a bucket, because the first matching creator in registration
            // order is used. Only the Joint and Joint2 lambdas make use of the requested mask t.
            RegisterEffect((r, t) => new Brightness(r), Brightness.InterfaceMask);
            RegisterEffect((r, t) => new Saturation(r), Saturation.InterfaceMask);
            RegisterEffect((r, t) => new Contrast(r), Contrast.InterfaceMask);
            RegisterEffect((r, t) => new Hue(r), Hue.InterfaceMask);
            RegisterEffect((r, t) => new VertexColor(r), VertexColor.InterfaceMask);
            RegisterEffect((r, t) => new ColorOffset(r), ColorOffset.InterfaceMask);
            RegisterEffect((r, t) => new Mask(r), Mask.InterfaceMask);
            RegisterEffect((r, t) => new MultiMask(r), MultiMask.InterfaceMask);
            RegisterEffect((r, t) => new YuvConversion(r), YuvConversion.InterfaceMask);
            RegisterEffect((r, t) => new MultiTexture(r), MultiTexture.InterfaceMask);
            RegisterEffect((r, t) => new Joint(r, t), Joint.InterfaceMask);
            RegisterEffect((r, t) => new Joint2(r, t), Joint2.InterfaceMask);
        }

        public void RegisterEffect(System.Func<RenderSupport, int, Effect> func, int typesMask)
        {
            // A mask with no bits lands in bucket 0, which CreateEffect never visits.
            var bitsCount = MathHelper.BitsCount(typesMask);
            var collection = _effectCreatorsCollection[bitsCount];
            if (collection == null)
            {
                collection = new List<EffectCreator>();
                _effectCreatorsCollection[bitsCount] = collection;
                if (_maxInterfacesCount < bitsCount)
                {
                    _maxInterfacesCount = bitsCount;
                }
            }
            collection.Add(new EffectCreator(func, typesMask));
        }

        public Effect CreateEffect(int typeMask)
        {
            if (typeMask != 0)
            {
                var bitsCount = MathHelper.BitsCount(typeMask);
                if (bitsCount > 0)
                {
                    // Starts at the request's own bit count because a mask with fewer bits cannot
                    // contain all requested bits. Example: creators with masks 0b0111 and 0b1111
                    // both cover request 0b0011, but bucket 3 is visited before bucket 4, so the
                    // 0b0111 creator is used.
                    for (; bitsCount <= _maxInterfacesCount; ++bitsCount)
                    {
                        var effectConstructors = _effectCreatorsCollection[bitsCount];
                        if (effectConstructors != null)
                        {
                            for (int i = 0; i < effectConstructors.Count; i++)
                            {
                                var ctr = effectConstructors[i];
                                if (ctr.IsSupersetOf(typeMask))
                                    return ctr.CreateEffect(_renderSupport, typeMask);
                            }
                        }
                    }
                }
            }

            // Reached for a zero mask, or when no registered mask contains all requested bits.
            return null;
        }

        /// <summary>
        /// The given effect is not changed. A new instance is built for the union of its interfaces
        /// and typeMask, or null is returned if that union is zero or no creator covers it.
        /// </summary>
        public Effect ComposeEffect(Effect effect, int typeMask)
        {
            if (effect != null)
                typeMask |= effect.ImplementedInterfacesMask;
            if (typeMask != 0)
                return CreateEffect(typeMask);
            return null;
        }
    }
}
