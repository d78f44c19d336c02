/*
 * Runs delegates through reflection, either once with every exception swallowed or repeatedly
 * until a call succeeds or a try budget runs out. The Action-taking overloads check their argument
 * for null and forward to the Delegate extension methods, which do the work. InvokeSafe calls the
 * delegate's method on its target with no arguments. The fullest InvokeRetry overload owns the
 * retry loop, and the other InvokeRetry overloads feed it defaults: no exception handling, no
 * logging, zero sleep. Because MethodInfo.Invoke is used, exceptions from the called method reach
 * the catch blocks wrapped in TargetInvocationException.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace Prism.Runtime.Base.Tools
{
    public static class Delegates
    {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InvokeSafe(bool logExceptions, Action a)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            // Arguments are given in (delegate, bool) order, so this binds to the Delegate
            // extension overload below instead of calling itself again.
            InvokeSafe(a, logExceptions);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void InvokeSafe(this Delegate d, bool logExceptions)
        {
            PrismNullArgumentException.VerifyNotNull(d, "d");

            try
            {
                // Passing a null argument array works only for methods with no parameters; a
                // delegate that needs arguments makes Invoke throw, and the catch treats that like
                // any other failure.
                var mi = d.Method;
                mi.Invoke(d.Target, null);
            }
            catch (Exception ex)
            {
                // With logging off, every failure is dropped silently. With it on, the report
                // names the method as declaring type plus method name, for example "Worker.Run".
                if (logExceptions)
                {
                    ErrorReporting.ReportException(new PrismExceptionWrap(
                        ex, true, d.Method.DeclaringType.Name + '.' + d.Method.Name));
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Try(Action a)
        {
            // Never logs, so any failure of a is swallowed; a null a is still rejected by the
            // Delegate overload's own null check.
            InvokeSafe(a, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void Try(this Delegate d)
        {
            InvokeSafe(d, false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(int countTryouts, Action a, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            // Defaults are: rethrow after the last try, no logging, no pause. Because an Action
            // takes no parameters, args must be empty, or every attempt fails with a
            // parameter-count error.
            return InvokeRetry(a, countTryouts, false, false, 0, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(int countTryouts, Action a, int millisecondSleep, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            return InvokeRetry(a, countTryouts, false, false, millisecondSleep, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(int countTryouts, Action a, bool handleException, int millisecondSleep, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            return InvokeRetry(a, countTryouts, handleException, false, millisecondSleep, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(int countTryouts, Action a, bool handleException, bool writeRetriesToLogger, int millisecondSleep, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            return InvokeRetry(a, countTryouts, handleException, writeRetriesToLogger, millisecondSleep, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(int countTryouts, bool handleException, Action a, params object[] args)
        {
            PrismNullArgumentException.VerifyNotNull(a, "a");
            return InvokeRetry(a, countTryouts, handleException, false, 0, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(this Delegate d, int countTryouts, bool handleException, bool writeRetriesToLogger, params object[] args)
        {
            // Same as the full overload with no pause between tries.
            return InvokeRetry(d, countTryouts, handleException, writeRetriesToLogger, 0, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(this Delegate d, int countTryouts, bool handleException, params object[] args)
        {
            // No logging and no pause; only the try count and the choice to swallow the final
            // failure are given.
            return InvokeRetry(d, countTryouts, handleException, false, 0, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(this Delegate d, int countTryouts, bool handleException, int millisecondSleep, params object[] args)
        {
            return InvokeRetry(d, countTryouts, handleException, false, millisecondSleep, args);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeRetry(this Delegate d, int countTryouts, bool handleException, bool writeRetriesToLogger, int millisecondSleep, params object[] args)
        {
            // The count is checked before the null check, so a call that has both a bad count and
            // a null delegate reports the count.
            if (countTryouts < 1)
            {
                throw new ArgumentException("countTryouts must be >= 1");
            }
            PrismNullArgumentException.VerifyNotNull(d, "d");

            // Boxed false is what the caller gets when every try fails and handleException is
            // true; a successful call to a void method returns null instead.
            object result = false;
            int countTries = 0;
            while (true)
            {
                try
                {
                    // The counter is incremented before the call, so it equals the attempts made
                    // so far. With countTryouts 3, failures on tries 1 and 2 pause, log and loop,
                    // and a failure on try 3 either breaks (returning false) or rethrows.
                    countTries++;
                    result = d.Method.Invoke(d.Target, args);
                }
                catch (Exception ex)
                {
                    if (countTries == countTryouts)
                    {
                        if (handleException)
                            break;
                        throw ex;
                    }
                    // The pause and the log entry happen only between tries, never after the final
                    // attempt.
                    if (millisecondSleep > 0)
                        System.Threading.Thread.Sleep(millisecondSleep);
                    if (writeRetriesToLogger)
                    {
                        // The label reads "InvokeRetry." followed by the target's type name, or
                        // "static" when there is no target, then the method name, for example
                        // "InvokeRetry.static.Load".
                        Logger.Instance.AppendException(ex, "InvokeRetry." + (d.Target == null ? "static" : d.Target.GetType().Name) + '.' + d.Method.Name);
                    }
                    continue;
                }
                // Reached only after an invocation that did not throw, which ends the loop with
                // that result.
                break;
            }
            return result;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static object InvokeNonCircular(this Delegate d, params object[] args)
        {
            // One plain reflective call with no null check, retry or catch; failures propagate
            // wrapped in TargetInvocationException.
            return d.Method.Invoke(d.Target, args);
        }
    }
}
