// Stand-in for the WiX Toolset v3 Burn managed bootstrapper API (BootstrapperCore): the enums the callers use.
namespace Microsoft.Tools.WindowsInstallerXml.Bootstrapper
{
    public enum LaunchAction { Unknown, Help, Layout, Uninstall, Install, Modify, Repair }

    public enum Display { Unknown, Embedded, None, Passive, Full }

    public enum LogLevel { None, Standard, Verbose, Debug, Error }

    public enum RelationType { None, Detect, Upgrade, Addon, Patch, Dependent, Update }

    public enum RelatedOperation { None, Downgrade, MinorUpdate, MajorUpgrade, Remove, Install, Repair }

    public enum PackageState { Unknown, Obsolete, Absent, Cached, Present, Superseded }

    public enum RequestState { None, ForceAbsent, Absent, Cache, Present, Repair }

    public enum FeatureState { Unknown, Absent, Advertised, Local, Source }

    public enum ErrorType { Elevate, WindowsInstaller, ExePackage }

    public enum Result { Error = -1, None, Ok, Cancel, Abort, Retry, Ignore, Yes, No, Close, Help, TryAgain, Continue, Restart, Download, Suspend, Reload }
}
