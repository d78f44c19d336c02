using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Slicers;


namespace Prism.Web.AppServices.Jaql
{
    using System.Dynamic;

    ///<summary>Descibes table plus query</summary>
    public class JaqlTablePlusQuery : JaqlPivotQuery
    {
        ///<summary>Internal constructor</summary>
        ///<param name="dsdoc">Datasource associated with this query</param>
        ///<param name="jaql">Query json</param>
        ///<param name="rows">Rows</param>
        ///<param name="measures">Measures</param>
        ///<param name="scope">Datasource scope</param>
        internal JaqlTablePlusQuery(DataSourceDocument dsdoc, obj jaql, List<JaqlQueryElementBase> rows, List<JaqlQueryElementBase> measures, List<JaqlQueryElementBase> scope)
            : base(dsdoc, jaql, rows, null, measures, scope)
        {
        }        
    }
}
