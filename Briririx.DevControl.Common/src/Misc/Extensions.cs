/*
 * Holds small extension helpers: UTF-8 conversion through one shared encoder, a task wrapper that
 * drops cancellation, and a linked cancellation source with a time limit.
 */
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Briririx.DevControl.Common.Misc
{
    public static class Extensions
    {
        private static readonly Encoding EncodingUtf8 = Encoding.UTF8;

        public static bool IsNullOrEmpty(this string str)
        {
            return string.IsNullOrEmpty(str);
        }

        public static byte[] GetBytesUtf8(this string str)
        {
            return EncodingUtf8.GetBytes(str);
        }

        public static string ToStringFromUtf8(this byte[] bytes)
        {
            return EncodingUtf8.GetString(bytes);
        }

        /// <summary>
        /// Swallows only cancellation: the returned task completes when the original one succeeds or
        /// is cancelled, and faults with the original exception.
        /// </summary>
        public static Task IgnoreCancellation(this Task task)
        {
            // GetAwaiter().GetResult() rethrows the original exception rather than an
            // AggregateException, and a cancelled antecedent falls through without throwing.
            return task.ContinueWith(t => { if (t.IsFaulted) t.GetAwaiter().GetResult(); });
        }

        /// <summary>
        /// The returned source cancels when the parent does or after timeout milliseconds. The
        /// caller owns it and disposes it to release the link and timer.
        /// </summary>
        public static CancellationTokenSource SetTimeout(this CancellationToken parent, int timeout) {
            var timeoutCts = CancellationTokenSource.CreateLinkedTokenSource(parent);
            timeoutCts.CancelAfter(timeout);
            return timeoutCts;
        }
    }
}
