using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("RenneTia.Server.Tests")]
