/*
 * Adds culture helpers to the System namespace: default culture values taken from CommonConstants,
 * a read-through to the current culture, and two ways to run code under another culture. Execute
 * swaps the thread's CurrentCulture around the body, while RunInvariant passes the action to
 * AppTools.RunCultureSafe inside a NullHandler.
 */
using Prism.Runtime.Base.Exceptions;
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;

namespace System
{
    public static class Culture
    {
        static public readonly CultureInfo PrismDefaultCulture = Prism.Runtime.Base.CommonConstants.Serialization_Culture;
        /// <summary>
        /// Holds the same en-US instance as PrismDefaultCulture, not CultureInfo.InvariantCulture.
        /// </summary>
        static public readonly CultureInfo Invariant           = Culture.PrismDefaultCulture;
        /// <summary>
        /// Repeats CommonConstants.CULTURE_US_ID as a literal, so the two must be changed together.
        /// </summary>
        public static readonly int PrismDefaultCultureId       = 1033;
        public static readonly String PrismDefaultCultureName  = Prism.Runtime.Base.CommonConstants.CULTURE_US_NAME;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Execute(this CultureInfo culture, Action body)
        {
            // Saved so the caller's culture comes back afterwards, also when body throws.
            CultureInfo culture_self = CultureInfo.CurrentCulture;

            // set culture
            Thread.CurrentThread.CurrentCulture = culture;

            try
            {
                // Only CurrentCulture is switched; CurrentUICulture keeps its value while body
                // runs.
                body();
            }
            finally
            {
                // restore culture
                Thread.CurrentThread.CurrentCulture = culture_self;
            }
        }

        public static CultureInfo Current {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return CultureInfo.CurrentCulture;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RunInvariant(Action a)
        {
            Prism.Runtime.Base.Tools.AppTools.RunCultureSafe(new NullHandler(() => {
                    a();
                }));
        }
    }
}
