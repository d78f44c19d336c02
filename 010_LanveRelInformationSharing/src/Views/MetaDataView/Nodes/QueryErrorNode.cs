/*
 * A leaf node that reports a failed query under a fixed caption. It keeps the QueryError in Tag,
 * and the QueryError property reads it back.
 */
using LanveRel.InformationSharing.Views.MetaDataView.VisualImplementations;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Resources;
using System;

namespace LanveRel.InformationSharing.Views.MetaDataView.Nodes
{
	public class QueryErrorNode : CustomTreeNode, IDataExplorerNode
	{
		internal QueryErrorNode( QueryError qerror ) : base( "Error occured in last Query" )
		{
			// A new GUID for each instance means two error nodes never share a key.
			Key = Guid.NewGuid();
			Tag = qerror;
			Image = ResourceExtractor.GetImage("StatusElements.error_flag.png");

            ShowExpansionIndicator = false;

            AllowMultiSelection = false;

            Implementation = new QueryErrorVI();
        }

		/// <summary>
		/// Read-only.
		/// </summary>
		public QueryError QueryError { get { return Tag as QueryError; } }
	}
}
