/*
 * Tracks a retry delay that doubles after each reported failure and resets to its starting value
 * after a success. The delay is optionally capped by a maximum, and all reads and updates go
 * through one lock so threads can share an instance.
 */
using System;
using System.Diagnostics.Contracts;

namespace TorsaRex.Core.Lib
{
    public sealed class BackOff
    {
        /// <summary>
        /// Doubling a delay at or above this value would overflow TimeSpan, so ReportResult
        /// saturates to MaxValue instead.
        /// </summary>
        private static readonly TimeSpan halfMax = TimeSpan.FromMilliseconds(TimeSpan.MaxValue.TotalMilliseconds / 2);

        private readonly BackOffAlgorithm algorithm;
        private readonly TimeSpan start;
        private readonly TimeSpan end;
        private readonly object lockObj = new object();
        private TimeSpan current;

        /// <summary>
        /// Passing TimeSpan.Zero as the maximum leaves the delay uncapped.
        /// </summary>
        public BackOff(TimeSpan startBackOff, BackOffAlgorithm alg = BackOffAlgorithm.Exponential) : this(startBackOff, TimeSpan.Zero, alg)
        {
        }

        public BackOff(TimeSpan startBackOff, TimeSpan maxBackOff, BackOffAlgorithm alg = BackOffAlgorithm.Exponential)
        {
            algorithm = alg;
            // The start is clamped to at least 1 ms, so doubling always grows the delay.
            start = TimeSpan.FromMilliseconds(Math.Max(1, startBackOff.TotalMilliseconds));
            end = maxBackOff;
            current = start;
        }

        public TimeSpan Value
        {
            get
            {
                lock (lockObj)
                {
                    return current;
                }
            }
        }

        public void ReportSuccess()
        {
            ReportResult(true);
        }

        public void ReportFailure()
        {
            ReportResult(false);
        }

        public void ReportResult(bool success)
        {
            lock (lockObj)
            {
                // reset on success
                if (success)
                {
                    current = start;
                    return;
                }

                switch (algorithm)
                {
                    case BackOffAlgorithm.Exponential:
                        if (current >= halfMax)
                        {
                            current = TimeSpan.MaxValue;
                        }
                        else
                        {
                            // Example: start 500 ms and maximum 3 s give 1 s, 2 s, then 3 s
                            // instead of 4 s after successive failures.
                            current = TimeSpan.FromMilliseconds(current.TotalMilliseconds * 2);
                        }

                        // A maximum of zero or less means no cap.
                        if (end > TimeSpan.Zero && end < current)
                        {
                            current = end;
                        }

                        break;
                    default: throw new InvalidOperationException($"Unknown back off algorithm {algorithm}");
                }
            }
        }
    }
}
