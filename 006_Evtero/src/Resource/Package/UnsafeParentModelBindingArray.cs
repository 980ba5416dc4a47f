/*
 * Gives typed read-only views over section arrays of binding records: parent model, light node,
 * light map node, layout element and layout content bindings. Each class reinterprets the
 * UnsafeArray's raw pointer as its element type and passes the count to the base class. Its
 * indexer returns a copy of element i with no range check of its own, so i must stay below
 * ElementsCount. The element type must match the struct that the fetcher used for ElementSize.
 */
using Evtero.Utils;

namespace Evtero.Resource.Package
{
    public class UnsafeParentModelBindingArray : BaseUnsafeArray
    {
        private readonly unsafe ParentModelBindingData* _pointer;

        public unsafe UnsafeParentModelBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (ParentModelBindingData*)unsafeArray.Pointer;
        }

        public unsafe ParentModelBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }

    /// <summary>
    /// Despite the class name, this view reads LightNodeBindingData, matching what SectionFetcher
    /// stores for LightNodeBindingSection.
    /// </summary>
    public class UnsafeLightModelBindingArray : BaseUnsafeArray
    {
        private readonly unsafe LightNodeBindingData* _pointer;

        public unsafe UnsafeLightModelBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (LightNodeBindingData*)unsafeArray.Pointer;
        }

        public unsafe LightNodeBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
    
    /// <summary>
    /// Reads LightMapNodeBindingData, matching the LightMapNodeBindingSection fetcher.
    /// </summary>
    public class UnsafeLightMapBindingArray : BaseUnsafeArray
    {
        private readonly unsafe LightMapNodeBindingData* _pointer;

        public unsafe UnsafeLightMapBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (LightMapNodeBindingData*)unsafeArray.Pointer;
        }

        public unsafe LightMapNodeBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }

    /// <summary>
    /// Reads LayoutElementBindingData, matching the LayoutElementBindingSection fetcher.
    /// </summary>
    public class UnsafeLayoutElementBindingArray : BaseUnsafeArray
    {
        private readonly unsafe LayoutElementBindingData* _pointer;

        public unsafe UnsafeLayoutElementBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (LayoutElementBindingData*)unsafeArray.Pointer;
        }

        public unsafe LayoutElementBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }

    /// <summary>
    /// Reads LayoutContentBindingData, matching the LayoutContentBindingSection fetcher.
    /// </summary>
    public class UnsafeLayoutContentBindingArray : BaseUnsafeArray
    {
        private readonly unsafe LayoutContentBindingData* _pointer;

        public unsafe UnsafeLayoutContentBindingArray(UnsafeArray unsafeArray)
            : base(unsafeArray.ElementsCount)
        {
            _pointer = (LayoutContentBindingData*)unsafeArray.Pointer;
        }

        public unsafe LayoutContentBindingData this[int i]
        {
            get
            {
                return _pointer[i];
            }
        }
    }
}
