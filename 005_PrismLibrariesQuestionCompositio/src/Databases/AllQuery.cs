/*
 * Query type that adds nothing to DatabaseQuery and carries no parameters.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    using System.Xml.Serialization;

    public class AllQuery : DatabaseQuery
    {
        public AllQuery() {}
    }
}
