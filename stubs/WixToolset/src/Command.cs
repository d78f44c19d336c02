// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the command line Burn starts the application with.
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public sealed class Command
    {
        private readonly string[] _args;

        public Command(LaunchAction action, Display display, RelationType relation, params string[] args)
        {
            Action = action;
            Display = display;
            Relation = relation;
            _args = args ?? new string[0];
        }

        public LaunchAction Action { get; private set; }

        public Display Display { get; private set; }

        public RelationType Relation { get; private set; }

        public string[] GetCommandLineArgs()
        {
            return (string[])_args.Clone();
        }
    }
}
