/*
 * These are context-menu items for the data explorer tree. Each Execute receives the tree, its
 * current selection filter and the selected nodes, and returns without action when the filter type
 * or selection does not fit. The refresh items reset dimensions, reload set members or reload a
 * repository folder. The delete items collect the IFile behind repository-backed nodes and pass
 * them to the RepositoryDocument instance for removal. SelectDescendants and
 * CreateCustomMeasureFromSet reuse base classes by overriding a single hook.
 */
using System;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.RepositoryServices;
using LanveRel.Visualization.CustomControls.CustomTree;
using LanveRel.InformationSharing.Views.MetaDataView.MenuCommands;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using LanveRel.Repository.Interfaces;
using System.Collections.Generic;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands {
	public class RefreshDimension : CustomTreeMenuItem {

		public const string _Key = "DX_Menu_RefreshDim";

		Environment _env;

		internal RefreshDimension(Environment env)
			: base("&Refresh", ISImages.GetImage(ISCommands.Refresh), _Key) {

			if (env == null)
				throw Exceptions.NullReference("env");

			_env = env;
		}

		/// <summary>
		/// The item acts only on exactly one selected DimensionNode under a dimension or
		/// multi-level dimension filter. The node is collapsed before its children are cleared and
		/// rebuilt from the reset dimension, and it is re-expanded only if it was open. For
		/// example, an expanded node with 5 children is collapsed, emptied, rebuilt and expanded
		/// again. All of this happens between BeginUpdate and EndUpdate.
		/// </summary>
		public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection) {
			if ((selection.Count != 1) || (!(selection[0] is DimensionNode)))
				return;

			if ((!(filter is DimensionSelectionFilter)) && (!(filter is MultiLevelDimensionSelectionFilter)))
				return;

			DimensionNode dN = selection[0] as DimensionNode;

			tree.BeginUpdate();
			bool expanded = false;
			if (dN.IsExpanded) {
				expanded = true;
				dN.Collapse();
			}

			#region Refresh linked Dimensions
			// A multi-level node also resets each of its linked dimensions, not just its own.
			if(dN is MultiLevelDimensionNode) {
				foreach(IDimension dim in (dN as MultiLevelDimensionNode).LinkedDimensions)
					dim.Reset();
			}
			#endregion

			dN.Nodes.Clear();

			dN.Dimension.Reset();
			dN.CreateNodes();

			if (expanded)
				dN.Expand();

			tree.EndUpdate();
		}
	}

	public class RefreshRepositoryFilterNode : CustomTreeMenuItem {

		public const string _Key = "DX_Menu_RefreshFilterNode";

		Environment _env;

		internal RefreshRepositoryFilterNode(Environment env)
			: base("Refresh Folder", ISImages.GetImage(ISCommands.Refresh),_Key) {

			if (env == null)
				throw Exceptions.NullReference("env");

			_env = env;
		}

		public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection) {
			if (!(filter is RepositoryFilterSelectionFilter))
				return;

			RepositoryFilterSelectionFilter rF = filter as RepositoryFilterSelectionFilter;
			// The folder is taken from the filter's LastSelection rather than from the selection
			// argument, and only its first node counts.
			if ((rF.LastSelection == null) || (rF.LastSelection.IsEmpty))
				return;

			RepositoryFilterNode rFN = rF.LastSelection[0] as RepositoryFilterNode;
			if (rFN == null)
				return;

			rFN.RefreshNodes(true);
		}
	}

	public class RefreshSets : CustomTreeMenuItem {

		public const string _Key = "DX_Menu_RefreshSets";

		Environment _env;

		internal RefreshSets(Environment env)
			: base("&Refresh", ISImages.GetImage(ISCommands.Refresh), _Key) {

			if (env == null)
				throw Exceptions.NullReference("env");

			IsFirstInGroup = true;

			_env = env;
		}

		public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection) {
			if (!(filter is SetSelectionFilter))
				return;

			// Only the first selected node is refreshed, even when several sets are selected.
			if (selection.IsEmpty)
				return;

			(selection[0] as SetNode).RefreshMembers();
		}
	}

	public class RemoveRepositoryNodes : CustomTreeMenuItem {

		public const string _Key = "DX_Menu_RemoveRepositoryNodes";

		Environment _env;
		bool _silentRemoval;

		internal RemoveRepositoryNodes(Environment env)
			: base("Dele&te", null, _Key) {

			if (env == null)
				throw Exceptions.NullReference("env");

			_env = env;
		}

		/// <summary>
		/// This value is passed straight to RepositoryDocument.Remove as its second argument.
		/// </summary>
		internal bool SilentRemoval {
			get { return _silentRemoval; }
			set { _silentRemoval = value; }
		}

		/// <summary>
		/// Selected nodes that are not RepositoryDataNodes are skipped. The list may therefore be
		/// empty and is still passed to Remove. Focus returns to the tree afterwards.
		/// </summary>
		public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection) {
			List<IFile> files = new List<IFile>(selection.Count);
			RepositoryDataNode node;
			for (int i = 0; i < selection.Count; i++) {
				node = selection[i] as RepositoryDataNode;
				if (node != null)
					files.Add((node.CachedObject.File));
			}
			RepositoryDocument.GetInstance().Remove(files, _silentRemoval);
			tree.Focus();
		}
	}

	public class SelectDescendants : SelectChildren {

		public const string _Key = "DX_Menu_SelectDescendants";

		internal SelectDescendants(Environment env, CustomTree tree)
			: base(env, tree, "&Select Descendants", _Key) {
		}

		/// <summary>
		/// After an expansion, the first selected node is deselected and its direct children are
		/// selected instead. The whole batch runs inside one tree update.
		/// </summary>
		protected override void NodeExpanded(object sender, EventArgs e) {
			if (_tree.SelectedNodes.IsEmpty)
				return;

			LanveRel.Visualization.CustomControls.CustomTree.CustomTreeNode n = _tree.SelectedNodes[0];
			// Nothing changes if the first selected node is collapsed or has no children.
			if ((!_tree.SelectedNodes[0].IsExpanded) || (!_tree.SelectedNodes[0].HasNodes))
				return;
			_tree.BeginUpdate();
			n.DeSelect();
			for (int i = 0; i < n.Nodes.Count; i++) {
				n.Nodes[i].Select();
			}
			_tree.EndUpdate();
		}
	}

	public class CreateCustomMeasureFromSet : CreateCustomMeasure {

		public const string _Key = "DX_Menu_CMSet";

		internal CreateCustomMeasureFromSet(Environment env, DataExplorer dataExplorer)
			: base(env, dataExplorer, _Key) {
		}

		/// <summary>
		/// A null return means no set is available: either the filter is not a SetSelectionFilter
		/// (after the assertion is reported) or the filter does not hold exactly one set. With two
		/// sets selected, for example, this returns null.
		/// </summary>
		protected override Set GetSet() {
			if(!ErrorReporting.Assert(_dataExplorer.Tree.SelectionFilter is SetSelectionFilter, "CreateCustomMeasureFromSet", "GetSet", "Expecting loaded SetSelectionFilter"))
				return null;
			SetSelectionFilter sF = _dataExplorer.Tree.SelectionFilter as SetSelectionFilter;
			if (sF.Sets.Count != 1)
				return null;

			return sF.Sets[0];
		}
	}

	#region Widgets
	public class ClearWidgets : CustomTreeMenuItem {

		public const string _Key = "DX_Menu_ClearWidgets";

		Environment _env;

		internal ClearWidgets(Environment env)
			: base("&Clear All", null, _Key) {
			if (env == null)
				throw Exceptions.NullReference("env");

			IsFirstInGroup = true;

			_env = env;
		}

		/// <summary>
		/// Clear All gathers the files of every child of the widgets node taken from the filter's
		/// LastSelection and removes them all in one call, without silent removal.
		/// </summary>
		public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection) {
			WidgetsSelectionFilter w = filter as WidgetsSelectionFilter;
			if (w == null)
				return;

			if ((w.LastSelection == null) || (w.LastSelection.IsEmpty))
				return;

			WidgetsNode node = w.LastSelection[0] as WidgetsNode;
			if ((node == null) || (!node.HasNodes))
				return;

			IFile[] files = new IFile[node.Nodes.Count];
			for (int i = 0; i < node.Nodes.Count; i++) {
				// Every child is treated as a WidgetNode, and its widget's file is the one
				// removed.
				files[i] = (node.Nodes[i] as WidgetNode).WidgetData.File;
			}
			RepositoryDocument.GetInstance().Remove(files, false);
		}
	}
	#endregion Widgets
}
