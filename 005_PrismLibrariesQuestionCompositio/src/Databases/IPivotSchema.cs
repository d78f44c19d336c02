/*
 * Extends a table schema with a pivot layout. Row-axis entries, column-axis entries and levels are
 * keyed by data column. Measures are held both as a list and by name, along with the measures
 * axis, its dimension count and the measures' position in it, plus the slicers that scope the
 * query.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Common.Collections;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IPivotSchema : ITableSchema {
        Dictionary<IDataColumn, IAssignable> RowsAxis { get; }
        Dictionary<IDataColumn, IAssignable> ColumnsAxis { get; }
        Dictionary<IDataColumn, ILevel> Levels { get; }
        List<IMember> MeasuresList { get; }
        Dictionary<string, IMember> MeasuresDictionary { get; }
        Axis MeasuresAxis { get; }
        int MeasuresAxisDimCount {get;}
        int MeasuresPositionInAxis { get;}
        List<ISlicer> Scope { get; }
    }
}
