using System.Runtime.CompilerServices;

// The unit tests reach the internal server history and credentials.
[assembly: InternalsVisibleTo("LanveRel.Abacus.UI.Tests")]
