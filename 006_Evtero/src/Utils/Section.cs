/*
 * Keeps a list of element sizes, each with a resize mode, and maps between element indices and
 * offsets along a line made of the elements laid end to end. _count always equals the number of
 * stored entries: the Count setter grows the list with default entries or truncates it, and
 * Insert, Remove and Clear adjust both together. Reads outside the range return neutral values,
 * while writes past the end grow the list first. Offsets are found by summing sizes from the
 * start, so lookups take time proportional to the index.
 */
using System;
using System.Collections.Generic;

namespace Evtero.Utils {
    public struct SizeInfo {
        public int Size;
        public ResizeMode ResizeMode;

        public SizeInfo(int size, ResizeMode mode) {
            Size = size;
            ResizeMode = mode;
        }
    }

    public class Section {
        private readonly List<SizeInfo> _elementsSizes;
        private int _count;
        private int _defaultSize;

        public Section() {
            _count = 0;
            _elementsSizes = new List<SizeInfo>();
        }

        public void Clear() {
            // The logical count and the stored entries are both reset.
            _count = 0;
            _elementsSizes.Clear();
        }

        public ResizeMode DefaultResizeMode { get; set; }

        public ResizeMode GetResizeMode(int element) {
            // Indices outside 0..Count-1 report Fixed rather than throwing.
            var result = ResizeMode.Fixed;
            if(element >= 0 && element < _count)
                result = _elementsSizes[element].ResizeMode;
            return result;
        }

        public void SetResizeMode(int element, ResizeMode mode) {
            if(element >= 0) {
                // Writing past the end first grows the list and fills the gap with default
                // entries.
                if(element >= _count)
                    Count = element + 1;

                _elementsSizes[element] = new SizeInfo(_elementsSizes[element].Size, mode);
            }
        }

        public int Count {
            get { return _count; }
            set {
                if(value >= 0) {
                    _count = value;
                    if(_count > _elementsSizes.Count) {
                        var count = _count - _elementsSizes.Count;

                        // New entries take the defaults in effect now; later changes to
                        // DefaultSize or DefaultResizeMode do not touch them.
                        for(int i = 0; i < count; i++)
                            _elementsSizes.Add(new SizeInfo(_defaultSize, DefaultResizeMode));
                        
                        return;
                    }

                    if(_count < _elementsSizes.Count)
                        _elementsSizes.RemoveRange(_count, _elementsSizes.Count - _count);
                }
            }
        }

        public void Reset() {
            for(int i = 0; i < _count; i++)
                _elementsSizes[i] = new SizeInfo(_defaultSize, DefaultResizeMode);
        }

        public void Insert(int element, int elementsCount) {
            // element may equal Count, which appends. Each new entry is inserted at the same
            // index, so all of them land before the element that was there. Example: sizes 10, 20
            // with Insert(1, 2) give 10, d, d, 20, where d is DefaultSize.
            if(element >= 0 && element <= _count)
                for(int i = 0; i < elementsCount; i++) {
                    var sizeInfo = new SizeInfo(_defaultSize, DefaultResizeMode);
                    _elementsSizes.Insert(element, sizeInfo);
                    _count++;
                }
        }

        public void Remove(int element, int elementsCount) {
            if(element >= 0 && element < _count) {
                // A range running past the end is cut to stop at the last element.
                if(element + elementsCount > _count)
                    elementsCount = _count - element;

                _elementsSizes.RemoveRange(element, elementsCount);
                _count -= elementsCount;
            }
        }

        public int GetSize(int element) {
            var result = 0;
            if(element >= 0 && element < _count)
                result = _elementsSizes[element].Size;
            return result;
        }

        public void SetSize(int element, int size) {
            if(element >= 0) {
                if(element >= _count)
                    Count = element + 1;
                _elementsSizes[element] = new SizeInfo(size, _elementsSizes[element].ResizeMode);
            }
        }

        public int DefaultSize {
            get { return _defaultSize; }
            set {
                // Zero and negative sizes are ignored, so the default stays 0 until a positive
                // size is set.
                if(value > 0)
                    _defaultSize = value;
            }
        }

        public int Element(int offset) {
            if(offset < 0 || _count < 1)
                return -1;

            var nextOffset = 0;
            for(int i = 0; i < _count; i++) {
                var info = _elementsSizes[i];
                var size = info.Size;
                // Both bounds are inclusive, so an offset on the boundary between two elements
                // belongs to the earlier one. Example: sizes 10 and 20 map offset 10 to element 0
                // and offset 11 to element 1, and offset 31, past the end, returns Count, which is
                // 2.
                if(nextOffset <= offset && nextOffset + size >= offset)
                    return i;
                nextOffset += size;
            }

            return _count;
        }

        public int Offset(int element) {
            // Returns the sum of the sizes before element, so element 0 starts at 0; an
            // out-of-range element gives -1.
            var result = -1;
            if(element >= 0 && element < _count) {
                var offset = 0;
                for(int i = 0; i < element; i++) {
                    var info = _elementsSizes[i];
                    offset += info.Size;
                }

                result = offset;
            }

            return result;
        }

        /// <summary>
        /// The sum of all sizes, equal to Offset plus GetSize of the last element.
        /// </summary>
        public int Length() {
            var length = 0;
            for(int i = 0; i < _count; i++) {
                var info = _elementsSizes[i];
                length += info.Size;
            }
            return length;
        }
    }
}
