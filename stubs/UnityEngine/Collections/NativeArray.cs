// Stand-in for Unity.Collections.NativeArray<T> (Unity engine): a struct over a managed array.
using System;

namespace Unity.Collections
{
    public struct NativeArray<T> where T : struct
    {
        private readonly T[] _array;

        internal NativeArray(T[] array)
        {
            _array = array;
        }

        public void CopyTo(T[] array) => Array.Copy(_array, array, Math.Min(_array.Length, array.Length));
    }
}
