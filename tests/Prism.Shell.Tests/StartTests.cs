using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Prism.Shell.Tests
{
    public class StartTests
    {
        // The program start: Main sets up, registers the data providers (031) and runs the typed
        // command; a failure there would print the shell's error message instead of the help.
        [Fact]
        public void ProgramStartsRegistersProvidersAndRunsTheCommand()
        {
            string exe = Path.Combine(Path.GetDirectoryName(typeof(Prism.Shell.ShellApplication).Assembly.Location), "Prism.Shell.exe");
            bool mono = Type.GetType("Mono.Runtime") != null;
            var psi = new ProcessStartInfo(mono ? "mono" : exe, (mono ? "\"" + exe + "\" " : "") + "help")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            using (var p = Process.Start(psi))
            {
                string output = p.StandardOutput.ReadToEnd();
                Assert.True(p.WaitForExit(60000));
                Assert.Contains("Available commands:", output);
                Assert.Contains("rennetia start", output);
                Assert.DoesNotContain("An unexpected error occurred.", output);
            }
        }
    }
}
