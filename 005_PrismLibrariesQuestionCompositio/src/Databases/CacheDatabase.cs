/*
 * Declares an abstract type with no members besides a protected parameterless constructor, so only
 * a derived class can create an instance.
 */
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data.SqlTypes;

using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public abstract class CacheDatabase
    {
        #region Constructors

        protected CacheDatabase()
        {
        }

        #endregion
    }
}
