// Stand-in for UnityEngine.ComputeShader and ComputeBuffer (Unity engine): a shader takes the values bound to it and dispatches nothing; a buffer keeps the bytes it is given.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public enum ComputeBufferType
    {
        Default = 0
    }

    public class ComputeShader : Object
    {
        private readonly List<string> _kernels = new List<string>();

        /// <summary>Kernel index by name; kernels are numbered in the order they are first asked for.</summary>
        public int FindKernel(string name)
        {
            int index = _kernels.IndexOf(name);
            if (index < 0)
            {
                _kernels.Add(name);
                index = _kernels.Count - 1;
            }
            return index;
        }

        public void SetInt(string name, int val)
        {
        }

        public void SetFloat(string name, float val)
        {
        }

        public void SetVector(string name, Vector4 val)
        {
        }

        public void SetTexture(int kernelIndex, string name, Texture texture)
        {
        }

        public void SetBuffer(int kernelIndex, string name, ComputeBuffer buffer)
        {
        }

        public void Dispatch(int kernelIndex, int threadGroupsX, int threadGroupsY, int threadGroupsZ)
        {
        }
    }

    public class ComputeBuffer : IDisposable
    {
        private byte[] _data;

        public ComputeBuffer(int count, int stride) : this(count, stride, ComputeBufferType.Default)
        {
        }

        public ComputeBuffer(int count, int stride, ComputeBufferType type)
        {
            if (count <= 0 || stride <= 0)
            {
                throw new ArgumentException("ComputeBuffer count and stride must be positive");
            }
            this.stride = stride;
            _data = new byte[count * stride];
        }

        public int stride { get; }

        public bool IsValid() => _data != null;

        public void SetData(Array data) => SetData(data, 0, 0, data.Length);

        public void SetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            CheckValid();
            int elementSize = Marshal.SizeOf(data.GetType().GetElementType());
            Copy(data, managedBufferStartIndex * elementSize, computeBufferStartIndex * stride, count * elementSize, toBuffer: true);
        }

        public void GetData(Array data) => GetData(data, 0, 0, data.Length);

        public void GetData(Array data, int managedBufferStartIndex, int computeBufferStartIndex, int count)
        {
            CheckValid();
            int elementSize = Marshal.SizeOf(data.GetType().GetElementType());
            Copy(data, managedBufferStartIndex * elementSize, computeBufferStartIndex * stride, count * elementSize, toBuffer: false);
        }

        /// <summary>A copy of the buffer's bytes, for readbacks.</summary>
        internal byte[] GetBytes()
        {
            CheckValid();
            return (byte[])_data.Clone();
        }

        private void Copy(Array managed, int managedByteOffset, int bufferByteOffset, int byteCount, bool toBuffer)
        {
            int length = Math.Min(byteCount, _data.Length - bufferByteOffset);
            if (length <= 0)
            {
                return;
            }
            GCHandle handle = GCHandle.Alloc(managed, GCHandleType.Pinned);
            try
            {
                IntPtr start = handle.AddrOfPinnedObject() + managedByteOffset;
                if (toBuffer)
                {
                    Marshal.Copy(start, _data, bufferByteOffset, length);
                }
                else
                {
                    Marshal.Copy(_data, bufferByteOffset, start, length);
                }
            }
            finally
            {
                handle.Free();
            }
        }

        private void CheckValid()
        {
            if (_data == null)
            {
                throw new ObjectDisposedException(nameof(ComputeBuffer), "The compute buffer has been released.");
            }
        }

        public void Release() => _data = null;

        public void Dispose() => Release();

        // Compared with == null in the game; a released buffer stays a live C# object, as in Unity.
    }
}
