// Stand-in for UnityEngine.InputSystem.Utilities.ReadOnlyArray<T> (Unity Input System): a read-only view of an array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] _array;
        private readonly int _length;

        /// <summary>
        /// Unity's ReadOnlyArray also has a constructor taking a start index and a length; this
        /// stub always views the whole array.
        /// </summary>
        public ReadOnlyArray(TValue[] array)
        {
            _array = array;
            _length = array?.Length ?? 0;
        }

        public int Count => _length;

        public TValue this[int index]
        {
            get
            {
                if (index < 0 || index >= _length)
                {
                    throw new ArgumentOutOfRangeException(nameof(index), $"Index {index} is out of range of a ReadOnlyArray of {_length} elements");
                }
                return _array[index];
            }
        }

        public Enumerator GetEnumerator()
        {
            return new Enumerator(_array, _length);
        }

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public struct Enumerator : IEnumerator<TValue>
        {
            private readonly TValue[] _array;
            private readonly int _end;
            private int _index;

            internal Enumerator(TValue[] array, int length)
            {
                _array = array;
                _end = length;
                _index = -1;
            }

            public bool MoveNext()
            {
                if (_index < _end)
                {
                    _index++;
                }
                return _index < _end;
            }

            public void Reset()
            {
                _index = -1;
            }

            public TValue Current => _array[_index];

            object IEnumerator.Current => Current;

            public void Dispose()
            {
            }
        }
    }
}
