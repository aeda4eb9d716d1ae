/*
 * Offers two ways to run code without the current SynchronizationContext. Enter clears it for a
 * using block, and awaiting SynchronizationContextRemover runs the rest of an async method with no
 * context.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

namespace Briririx.DevControl.Common.Misc
{
    public static class NoSyncContext
    {
        public static Disposable Enter()
        {
            var origContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(null);
            // Dispose sets the context on whichever thread calls it, so the original is restored
            // only when Dispose runs on the thread that called Enter.
            return new Disposable(origContext);
        }

        public struct Disposable : IDisposable
        {
            private readonly SynchronizationContext _synchronizationContext;

            public Disposable(SynchronizationContext synchronizationContext)
            {
                _synchronizationContext = synchronizationContext;
            }

            public void Dispose()
            {
                SynchronizationContext.SetSynchronizationContext(_synchronizationContext);
            }
        }
    }

    // Awaitable that ignores current SynchronizationContext.
    // Based on http://stackoverflow.com/questions/23482369/discard-synchronizationcontext-continuation
    public struct SynchronizationContextRemover : INotifyCompletion
    {
        public bool IsCompleted
        {
            // When there is already no context, await continues inline and skips OnCompleted.
            get { return SynchronizationContext.Current == null; }
        }

        public void OnCompleted(Action continuation)
        {
            var prevContext = SynchronizationContext.Current;
            try
            {
                SynchronizationContext.SetSynchronizationContext(null);
                // The continuation runs synchronously inside this call. The method's code up to
                // its next real suspension sees a null context, and later awaits capture none.
                continuation();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(prevContext);
            }
        }

        public SynchronizationContextRemover GetAwaiter()
        {
            return this;
        }

        public void GetResult()
        {
        }
    }
}
