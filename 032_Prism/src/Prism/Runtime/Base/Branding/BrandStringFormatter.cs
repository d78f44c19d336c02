/*
 * Builds a string from an argument list. No arguments give an empty string, one is returned
 * unchanged, and otherwise the first is a format string filled with the rest: ("{0}-{1}", "a",
 * "b") gives "a-b".
 */
using System;
using System.Linq;

namespace Prism.Runtime.Base.Branding
{
    public class BrandStringFormatter
    {
        public static String Convert(params string[] args)
        {
            if (args == null || args.Length < 1)
            {
                return String.Empty;
            }
            if (args.Length == 1)
            {
                return args[0];
            }

            return String.Format(args[0], args.Skip(1).ToArray());
        }
    }
}
