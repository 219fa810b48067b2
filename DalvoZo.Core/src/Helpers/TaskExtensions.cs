/*
 * Adds tuple awaiters so callers can write var (a, b) = await (t1, t2) and receive every result
 * together. Both overloads hand their tasks to a private helper that waits on all of them with
 * Task.WhenAll. The helper then packs their Result values into a tuple.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace DalvoZo.Core.Helpers
{
    public static class TaskExtensions
    {
        public static TaskAwaiter<(T1, T2)> GetAwaiter<T1, T2>(this (Task<T1>, Task<T2>) tasks)
        {
            return WhenAllAsync(tasks.Item1, tasks.Item2).GetAwaiter();
        }

        public static TaskAwaiter<(T1, T2, T3)> GetAwaiter<T1, T2, T3>(this (Task<T1>, Task<T2>, Task<T3>) tasks)
        {
            return WhenAllAsync(tasks.Item1, tasks.Item2, tasks.Item3).GetAwaiter();
        }

        private static async Task<(T1, T2)> WhenAllAsync<T1, T2>(Task<T1> task1, Task<T2> task2)
        {
            // If any task faults, this await rethrows and no tuple is produced.
            await Task.WhenAll(task1, task2).ConfigureAwait(false);

            // Result does not block here, because WhenAll has already completed every task.
            return (task1.Result, task2.Result);
        }

        private static async Task<(T1, T2, T3)> WhenAllAsync<T1, T2, T3>(Task<T1> task1, Task<T2> task2, Task<T3> task3)
        {
            await Task.WhenAll(task1, task2, task3).ConfigureAwait(false);

            return (task1.Result, task2.Result, task3.Result);
        }
    }
}
