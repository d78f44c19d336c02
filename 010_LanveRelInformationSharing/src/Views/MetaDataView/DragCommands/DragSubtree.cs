/*
 * Turns members dragged from the metadata tree into a subtree selection. The filter's cloned
 * members become the ancestor of a SubTreeSlicer that also includes the ancestor itself, and the
 * slicer is wrapped in a Set. Non-member filters, a missing generated selection or missing cloned
 * members all yield null.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragSubtree : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragSubtree";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragSubtree"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragSubtree(Prism.Runtime.AES.Host.Environment env)
			: base(DragSubtree._Key)
		{
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag subtree";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
		public override object Execute(ISelectionFilter filter)
		{
			if (!(filter is MemberSelectionFilter))
				return null;

			if (filter.GeneratedSelection == null)
				return null;

			object mem = (filter as MemberSelectionFilter).ClonedMembers;

			if( mem != null )
			{
				
				SubTreeSlicer subtree = new SubTreeSlicer();
				subtree.Parameters["Ancestor"].Assign(mem as Prism.Libraries.QuestionComposition.Data.Slicers.MemberSlicer);
				// With this set to true, the dragged members themselves stay in the result next to
				// their descendants.
				subtree.Parameters["Include Ancestor"].Assign((StaticBoolean)true);
				// The caption is read only after the ancestor is assigned, so it follows the
				// dimensionality of the dragged members.
				subtree.Caption = subtree.Dimensionality.Caption;
				mem = new Set(subtree);
			}

			// Either the new subtree Set or null when the filter had no cloned members.
			return mem;
			
		}
	}
}
