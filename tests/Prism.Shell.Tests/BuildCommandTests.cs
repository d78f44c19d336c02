using System.Collections.Generic;
using System.Linq;
using Prism.Shell;
using Xunit;

namespace Prism.Shell.Tests
{
    public class BuildCommandTests
    {
        // Job: "rennetia build" (now in the build): a cube file that does not exist is reported
        // before any server is contacted.
        [Fact]
        public void BuildByFile_ReportsAMissingFile()
        {
            var env = new DebugEnvironment();
            var build = env.Commands.Single(c => c.Name == "rennetia").Children.Single(c => c.Name == "build");
            Assert.Equal(2, build.ExecutionMethods.Count());

            var errors = new List<string>();
            new DebugEnvironment { ErrorHandler = errors.Add }.Run(new[] { "rennetia", "build", "Filename=/nonexistent/x.ecube", "ServerAddress=127.0.0.1" });
            Assert.Contains(errors, e => e.StartsWith("Parameter 'Filename': File /nonexistent/x.ecube not found"));
        }
    }
}
