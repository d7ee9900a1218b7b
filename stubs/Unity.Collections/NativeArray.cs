// Stand-in for Unity.Collections: a NativeArray is a plain managed array shared by every copy of the struct
// (as the native buffer is), so a job's writes are seen by its owner. It keeps its allocator, which a scheduled job checks.
using System;

namespace Unity.Collections
{
    public enum Allocator { Invalid, None, Temp, TempJob, Persistent }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class ReadOnlyAttribute : Attribute { }

    internal interface INativeContainer { Allocator Allocator { get; } }

    public struct NativeArray<T> : IDisposable, INativeContainer where T : struct
    {
        T[] items;
        Allocator allocator;

        public NativeArray(int length, Allocator allocator) { items = new T[length]; this.allocator = allocator; }

        Allocator INativeContainer.Allocator { get { return allocator; } }

        public int Length { get { return items.Length; } }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        /// <summary>
        /// Only this copy loses its buffer and other copies still reach it, while Unity invalidates
        /// every copy.
        /// </summary>
        public void Dispose() { items = null; }
    }
}
