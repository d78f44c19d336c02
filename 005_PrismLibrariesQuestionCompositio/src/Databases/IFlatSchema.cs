/*
 * Extends a table schema with a map from data columns to measure members, which ties the columns
 * of a flat table to members of the metadata model.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IFlatSchema : ITableSchema {
        Dictionary<IDataColumn, IMember> Measures { get; }
    }

}
