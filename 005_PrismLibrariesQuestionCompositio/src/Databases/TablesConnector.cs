/*
 * Describes how two tables join as an ordered list of column edges. Each edge maps a source column
 * name to a target column name and carries a weight. AddColumnEdge appends to the edge list and to
 * three parallel lists in the same call, so index i in each list refers to the same edge. The
 * internal accessors hand out fresh list copies. Equality compares edges by position and ignores
 * weights.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class TablesConnector
    {
        /// <summary>
        /// List of source columns
        /// </summary>
        private List<string> sourceColumns;

        /// <summary>
        /// List of target columns
        /// </summary>
        private List<string> targetColumns;

        /// <summary>
        /// Corresponding weights of the column edges
        /// </summary>
        private List<int> connectorWeights;

        /// <summary>
        /// This list is kept in step with the three lists above, and only AddColumnEdge writes to
        /// any of them.
        /// </summary>
        private List<ColumnEdge> edges;

        /// <summary>
        /// Each accessor returns a new list, so callers cannot change the connector through it. For
        /// Edges, the ColumnEdge objects themselves are still shared.
        /// </summary>
        internal List<string> SourceColumns
        {
            get { return new List<string>(sourceColumns); }
        }

        internal List<string> TargetColumns
        {
            get { return new List<string>(targetColumns); }
        }

        internal List<int> ConnectorWeights
        {
            get { return new List<int>(connectorWeights); }
        }

        internal List<ColumnEdge> Edges
        {
            get { return new List<ColumnEdge>(edges); }
        }

        public TablesConnector()
        {
            edges = new List<ColumnEdge>();
            sourceColumns = new List<string>();
            targetColumns = new List<string>();
            connectorWeights = new List<int>();
        }

        public TablesConnector(string sourceColumn, string targetColumn, int connectorWeight)
            : this()
        {
            AddColumnEdge(sourceColumn, targetColumn, connectorWeight);
        }

        /// <summary>
        /// Appends without checking for duplicates or nulls, so the same pair can appear twice.
        /// </summary>
        public void AddColumnEdge(string sourceColumn, string targetColumn, int connectorWeight)
        {
            ColumnEdge edge = new ColumnEdge(sourceColumn, targetColumn, connectorWeight);
            edges.Add(edge);
            sourceColumns.Add(sourceColumn);
            targetColumns.Add(targetColumn);
            connectorWeights.Add(connectorWeight);
        }

        /// <summary>
        /// Joins the edges as source-&gt;target separated by "; ", so two edges give "a-&gt;x;
        /// b-&gt;y" and an empty connector gives an empty string.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < edges.Count; i++)
            {
                sb.Append(edges[i].SourceColumn);
                sb.Append("->");
                sb.Append(edges[i].TargetEdge);
                if (i < edges.Count - 1)
                {
                    sb.Append("; ");
                }
            }
            return sb.ToString();
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (!(obj is TablesConnector))
            {
                return false;
            }
            TablesConnector connector = (TablesConnector)obj;
            // Connectors with different edge counts are unequal. Otherwise edges are matched index
            // by index, so the same edges in a different order compare unequal.
            if (connector.edges.Count != this.edges.Count)
            {
                return false;
            }
            bool areEqual = true;
            for (int i = 0; i < this.edges.Count; i++)
            {
                // Weight is not compared, so connectors that differ only in weights are equal.
                if (!this.edges[i].SourceColumn.Equals(connector.edges[i].SourceColumn) ||
                    !this.edges[i].TargetEdge.Equals(connector.edges[i].TargetEdge))
                {
                    areEqual = false;
                }
            }
            return areEqual;
        }
    }

    /// <summary>
    /// A single link from a source column to a target column. TargetEdge holds the target column
    /// name passed to the constructor.
    /// </summary>
    public class ColumnEdge
    {
        public string SourceColumn { get; set; }

        public string TargetEdge { get; set; }

        public int Weight { get; set; }

        public ColumnEdge(string sourceColumn, string targetColumn, int weight)
        {
            SourceColumn = sourceColumn;
            TargetEdge = targetColumn;
            Weight = weight;
        }
    }
}
