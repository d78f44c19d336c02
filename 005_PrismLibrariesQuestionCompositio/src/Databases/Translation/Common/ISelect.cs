/*
 * Describes one SELECT statement as a tree element. Boolean flags switch optional SQL parts on or
 * off, such as DISTINCT, TOP, OFFSET, INTO, WITH CUBE or the FROM clause, and element properties
 * hold the content each part is built from.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;

namespace Prism.Libraries.QuestionComposition.Databases.Translation.Common
{
    public interface ISelect : IElement, ISerialize, INode, ICloneable
    {
        bool AscendingOrder { get; set; }
        bool Distinct { get; set; }
        bool UseTop { get; set; }
        bool UseOffset { get; set; }
        /// <summary>
        /// With this set, TOP n asks for n percent of the rows rather than n rows.
        /// </summary>
        bool UsePercentInTop { get; set; }
        bool SelectAll { get; set; }
        bool UseInTo { get; set; }
        bool UseWithCube { get; set; }
        bool NoFromClause { get; set; }

        Int64 Top { get; set; }
        Int64 Offset { get; set; }
        IElement WhereClause { get; set; }
        IElement SructedTableName { get; set; }
        IElement InToClause { get; set; }
        IElement Having { get; set; }
        ElementCollection Columns { get; set; }
        ElementCollection OrderBy { get; set; }
        List<OrderByDirection> OrderByDirections { get; set; }
        ElementCollection GroupBy { get; set; }

        ElementCollection ColumnsClone();
        ElementCollection GroupByClone();
        ElementCollection OrderByClone();
    }
}
