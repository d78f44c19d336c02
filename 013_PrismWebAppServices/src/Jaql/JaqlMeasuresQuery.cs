using System.Collections.Generic;
using System.Linq;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.DataFormatting;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using LanveRel.InformationSourceManager.Tools;
using Prism.Runtime.Base.Exceptions;


namespace Prism.Web.AppServices.Jaql
{
    using System.Dynamic;

    ///<summary>Describes measures query</summary>
    public class JaqlMeasuresQuery : JaqlQuery
    {
        ///<summary>Internal constructor</summary>
        ///<param name="dsdoc">Datasource associated with this query</param>
        ///<param name="jaql">Jaql instance</param>
        ///<param name="measures">Measures</param>
        ///<param name="scope">Datasource scope</param>
        internal JaqlMeasuresQuery(DataSourceDocument dsdoc, obj jaql, List<JaqlQueryElementBase> measures, List<JaqlQueryElementBase> scope) : base (dsdoc, jaql, scope)
        {
            PrismNullArgumentException.VerifyNotNull(measures, "measures");
            Measures = measures;
        }

        ///<summary>Gets query headers</summary>
        public List<JaqlQueryElementBase> Measures { get; private set; }

        /// <summary>
        /// Begins query processing. This is the first call that gets executed before query is being executed.
        /// </summary>
        /// <returns>The query that was built out of jaql pivot array</returns>
        protected override Query BeginQueryProcessCore()
        {
            var result = new Query(Datasource.DataSource);
            
            // Every measure must be a JaqlMeasureElement, or the cast throws InvalidCastException.
            result.Columns.Add(new QuerySection(MemberSlicer.CreateFromList(Measures.Select(m => ((JaqlMeasureElement)m).UalElement))));
            AppendScope(result);
            return result;
        }

        /// <summary>
        /// Serializes query output to the provided result writer
        /// </summary>
        /// <param name="query">The executed query</param>
        /// <param name="reader">Query output data</param>
        /// <param name="writer">Result writer instance</param>
        protected override void BuildResultCore(Query query, IDataReader reader, IResultWriter writer)
        {
            writer.WriteHeaders(Measures.Select(m=> m.Assignable.GetCaption()));
            // Only the first row is read; a query with no rows writes headers but no value block.
            if (!reader.Read())
                return;

            var values = new object[reader.FieldCount];
            reader.GetValues(values);
            for (var i = 0; i < values.Length; ++i)
                if (IsMaskedResponse)
                    values[i] = Measures[i].GenerateResultValue(values[i]);

            // true marks a single values row, unlike the pivot's multi-row output.
            writer.WriteStartValues(true);
            writer.WriteValues(values);
            writer.WriteEndValues(true);
        }
    }
}
