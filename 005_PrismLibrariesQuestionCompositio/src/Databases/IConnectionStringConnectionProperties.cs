/*
 * Adds a raw connection string to the base connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IConnectionStringConnectionProperties : IConnectionProperties {
        string ConnectionString { get; set; }
    }
}
