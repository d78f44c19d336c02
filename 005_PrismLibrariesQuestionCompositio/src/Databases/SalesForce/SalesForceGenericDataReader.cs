/*
 * Hands the reader from the Salesforce command to GenericDataReader and adds no members, so the
 * base class does all reading.
 */
using System.Data;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    /// <summary>
    /// Reader returned by SalesForceGenericCommand.
    /// </summary>
    public class SalesForceGenericDataReader : GenericDataReader
    {
        public SalesForceGenericDataReader(IDataReader reader)
            : base(reader)
        {
        }
    }
}
