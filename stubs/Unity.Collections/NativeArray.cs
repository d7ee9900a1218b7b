// Stand-in for Unity.Collections: a NativeArray is a plain managed array shared by every copy of the struct
// (as the native buffer is), so a job's writes are seen by its owner.
using System;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    public struct NativeArray<T> : IDisposable where T : struct
    {
        T[] items;

        public NativeArray(int length, Allocator allocator) { items = new T[length]; }

        public int Length { get { return items.Length; } }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public void Dispose() { items = null; }
    }
}
