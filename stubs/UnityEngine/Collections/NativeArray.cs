// Stand-in for Unity.Collections.NativeArray<T> (Unity engine): a struct over a managed array.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private T[] _array;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            _array = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            _array = (T[])array.Clone();
        }

        internal NativeArray(T[] array)
        {
            _array = array;
        }

        public int Length => _array?.Length ?? 0;
        public bool IsCreated => _array != null;

        public T this[int index]
        {
            get => _array[index];
            set => _array[index] = value;
        }

        public void CopyTo(T[] array) => Array.Copy(_array, array, Math.Min(_array.Length, array.Length));

        public void CopyFrom(T[] array) => Array.Copy(array, _array, Math.Min(_array.Length, array.Length));

        public T[] ToArray() => (T[])_array.Clone();

        public void Dispose() => _array = null;

        public IEnumerator<T> GetEnumerator() => ((IEnumerable<T>)(_array ?? new T[0])).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
