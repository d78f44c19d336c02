/*
 * Adds a default accumulating field name to the table connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IAccumulativeTableProperties : ITableConnectionProperties {
        string DefaultAccumulatingFieldName { get; set; }
    }
}
