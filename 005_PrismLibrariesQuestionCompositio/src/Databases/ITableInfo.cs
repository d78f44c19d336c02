/*
 * Bundles a table with the conversion errors collected for its rows, its metadata definition, and
 * a mapping from metadata items to metadata items.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Metadata;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITableInfo {
        ITable Table { get; }
        List<ErroneousRowItem> ConversionErrors { get; }
        MetaDataDefinition Definition { get; }
        Dictionary<IMetaData, IMetaData> DefinitionMapping { get; }
    }
}
