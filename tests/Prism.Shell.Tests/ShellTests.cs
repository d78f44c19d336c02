/*
 * Drives the shell through DebugEnvironment, whose ErrorHandler collects each error it reports,
 * and checks the results against expected messages. The tests cover the loaded command tree,
 * dispatch of known and unknown names, parameter parsing and validation, and the mapping of build
 * mode names to process types. Most tests go through Run and compare the collected messages.
 */
using System.Collections.Generic;
using System.Linq;
using Prism.Shell;
using Prism.Shell.Parameters.Validators;
using RenneTia.Shared.Types;
using Xunit;

namespace Prism.Shell.Tests
{
    public class ShellTests
    {
        // Runs one typed command line through the shell's own dispatcher and returns the errors it set.
        static List<string> Run(params string[] tokens)
        {
            var errors = new List<string>();
            var env = new DebugEnvironment { ErrorHandler = errors.Add };
            env.Run(tokens);
            return errors;
        }

        [Fact]
        public void LoadsTheEmbeddedCommandDefinitions()
        {
            var env = new DebugEnvironment();
            // Sorted, so the check does not depend on the order in which the definitions load.
            Assert.Equal(new[] { "ecs", "help", "psm", "rennetia" }, env.Commands.Select(c => c.Name).OrderBy(n => n));

            var start = env.Commands.Single(c => c.Name == "rennetia").Children.Single(c => c.Name == "start");
            var method = start.ExecutionMethods.Single();
            // The lowercase name and the mixed-case indexer both find the parameter, so parameter
            // lookup accepts either casing.
            Assert.True(method.Parameters.Contains("serveraddress"));
            Assert.IsType<ValidateRenneTiaServerIsAlive>(method.Parameters["ServerAddress"].Validators.Single());
            // every command but help gets its own help child
            Assert.Contains(start.Children, c => c.Name == "help");
        }

        [Fact]
        public void HelpRunsWithoutError()
        {
            Assert.Empty(Run("help"));
            Assert.Empty(Run("rennetia", "start", "help"));
        }

        [Fact]
        public void UnknownCommandIsReported()
        {
            // An unknown name yields exactly one error.
            Assert.Equal(new[] { "Command (foo) not found" }, Run("foo"));
            // top-level names are case-sensitive; the remaining tokens then go to help
            Assert.Equal("Command (ECS) not found", Run("ECS", "start").First());
        }

        [Fact]
        public void ParameterNamesMustMatchAMethod()
        {
            // A parameter name that no execution method of "ecs start" declares yields the single
            // error "Method not found".
            Assert.Equal(new[] { "Method not found" }, Run("ecs", "start", "Bogus=1"));
        }

        [Fact]
        public void ParametersAreParsedAndValidated()
        {
            // The command and parameter names are given in other casings and are still accepted;
            // Prev is given but New is left out.
            var errors = Run("psm", "REPLACE", "file=/nonexistent/x.psm", "Prev=a");
            Assert.Equal(2, errors.Count);
            // The File error comes before the New error in the collected list.
            Assert.Equal("Parameter 'File': File /nonexistent/x.psm not found.", errors[0]);
            Assert.StartsWith("Parameter 'New': ", errors[1]);
        }

        [Fact]
        public void RenneTiaStartReportsAServerThatDoesNotAnswer()
        {
            var errors = Run("rennetia", "start", "Name=cube1", "ServerAddress=127.0.0.1");
            // The expected text includes a double space before "remote", exactly as the validator
            // produces it.
            Assert.Equal(new[] { "Parameter 'ServerAddress': Server Address 127.0.0.1 is non valid, or is not running  remote server layer components. Possible bad combination of binding protocol, port, or credentials." }, errors);
        }

        [Fact]
        public void ServiceFailureBecomesAnErrorResult()
        {
            var errors = Run("ecs", "stop", "Service=NoSuchService");
            // Stopping a service that does not exist yields exactly one error.
            Assert.Single(errors);
        }

        [Fact]
        public void BuildModeNamesMapToProcessTypes()
        {
            var v = new ValidateBuildMode();
            Assert.Equal(ProcessType.Full, v.Validate(null, "full").Result);
            Assert.Equal(ProcessType.DataUpdate, v.Validate(null, "changes").Result);
            Assert.Equal(ProcessType.MetaDataUpdate, v.Validate(null, "metadataonly").Result);
            // Mode names are matched case-sensitively: "full" maps to Full, but "Full" is an
            // error.
            Assert.True(v.Validate(null, "Full").IsError);
        }
    }
}
