/*
 * Shared helpers: culture-invariant text, JSON through a serializer the caller supplies, small
 * collection extensions, and hash-code combining for equality overrides. ThreadRunState holds a
 * worker loop's run flag and the handles it waits on. One lock makes each Set call and Dispose run
 * one at a time, so a signal that arrives after the worker has ended does nothing.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;

namespace TorsaRex.Core.Lib
{
    public static class Utils
    {
        /// <summary>
        /// Culture-free text: enums and bools give their names, doubles round-trip ("R").
        /// </summary>
        public static string ToInvariantString(this object value)
        {
            // Doubles and floats use "R" so that parsing the text back gives the same value;
            // everything else goes through the invariant Convert path.
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static DateTime UtcFromOADate(this double date)
        {
            // FromOADate returns an Unspecified kind, and marking it Utc converts nothing, so the
            // OA date must already be in UTC; 0.5, for example, is noon on the OA base day.
            return DateTime.SpecifyKind(DateTime.FromOADate(date), DateTimeKind.Utc);
        }

        public static string Serialize(JsonSerializer serializer, object value)
        {
            // The invariant StringWriter means any culture-sensitive formatting by the writer uses
            // the invariant culture.
            using (var writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                serializer.Serialize(writer, value);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Throws on malformed input.
        /// </summary>
        public static T Deserialize<T>(JsonSerializer serializer, string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)))
                return serializer.Deserialize<T>(reader);
        }

        public static IEnumerable<T> ConcatItem<T>(this IEnumerable<T> items, T item)
        {
            return items.Concat(new[] { item });
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
                collection.Add(item);
        }
    }

    public static class HashHelper
    {
        /// <summary>
        /// Each step computes h * 31 + next, unchecked so that overflow wraps: the values (1, 2)
        /// give 1*31+2 = 33, and (1, 2, 3) give 33*31+3 = 1026.
        /// </summary>
        public static int GetHashCode<T1, T2>(T1 a, T2 b)
        {
            return Combine(Hash(a), Hash(b));
        }

        public static int GetHashCode<T1, T2, T3>(T1 a, T2 b, T3 c)
        {
            return Combine(GetHashCode(a, b), Hash(c));
        }

        public static int GetHashCode<T1, T2, T3, T4, T5>(T1 a, T2 b, T3 c, T4 d, T5 e)
        {
            return Combine(Combine(GetHashCode(a, b, c), Hash(d)), Hash(e));
        }

        public static int GetHashCode<T1, T2, T3, T4, T5, T6>(T1 a, T2 b, T3 c, T4 d, T5 e, T6 f)
        {
            return Combine(GetHashCode(a, b, c, d, e), Hash(f));
        }

        /// <summary>
        /// Equal for the same items in any order; 0 for a null collection.
        /// </summary>
        public static int GetHashCodeForOrderNoMatterCollection<T>(IEnumerable<T> items)
        {
            // Addition does not depend on order, so the same items in any order give the same
            // hash; duplicates count each time, and nulls add 0, so [null] hashes the same as an
            // empty list.
            return items == null ? 0 : items.Aggregate(0, (h, i) => unchecked(h + Hash(i)));
        }

        private static int Hash<T>(T value)
        {
            return value == null ? 0 : value.GetHashCode();
        }

        private static int Combine(int h1, int h2)
        {
            return unchecked(h1 * 31 + h2);
        }
    }

    /// <summary>
    /// Run flag and wake-up events of a worker thread, which disposes it when it ends. Setting an
    /// event after that is ignored.
    /// </summary>
    public sealed class ThreadRunState : IDisposable
    {
        public enum Mode
        {
            Interrupt,
            Terminate,
            Both,
        }

        private readonly object lockObj = new object();

        public ThreadRunState(Mode mode)
        {
            // Mode.Both creates both handles; the other modes leave the unused handle null.
            if (mode != Mode.Terminate)
                Interrupt = new AutoResetEvent(false);
            if (mode != Mode.Interrupt)
                Terminate = new ManualResetEvent(false);
        }

        /// <summary>
        /// The worker loop checks this flag; setting it does not signal either event.
        /// </summary>
        public volatile bool ShouldRun;
        public bool IsDisposed { get; private set; }
        /// <summary>
        /// One Set releases one wait and then resets itself; this handle is null in Terminate mode.
        /// </summary>
        public AutoResetEvent Interrupt { get; private set; }
        /// <summary>
        /// Once set, this handle stays signaled, so every later wait returns at once; it is typed
        /// as WaitHandle, so SetTerminate casts it back to ManualResetEvent, and it is null in
        /// Interrupt mode.
        /// </summary>
        public WaitHandle Terminate { get; private set; }

        /// <summary>
        /// The lock and the IsDisposed check ensure that a Set racing with Dispose either happens
        /// before disposal or is skipped.
        /// </summary>
        public void SetInterrupt()
        {
            lock (lockObj)
                if (!IsDisposed && Interrupt != null)
                    Interrupt.Set();
        }

        public void SetTerminate()
        {
            lock (lockObj)
                if (!IsDisposed && Terminate != null)
                    ((ManualResetEvent)Terminate).Set();
        }

        public void Dispose()
        {
            lock (lockObj)
            {
                IsDisposed = true;
                if (Interrupt != null)
                    Interrupt.Dispose();
                if (Terminate != null)
                    Terminate.Dispose();
            }
        }
    }

    public enum BackOffAlgorithm
    {
        Exponential,
    }
}
