// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the engine the application drives.
// A plain host: it installs nothing. It keeps the bundle's packages and variables in memory and raises the
// application's detect / plan / apply events in Burn's order, keeping the requests the application answers.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public sealed class Engine
    {
        private const int E_ABORT = unchecked((int)0x80004004);

        private readonly BootstrapperApplication _application;
        private readonly List<Package> _packages = new List<Package>();
        private readonly List<Tuple<string, Version, RelatedOperation>> _relatedBundles = new List<Tuple<string, Version, RelatedOperation>>();

        /// <summary>Attaches the engine and the command line to the application, as Burn does before Run.</summary>
        public Engine(BootstrapperApplication application, Command command)
        {
            _application = application;
            StringVariables = new Variables<string>();
            application.Engine = this;
            application.Command = command;
        }

        /// <summary>
        /// Creates the application that the assembly's BootstrapperApplicationAttribute names and attaches
        /// an engine to it, as Burn does when it loads a managed bootstrapper application.
        /// </summary>
        public static Engine Load(System.Reflection.Assembly applicationAssembly, Command command)
        {
            var attribute = (BootstrapperApplicationAttribute)Attribute.GetCustomAttribute(applicationAssembly, typeof(BootstrapperApplicationAttribute));
            if (attribute == null)
                throw new MissingMemberException(applicationAssembly.GetName().Name + " names no bootstrapper application (BootstrapperApplicationAttribute).");
            return new Engine((BootstrapperApplication)Activator.CreateInstance(attribute.BootstrapperApplicationType), command);
        }

        public Variables<string> StringVariables { get; private set; }

        /// <summary>The code the application quit with; null while it runs.</summary>
        public int? ExitCode { get; private set; }

        /// <summary>A package of the bundle, with the MSI features it holds.</summary>
        public void AddPackage(string packageId, PackageState state, params string[] features)
        {
            _packages.Add(new Package { Id = packageId, State = state, Features = features });
        }

        /// <summary>An installed bundle of the same family found on the machine.</summary>
        public void AddRelatedBundle(string productCode, Version version, RelatedOperation operation)
        {
            _relatedBundles.Add(Tuple.Create(productCode, version, operation));
        }

        /// <summary>Calls the application's Run, as Burn does on its UI thread.</summary>
        public void Run()
        {
            _application.InvokeRun();
        }

        public void Log(LogLevel level, string message)
        {
            Trace.WriteLine(string.Format("[{0}] {1}", level, message));
        }

        public void CloseSplashScreen()
        {
        }

        public void Quit(int exitCode)
        {
            ExitCode = exitCode;
        }

        public void Detect()
        {
            _application.OnDetectBegin(new DetectBeginEventArgs(_packages.Any(p => p.State == PackageState.Present), _packages.Count));
            foreach (var bundle in _relatedBundles)
                _application.OnDetectRelatedBundle(new DetectRelatedBundleEventArgs(bundle.Item1, bundle.Item2, bundle.Item3));
            foreach (var package in _packages)
                _application.OnDetectPackageComplete(new DetectPackageCompleteEventArgs(package.Id, 0, package.State));
            _application.OnDetectComplete(new DetectCompleteEventArgs(0));
        }

        public void Plan(LaunchAction action)
        {
            foreach (var package in _packages)
            {
                var begin = new PlanPackageBeginEventArgs(package.Id, DefaultRequest(action, package.State));
                _application.OnPlanPackageBegin(begin);
                package.Requested = begin.State;
                foreach (var feature in package.Features)
                {
                    var defaultState = package.Requested == RequestState.Present || package.Requested == RequestState.Repair ? FeatureState.Local : FeatureState.Absent;
                    _application.OnPlanMsiFeature(new PlanMsiFeatureEventArgs(package.Id, feature, defaultState));
                }
                _application.OnPlanPackageComplete(new PlanPackageCompleteEventArgs(package.Id, 0, package.State, package.Requested));
            }
            _application.OnPlanComplete(new PlanCompleteEventArgs(0));
        }

        /// <summary>
        /// Carries out the plan on the in-memory package table, raising the apply events on the engine's
        /// own thread: as in Burn, Apply returns at once.
        /// </summary>
        public void Apply(IntPtr hwndParent)
        {
            new System.Threading.Thread(ApplyPlan) { IsBackground = true }.Start();
        }

        private void ApplyPlan()
        {
            var begin = new ApplyBeginEventArgs();
            _application.OnApplyBegin(begin);
            int status = begin.Result == Result.Cancel ? E_ABORT : 0;
            var planned = _packages.Where(p => p.Requested != RequestState.None).ToList();
            for (int i = 0; i < planned.Count && status == 0; i++)
            {
                int overall = (i + 1) * 100 / planned.Count;
                var execute = new ExecuteProgressEventArgs(planned[i].Id, 100, overall);
                _application.OnExecuteProgress(execute);
                var progress = new ProgressEventArgs(100, overall);
                _application.OnProgress(progress);
                if (execute.Result == Result.Cancel || progress.Result == Result.Cancel)
                    status = E_ABORT;
                else
                    planned[i].State = planned[i].Requested == RequestState.Absent || planned[i].Requested == RequestState.ForceAbsent ? PackageState.Absent : PackageState.Present;
            }
            _application.OnApplyComplete(new ApplyCompleteEventArgs(status));
        }

        private static RequestState DefaultRequest(LaunchAction action, PackageState state)
        {
            switch (action)
            {
                case LaunchAction.Uninstall: return RequestState.Absent;
                case LaunchAction.Repair: return RequestState.Repair;
                case LaunchAction.Install: return RequestState.Present;
                case LaunchAction.Modify: return state == PackageState.Present ? RequestState.Present : RequestState.None;
                default: return RequestState.None;
            }
        }

        private sealed class Package
        {
            public string Id;
            public PackageState State;
            public RequestState Requested;
            public string[] Features;
        }
    }

    /// <summary>The engine's named variables.</summary>
    public sealed class Variables<T>
    {
        private readonly Dictionary<string, T> _values = new Dictionary<string, T>();

        /// <summary>An unset variable cannot be read, as in Burn.</summary>
        public T this[string name]
        {
            get
            {
                T value;
                if (!_values.TryGetValue(name, out value))
                    throw new KeyNotFoundException("Variable not found: " + name);
                return value;
            }
            set { _values[name] = value; }
        }

        public bool Contains(string name)
        {
            return _values.ContainsKey(name);
        }
    }
}
