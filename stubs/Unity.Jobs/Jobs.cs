// Stand-in for Unity.Jobs: a parallel-for job runs its indices one after another, in place, on the calling thread, so a
// handle is always complete.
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
        public static JobHandle Schedule<T>(this T jobData, int arrayLength, int innerloopBatchCount) where T : struct, IJobParallelFor
        {
            for (var i = 0; i < arrayLength; i++) jobData.Execute(i);
            return new JobHandle();
        }
    }
}
