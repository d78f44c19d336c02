/*
 * Groups layout vertices by the SQL data type that occurs most often among their table's columns,
 * keyed by that type's enum name. Generate walks the vertices, skips merged-column hosts, asks
 * GetDominationByDataType for each table's most frequent type and appends the vertex to that
 * group. The instance itself is the result, so groups from repeated calls on one instance
 * accumulate.
 */
using System.Collections.Generic;
using System.Data;
using System.Windows;
using LanveRel.Abacus.UI.Diagram.Views.Hosts;

namespace LanveRel.Abacus.UI.Diagram.Layout
{
    public class Domination:Dictionary<string, List<Vertex>>
    {
        /// <summary>
        /// Counts each column type and takes a new winner only when its count strictly passes the
        /// running maximum, so ties go to the type that reached that count first. Example: Int,
        /// NVarChar, NVarChar, Int gives NVarChar, which reaches 2 first; a table with no columns
        /// yields Variant.
        /// </summary>
        private SqlDbType GetDominationByDataType(LanveRel.InformationSourceManager.Abacus.Model.Table table)
        {
            int max = 0;
            SqlDbType domination = SqlDbType.Variant;
            Dictionary<SqlDbType, int> dataTypes = new Dictionary<SqlDbType, int>();

            foreach (var col in table.Columns)
            {
                if (!dataTypes.ContainsKey(col.DataType))
                {
                    dataTypes.Add(col.DataType, 0);
                }
                dataTypes[col.DataType]++;
                if (dataTypes[col.DataType] > max)
                {
                    max = dataTypes[col.DataType];
                    domination = col.DataType;
                }
            }
            return domination;
        }
    
        public Domination Generate(List<Vertex> vertices)
        {
            if (vertices == null)
            {
                // A null list gives null rather than an empty grouping.
                return null;
            }

            foreach (var vertex in vertices)
            {
                if (!vertex.IsMergedColumnHost)
                {
                    SqlDbType domination = GetDominationByDataType(vertex.TableHost.Table);
                    if (!this.ContainsKey(domination.ToString()))
                    {
                        this.Add(domination.ToString(), new List<Vertex>());
                    }
                    this[domination.ToString()].Add(vertex);
                }
            }
            return this;
        }
    }
}
