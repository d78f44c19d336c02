/*
 * Groups static helpers for copying streams and XML, managing a per-user auto-start entry under
 * the Windows Run registry key, finding and killing other processes that share a name, running
 * delegates under a fixed serialization culture, and extending lists and sequences. The process
 * helpers build on each other: sibling lookups drop the current process from a by-name query, and
 * the batch kill methods count how many single kills succeed. The culture runners switch the
 * thread's culture for the call and restore it in a finally block. The collection helpers include
 * depth-first tree walking, reflective sorting and distinct-by-property, and moving an item inside
 * a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Threading;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Runtime.Base.Exceptions;

using System.Xml;
using Prism.Runtime.Base.Online;
using Formatting = Newtonsoft.Json.Formatting;

namespace Prism.Runtime.Base.Tools
{
    public static class AppTools
    {
        /// <summary>
        /// Relative to HKEY_CURRENT_USER, so the auto-start methods touch only the current user's
        /// entries.
        /// </summary>
        private const string RUN_LOCATION = @"Software\Microsoft\Windows\CurrentVersion\Run";

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Copy(this Stream input, Stream output)
        {
            // Uses a 4096-byte buffer.
            input.Copy(output, 4096);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Copy(this Stream input, Stream output, int bufferSize)
        {
            PrismNullArgumentException.VerifyNotNull(input, "input");
            PrismNullArgumentException.VerifyNotNull(output, "output");

            // A zero bufferSize copies nothing, because Read then returns 0 and the loop ends at
            // once; a negative size throws when the array is allocated.
            Byte[] buffer = new Byte[bufferSize];
            int read = 0;
            // Copies from the input's current position until Read returns 0 at end of stream;
            // neither stream is closed or rewound, only output is flushed.
            while ((read = input.Read(buffer, 0, buffer.Length)) > 0)
            {
                output.Write(buffer, 0, read);
            }
            output.Flush();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CopyXml(XmlReader input, XmlTextWriter output)
        {
            PrismNullArgumentException.VerifyNotNull(input, "input");
            PrismNullArgumentException.VerifyNotNull(output, "output");

            // With true, default attributes known to the reader are written too; the copy starts
            // at the reader's current node.
            output.WriteNode(input, true);
            output.Flush();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAutoStart(string keyName, string assemblyLocation)
        {
            // CreateSubKey opens the key for writing, creating it if absent, and SetValue replaces
            // any existing value of the same name.
            var rkApp = Registry.CurrentUser.CreateSubKey(RUN_LOCATION);
            rkApp.SetValue(keyName, assemblyLocation);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsAutoStartEnabled(string keyName, string assemblyLocation)
        {
            // Opened read-only; null means the Run key does not exist, which counts as not
            // enabled.
            RegistryKey rkApp = Registry.CurrentUser.OpenSubKey(RUN_LOCATION);
            if (rkApp == null) return false;

            // The cast throws if the value exists but is not a string type.
            string value = (string)rkApp.GetValue(keyName);
            if (value == null) return false;

            // String equality is ordinal and case-sensitive, so a path that differs only in letter
            // case counts as not enabled.
            return (value == assemblyLocation);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UnSetAutoStart(string keyName)
        {
            var rkApp = Registry.CurrentUser.CreateSubKey(RUN_LOCATION);
            // DeleteValue without a second argument throws if no value named keyName exists.
            rkApp.DeleteValue(keyName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Process> GetSiblingProcesses()
        {
            // Siblings are processes with the same name as the current one.
            return GetSiblingProcesses(Process.GetCurrentProcess().ProcessName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<Process> GetSiblingProcesses(string procName)
        {
            Process current = Process.GetCurrentProcess();
            // Includes the current process, which the loop removes by comparing process Ids rather
            // than object references.
            Process[] proc = GetProcesses(procName);
            List<Process> points = new List<Process>(proc.Length);
            for (int i = 0; i < proc.Length; i++)
            {
                if (proc[i].Id != current.Id)
                {
                    points.Add(proc[i]);
                }
            }
            return points;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process[] GetProcesses()
        {
            return GetProcesses(Process.GetCurrentProcess().ProcessName);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Process[] GetProcesses(string procName)
        {
            // Returns an empty array when nothing matches.
            return Process.GetProcessesByName(procName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool KillProcess(string processName)
        {
            // Kills only the first match, in whatever order the lookup returns, and never checks
            // for a main window.
            Process proc = GetProcesses(processName).FirstOrDefault();
            if (proc != null)
            {
                return KillProcess(proc, false);
            }
            return false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool KillProcess(Process process, bool killOnlyIfNoWindow)
        {
            if (process == null)
            {
                return false;
            }
            // With killOnlyIfNoWindow set, a process whose main window handle is nonzero is left
            // running and false is returned.
            if (killOnlyIfNoWindow && process.MainWindowHandle != IntPtr.Zero)
            {
                Logger.Instance.Append("Process Kill - Aborted cuz no main window");
                return false;
            }

            bool canStop = false;
            try
            {
                // The log entry is written before Kill runs, so it appears even when the kill then
                // fails.
                Logger.Instance.Append("Process Killed");
                process.Kill();
                canStop = true;
            }
            catch (Exception ex)
            {
                // A failed kill is reported and swallowed, so the caller only sees false.
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "Base.KillProcess"));
            }
            return canStop;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int KillProcesses(List<Process> processes, bool killOnlyIfNoWindow)
        {
            return KillProcesses(processes.ToArray(), killOnlyIfNoWindow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int KillProcesses(Process[] processes, bool killOnlyIfNoWindow)
        {
            // A null array counts as zero kills.
            if (processes == null) return 0;
            int kills = 0;

            for (int i = 0; i < processes.Length; i++)
            {
                // Each process is handled on its own; a failure or skip only leaves the count
                // lower and the loop goes on. Example: three processes where one Kill throws gives
                // 2.
                if (KillProcess(processes[i], killOnlyIfNoWindow))
                {
                    kills++;
                }
            }
            return kills;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int KillSiblingProcesses(string procName, bool killOnlyIfNoWindow)
        {
            return KillProcesses(GetSiblingProcesses(procName), killOnlyIfNoWindow);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int KillSiblingProcesses(bool killOnlyIfNoWindow)
        {
            // Targets other running instances of the current program.
            return KillSiblingProcesses(Process.GetCurrentProcess().ProcessName, killOnlyIfNoWindow);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCultureSafe<T>(GenericCallback<T> handler, T argument, bool retryInLocalCulture)
        {
            RunCultureSafe(handler, null, argument, retryInLocalCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCultureSafe<T>(GenericCallback<T> handler, NullHandler resetHandler, T argument, bool retryInLocalCulture)
        {
            // A null handler is a silent no-op.
            if (handler == null) return;

            // The caller's culture is saved so every exit path, including a failing retry, can put
            // it back.
            CultureInfo localCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
            try
            {
                handler(argument);
            }
            catch (Exception ex)
            {
                // On retry, resetHandler runs first so it can undo what the failed attempt left
                // behind, then handler runs again under the caller's culture; an exception from
                // this second run propagates unwrapped.
                if (retryInLocalCulture)
                {
                    Thread.CurrentThread.CurrentCulture = localCulture;
                    if (resetHandler != null)
                    {
                        resetHandler();
                    }
                    handler(argument);
                }
                else
                {
                    Thread.CurrentThread.CurrentCulture = localCulture;
                    // Unlike the NullHandler overload, this one also wraps CryptographicException.
                    throw new InvalidOperationException("Error Executing Culture Safe", ex);
                }
            }
            finally
            {
                // Runs after the retry as well, so the thread never keeps the serialization
                // culture.
                Thread.CurrentThread.CurrentCulture = localCulture;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCultureSafe(NullHandler handler)
        {
            // Without retry, any failure other than CryptographicException reaches the caller as
            // InvalidOperationException.
            RunCultureSafe(handler, null, false);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCultureSafe(NullHandler handler, bool retryInLocalCulture)
        {
            RunCultureSafe(handler, null, retryInLocalCulture);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunCultureSafe(NullHandler handler, NullHandler resetHandler, bool retryInLocalCulture)
        {
            if (handler == null) return;

            CultureInfo localCulture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = CommonConstants.Serialization_Culture;
            try
            {
                handler();
            }
            catch (CryptographicException)
            {
                // Rethrown unchanged before the general catch, so it is neither retried in the
                // local culture nor wrapped.
                throw;
            }
            catch (Exception ex)
            {
                if (retryInLocalCulture)
                {
                    Thread.CurrentThread.CurrentCulture = localCulture;
                    if (resetHandler != null)
                    {
                        resetHandler();
                    }
                    handler();
                }
                else
                {
                    Thread.CurrentThread.CurrentCulture = localCulture;
                    // The wrapper keeps the original message and carries the original exception as
                    // its inner exception.
                    throw new InvalidOperationException(ex.Message, ex);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = localCulture;
            }
        }
    }

    public static class Collections
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqual<T>(this IList<T> a, IList<T> b)
        {
            // Two null lists are equal; one null list is unequal to any non-null one.
            if (a == null && b == null)
            {
                return true;
            }
            // The null checks come first so Count is read only when both lists exist.
            if ((a == null && b != null) ||
                (a != null && b == null) ||
                a.Count != b.Count)
            {
                return false;
            }

            for (int i = 0; i < a.Count; i++)
            {
                T vA = a[i];
                T vB = b[i];
                // Compares by position, so order matters: [1, 2] and [2, 1] are unequal while [1,
                // null] and [1, null] are equal.
                if ((vA == null && vB != null) ||
                    (vA != null && vB == null) ||
                    (vA != null && !vA.Equals(vB)))
                {
                    return false;
                }
            }
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Move<T>(this IList<T> list, T item, int targetIndex)
        {
            // Moves only the first occurrence; a missing item gives index -1, which the list
            // indexer rejects.
            list.Move(list.IndexOf(item), targetIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> e, Func<T, T, bool> equalityComparer, Func<T, int> hashCodeGenerator)
        {
            // Either delegate may be null, in which case the comparer falls back to the element's
            // own Equals or GetHashCode.
            return e.Distinct(new EqualityComparerImp<T>(equalityComparer, hashCodeGenerator));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Distinct<T>(this IEnumerable<T> e, Expression<Func<T, object>> propertyExpression)
        {
            // The expression selects one property, as in x => x.Name; Distinct keeps the first
            // item for each value.
            PropertyInfo property = Properties.GetPropertyInfo(propertyExpression);
            return e.Distinct((a, b) => Objects.IsEqualValue(property, a, b),
                (o) =>
                {
                    var value = property.GetValue(o, null);
                    if (value != null)
                        return value.GetHashCode();
                    // Every item whose property is null hashes to -1, leaving the equality
                    // delegate to decide between them.
                    return -1;
                });
        }

        /// <summary>
        /// Adapts a pair of delegates to EqualityComparer&lt;T&gt; so LINQ set operators can use
        /// them.
        /// </summary>
        public class EqualityComparerImp<T> : EqualityComparer<T>
        {
            private Func<T, T, bool> _comparer;
            private Func<T, int> _hashCodeResolver;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EqualityComparerImp(Func<T, T, bool> equalityComprer, Func<T, int> hashCodeResolver)
            {
                _comparer = equalityComprer;
                _hashCodeResolver = hashCodeResolver;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override bool Equals(T x, T y)
            {
                if (_comparer == null)
                {
                    return x.Equals(y);
                }
                return _comparer(x, y);
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override int GetHashCode(T obj)
            {
                if (_hashCodeResolver == null)
                {
                    return obj.GetHashCode();
                }
                return _hashCodeResolver(obj);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Move<T>(this IList<T> list, int index, int targetIndex)
        {
            PrismNullArgumentException.VerifyNotNull(list, "list");
            // Moving an item onto its own index leaves the list unchanged.
            if (index == targetIndex) return;
            // The item is removed before inserting, so targetIndex counts positions in the
            // shortened list. Example: [A, B, C, D] with Move(0, 2) removes A to give [B, C, D],
            // then inserts at 2 to give [B, C, A, D].
            T item = list[index];
            list.RemoveAt(index);
            // An index past the end appends: Move(0, 10) on four items puts A last. Negative
            // targets are not clamped.
            if (targetIndex > list.Count)
            {
                targetIndex = list.Count;
            }
            list.Insert(targetIndex, item);
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable Sort(this IEnumerable source, string propertyName)
        {
            // OfType drops null items before sorting; Comparer.Default orders null property values
            // first and needs the others to be mutually comparable.
            List<object> items = source.OfType<object>().ToList();
            items.Sort((a, b) => Comparer.Default.Compare(Properties.GetValue(a, propertyName), Properties.GetValue(b, propertyName)));
            return items;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Sort<T>(this IEnumerable<T> source, string propertyName)
        {
            // Sorts as object and casts back lazily; null items are dropped here too.
            List<object> items = source.OfType<object>().ToList();
            items.Sort((a, b) => Comparer.Default.Compare(Properties.GetValue(a, propertyName), Properties.GetValue(b, propertyName)));
            return items.Cast<T>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> NotIn<T>(this IEnumerable<T> source, IEnumerable<T> excluding)
        {
            // A null exclusion set returns the source itself, not a copy.
            if (excluding is null) return source;
            // A set accepts a repeated or null element in excluding. The returned sequence is lazy,
            // so source is filtered on enumeration, against the set built here.
            System.Collections.Generic.HashSet<T> map = new System.Collections.Generic.HashSet<T>(excluding);
            // Membership uses the default equality comparer for T.
            return source.Where((item) => !map.Contains(item));
        }

        /// <summary>
        /// Drills into an enumerable structure until the query is satisfied.
        /// </summary>
        /// <param name="roots">Roots of the structure.</param>
        /// <param name="action">
        /// Action taken on each item as it is visited.
        /// </param>
        /// <param name="continueQuery">
        /// True to continue drilling, else false to drill no deeper.
        /// NOTE: This is executed prior to setting the next item to be drilled. If the query is true, drillQuery will be called next.
        /// </param>
        /// <param name="drillQuery">
        /// Returns the next set items to be evaluated.
        /// </param>
        /// <returns>True if all items were drilled, else false.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Drill<T>(this IEnumerable<T> roots, Action<T> action, Predicate<T> continueQuery, GenericArgReturnCallback<T, IEnumerable<T>> drillQuery)
        {
            // action and drillQuery are required; continueQuery may be null to drill everything.
            PrismNullArgumentException.VerifyNotNull(action, "action");
            PrismNullArgumentException.VerifyNotNull(drillQuery, "drillQuery");
            // drillQuery may return null for a leaf; that branch then counts as fully drilled.
            if (roots == null) return true;
            bool contin = true;
            foreach (T item in roots)
            {
                // Depth-first and pre-order: each item is acted on before its children are
                // fetched.
                action(item);
                // A false result stops the whole walk, not just this branch. Example: root R with
                // children A and B, and continueQuery false on A, visits R then A, returns false,
                // and never reaches B.
                contin = continueQuery == null || continueQuery(item);
                if (contin)
                {
                    // Recursion depth equals the structure's depth, and no visited set is kept, so
                    // drillQuery must eventually return empty or null.
                    contin = Drill(drillQuery(item), action, continueQuery, drillQuery);
                }
                if (!contin) break;
            }
            return contin;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Drill<T>(T root, Action<T> action, Predicate<T> continueQuery, GenericArgReturnCallback<T, IEnumerable<T>> drillQuery)
        {
            // A null root gives an empty list, so nothing is visited; the result is discarded.
            Drill(CreateList(root), action, continueQuery, drillQuery);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool Drill<T>(this IEnumerable<T> roots, Action<T> action, GenericArgReturnCallback<T, IEnumerable<T>> drillQuery)
        {
            // With no continueQuery every branch continues, so this returns true unless a delegate
            // throws.
            return Drill(roots, action, null, drillQuery);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Drill<T>(this T root, Action<T> action, GenericArgReturnCallback<T, IEnumerable<T>> drillQuery)
        {
            // Being an extension on any T, it is offered for every type.
            Drill(CreateList(root), action, null, drillQuery);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveRange<T>(IList<T> collection, IEnumerable<T> items)
        {
            if (collection == null) return;
            if (items == null) return;
            foreach (var item in items)
            {
                // Remove deletes one occurrence per listed item; items not in the collection are
                // ignored.
                collection.Remove(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
        {
            // A null collection or action is a silent no-op.
            if (collection == null) return;
            if (action == null) return;
            foreach (var item in collection)
            {
                action(item);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Single<T>(T item)
        {
            // The item is kept even when null, unlike CreateList.
            return new[] { item };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> CreateList<T>(T item)
        {
            List<T> list = new List<T>();
            // Null references give an empty list; value types are never null here, so they are
            // always added.
            if (!ReferenceEquals(item, null))
            {
                list.Add(item);
            }
            return list;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddToInnerList<TValue, TKey>(this Dictionary<TKey, List<TValue>> map, TValue value, TKey key)
        {
            List<TValue> collection = null;
            // The inner list is created and stored on first use of a key, so later values for that
            // key join the same list.
            if (!map.TryGetValue(key, out collection))
            {
                collection = new List<TValue>();
                map.Add(key, collection);
            }
            collection.Add(value);
        }
    }
}
