// Stand-in for Unity.Jobs: a parallel-for job runs its indices one after another, in place, on the calling thread, so a
// handle is always complete. As Unity's job safety checks do, scheduling refuses a job that holds Temp memory.
using System;
using System.Reflection;
using Unity.Collections;

namespace Unity.Jobs
{
    public interface IJobParallelFor
    {
        void Execute(int index);
    }

    public struct JobHandle
    {
        public void Complete() { }
    }

    public static class IJobParallelForExtensions
    {
        // A job type's fields, read once: Schedule runs every frame.
        static class JobFields<T>
        {
            internal static readonly FieldInfo[] All = typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        /// <summary>
        /// innerloopBatchCount is ignored here, while Unity uses it to split the indices into
        /// batches.
        /// </summary>
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount) where T : struct, IJobParallelFor
        {
            foreach (var field in JobFields<T>.All)
                if (field.GetValue(jobData) is INativeContainer container && container.Allocator == Allocator.Temp)
                    throw new InvalidOperationException(typeof(T).Name + "." + field.Name + " is Temp memory, which a scheduled job may not use (allocate it with TempJob)");
            for (var i = 0; i < arrayLength; i++) jobData.Execute(i);
            return new JobHandle();
        }
    }
}
