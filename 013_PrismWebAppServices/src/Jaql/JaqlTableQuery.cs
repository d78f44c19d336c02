using System.Collections.Generic;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.IntelliAppServices.Data;


namespace Prism.Web.AppServices.Jaql
{
    using System.Dynamic;

    ///<summary>Describes jaql query that only queries rows</summary>
    public class JaqlTableQuery : JaqlPivotQuery
    {
        ///<summary>Internal constructor</summary>
        ///<param name="dsdoc">Datasource associated with this query</param>
        ///<param name="jaql">Query json</param>
        ///<param name="rows">Rows</param>
        ///<param name="scope">Datasource scope</param>
        internal JaqlTableQuery(DataSourceDocument dsdoc, obj jaql, List<JaqlQueryElementBase> rows, List<JaqlQueryElementBase> scope)
            : base(dsdoc, jaql, rows, null, null, scope)
        {
        }        
    }
}
