/*
 * Runs two steps through RunCode on an environment whose only output channel writes to the
 * console. A step that returns gets "done.", while a step that throws leaves its line open and its
 * exception reaches the caller. Console.Out is swapped for a StringWriter and restored in finally
 * before the captured text is compared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Prism.Shell;
using Xunit;

namespace Prism.Shell.Tests
{
    public class OutputTests
    {
        class ConsoleEnvironment : IShellEnvironment
        {
            readonly IOutputChannel _out = new ConsoleOutputChannel();
            public IOutputChannel Out { get { return _out; } }
            public IEnumerable<Command> Commands { get { return new Command[0]; } }
            public void InitAttachedCommands() { }
        }

        [Fact]
        public void RunCodeMarksAStepDoneOnlyWhenItReturns()
        {
            var saved = Console.Out;
            var text = new StringWriter();
            Console.SetOut(text);
            try
            {
                var env = new ConsoleEnvironment();
                env.RunCode("starting a", () => { });
                Assert.Throws<InvalidOperationException>(() => env.RunCode("starting b", () => { throw new InvalidOperationException(); }));
            }
            finally
            {
                Console.SetOut(saved);
            }
            // Step b's line ends after its padding, with no "done." and no line break.
            Assert.Equal(" ■ starting a...    done." + Environment.NewLine + " ■ starting b...    ", text.ToString());
        }
    }
}
