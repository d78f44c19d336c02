/*
 * Declares an internal callback type that takes an ADO.NET connection to close.
 */
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases {
    internal delegate void CloseConnectionCallback(IDbConnection connection);
}
