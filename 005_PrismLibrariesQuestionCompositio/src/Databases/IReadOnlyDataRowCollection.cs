/*
 * Adds row membership tests and position lookup to indexed row access.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IReadOnlyDataRowCollection : IDataRowContainer
    {
        bool Contains(IDataRow row);
        int IndexOf(IDataRow row);
    }
}
