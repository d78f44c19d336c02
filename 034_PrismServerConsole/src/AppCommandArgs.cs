/*
 * Recognises the /nosplash and /nowindow switches in a command-line array, matching each element
 * case-insensitively and skipping null elements.
 */
using System;
using System.Linq;

namespace Prism.ServerConsole
{
  public static class AppCommandArgs
  {
    public static string CommandArg_NoSplash = "/nosplash";

    public static string CommandArg_NoWindow = "/nowindow";

    public static bool IsNoSplashDefined(string[] args)
    {
      // True as soon as any element matches, e.g. {"x", "/NOSPLASH"} gives true.
      return !(args.FirstOrDefault((string arg) =>
      {
        return arg != null && arg.Equals(CommandArg_NoSplash, StringComparison.OrdinalIgnoreCase);
      }) == null);
    }

    public static bool IsNoWindowDefined(string[] args)
    {
      return !(args.FirstOrDefault((string arg) =>
      {
        return arg != null && arg.Equals(CommandArg_NoWindow, StringComparison.OrdinalIgnoreCase);
      }) == null);
    }
  }
}
