using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObsaTra.Models
{
    /// <summary>
    /// Pauses, resumes and cancels a conversion run. Cancel does not release a paused loop: the
    /// caller resumes first, so the loop reaches its cancel check.
    /// </summary>
    public class PauseOrCancelTokenSource
    {
        private volatile bool cancelled;
        // Set while paused; completed by Resume, which lets every waiting loop go on.
        private TaskCompletionSource<bool> paused;

        public PauseOrCancelToken Token => new PauseOrCancelToken(this);

        public void Pause()
        {
            Interlocked.CompareExchange(ref paused, new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously), null);
        }

        public void Resume()
        {
            Interlocked.Exchange(ref paused, null)?.TrySetResult(true);
        }

        public bool IsPaused()
        {
            return Volatile.Read(ref paused) != null;
        }

        public void Cancel()
        {
            cancelled = true;
        }

        internal Task WhilePaused()
        {
            return Volatile.Read(ref paused)?.Task ?? Task.CompletedTask;
        }

        internal bool IsCancelled => cancelled;
    }

    /// <summary>
    /// The side of PauseOrCancelTokenSource that the conversion loops check between files.
    /// </summary>
    public class PauseOrCancelToken
    {
        private readonly PauseOrCancelTokenSource source;

        internal PauseOrCancelToken(PauseOrCancelTokenSource source)
        {
            this.source = source;
        }

        /// <summary>
        /// Completes at once unless paused; while paused, completes when resumed.
        /// </summary>
        public Task PauseIfRequested()
        {
            return source.WhilePaused();
        }

        /// <summary>
        /// Throws OperationCanceledException once the source has been cancelled.
        /// </summary>
        public void CancelIfRequested()
        {
            if (source.IsCancelled)
            {
                throw new OperationCanceledException();
            }
        }
    }
}
