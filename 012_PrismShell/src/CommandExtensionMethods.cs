/*
 * Null-safe test that a command is named "help", ignoring case.
 */
using System;

namespace Prism.Shell
{
    public static class CommandExtensionMethods
    {
        public static bool IsHelp(this Command cmd)
        {
            return cmd != null && cmd.Name.Equals("help", StringComparison.OrdinalIgnoreCase);
        }
    }
}
