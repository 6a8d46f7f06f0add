/*
 * Checks PauseOrCancelTokenSource through its Token: PauseIfRequested completes at once when
 * nothing is paused and stays pending after Pause until Resume, and CancelIfRequested throws
 * OperationCanceledException only after Cancel. The last test holds a file loop in its pause check
 * and stops it as the stop button does.
 */
using System;
using System.Threading.Tasks;
using ObsaTra.Models;
using Xunit;

namespace ObsaTra.Tests
{
    /// <summary>
    /// The pause and stop rules the three conversion loops rest on, driven as
    /// btnPauseResume_Click and BtnStop_Click drive them.
    /// </summary>
    public class PauseOrCancelTokenTests
    {
        [Fact]
        public async Task PauseHoldsTheLoopUntilResume()
        {
            var cts = new PauseOrCancelTokenSource();
            await cts.Token.PauseIfRequested();

            cts.Pause();
            Task held = cts.Token.PauseIfRequested();
            // The 50 ms wait gives a task that completes wrongly time to finish before the check.
            await Task.Delay(50);
            Assert.True(cts.IsPaused());
            Assert.False(held.IsCompleted);

            cts.Resume();
            // WhenAny against a 5 s delay returns the held task only if Resume released it, so a
            // hang fails the test instead of blocking the run.
            Assert.Same(held, await Task.WhenAny(held, Task.Delay(5000)));
            Assert.False(cts.IsPaused());
            cts.Token.CancelIfRequested();
        }

        [Fact]
        public void CancelMakesTheCancelCheckThrow()
        {
            var cts = new PauseOrCancelTokenSource();
            cts.Token.CancelIfRequested();

            cts.Cancel();
            Assert.Throws<OperationCanceledException>(() => cts.Token.CancelIfRequested());
        }

        [Fact]
        public async Task StopWhilePausedLetsAHeldLoopReachItsCancelCheck()
        {
            var cts = new PauseOrCancelTokenSource();
            PauseOrCancelToken ct = cts.Token;
            cts.Pause();
            // A converter loop: the pause and cancel checks before each file.
            Task loop = Task.Run(async () =>
            {
                for (int file = 0; file < 1000; file++)
                {
                    await ct.PauseIfRequested();
                    ct.CancelIfRequested();
                    await Task.Delay(1);
                }
            });
            await Task.Delay(50);
            Assert.False(loop.IsCompleted);

            // As BtnStop_Click does it.
            if (cts.IsPaused())
            {
                // Without Resume the loop would stay inside PauseIfRequested and never reach its
                // cancel check.
                cts.Resume();
            }
            cts.Cancel();
            Assert.Same(loop, await Task.WhenAny(loop, Task.Delay(5000)));
            await Assert.ThrowsAsync<OperationCanceledException>(() => loop);
        }
    }
}
