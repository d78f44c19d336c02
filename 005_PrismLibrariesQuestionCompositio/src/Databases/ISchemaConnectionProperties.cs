/*
 * Adds a schema name to the base connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ISchemaConnectionProperties : IConnectionProperties {
        string Schema { get; set; }
    }
}
