using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Prism.Service.Migration.Tests")]
