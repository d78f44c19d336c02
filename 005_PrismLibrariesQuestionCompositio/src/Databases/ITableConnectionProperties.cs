/*
 * Adds a table name to the base connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ITableConnectionProperties : IConnectionProperties {
        string Table { get; set; }
    }
}
