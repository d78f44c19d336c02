// Identity of WPF's PresentationFramework, which the parts reference (version 4.0.0.0, token 31bf3856ad364e35).
using System.Reflection;

[assembly: AssemblyVersion("4.0.0.0")]
[assembly: AssemblyTitle("PresentationFramework (runtime stand-in)")]
