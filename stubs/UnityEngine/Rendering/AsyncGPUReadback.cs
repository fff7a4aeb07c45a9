// Stand-in for UnityEngine.Rendering.AsyncGPUReadback (Unity engine): a request is done at once and returns the compute buffer's kept bytes.
using System;
using System.Runtime.InteropServices;
using Unity.Collections;

namespace UnityEngine.Rendering
{
    public struct AsyncGPUReadbackRequest
    {
        private readonly byte[] _data;

        internal AsyncGPUReadbackRequest(byte[] data, bool hasError)
        {
            _data = data ?? new byte[0];
            this.hasError = hasError;
        }

        public bool hasError { get; }

        public NativeArray<T> GetData<T>(int layer = 0) where T : struct
        {
            var bytes = _data ?? new byte[0];
            int size = Marshal.SizeOf<T>();
            var result = new T[size > 0 ? bytes.Length / size : 0];
            bytes.AsSpan(0, result.Length * size).CopyTo(MemoryMarshal.AsBytes(result.AsSpan()));
            return new NativeArray<T>(result);
        }
    }

    public static class AsyncGPUReadback
    {
        public static AsyncGPUReadbackRequest Request(ComputeBuffer src, Action<AsyncGPUReadbackRequest> callback = null)
        {
            var request = src != null && src.IsValid()
                ? new AsyncGPUReadbackRequest(src.GetBytes(), false)
                : new AsyncGPUReadbackRequest(null, true);
            callback?.Invoke(request);
            return request;
        }
    }
}
