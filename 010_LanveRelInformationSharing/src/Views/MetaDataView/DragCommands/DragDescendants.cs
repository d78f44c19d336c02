/*
 * Turns a level dragged from the metadata tree into a set. If the level's connection is OLAP, the
 * set wraps a descendants slicer for that level, captioned with the resolved level caption.
 * Otherwise it is the all-members set of the level's parent dimension. Any other filter type, or a
 * filter with no generated selection, yields null, so the drag produces nothing.
 */
using System;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.Visualization.CustomControls.CustomTree;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Views.MetaDataView.DragCommands
{
	/// <summary>
	/// The command that answer to the drag command
	/// </summary>
	public class DragDescendants : CommandBase
	{
		public const string _Key = "DX.DragCommands.DragDescendants";
		private Prism.Runtime.AES.Host.Environment _env;


		/// <summary>
		/// Initializes a new instance of the <see cref="DragDescendants"/> class.
		/// </summary>
		/// <param name="env">The env.</param>
		internal DragDescendants(Prism.Runtime.AES.Host.Environment env)
			: base(DragDescendants._Key)
		{
			// A null environment fails here, when the command is built, not later when Execute
			// runs.
			if (env == null)
				throw Exceptions.NullReference("env");

			Caption = "Drag descendants";
			_env = env;
		}

		/// <summary>
		/// Executes the specified filter.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns></returns>
        public override object Execute(ISelectionFilter filter)
		{
			if (!(filter is LevelSelectionFilter))
				return null;

			if (filter.GeneratedSelection == null)
				return null;

			// The cast is unchecked, so a generated selection that is not an ILevel throws
			// InvalidCastException here instead of returning null.
			ILevel level = (ILevel)filter.GeneratedSelection;
            // Only OLAP connections get a descendants selection scoped to this level; any other
            // connection gets the whole parent dimension.
            if (level.ParentDataSource.ParentConnection.IsOlap)
            {
                DescendantsSlicer dSel = DescendantsSlicer.Create(level);
                dSel.Caption = MetadataCaptions.ResolveLevelCaption(level);

                return new Set(dSel);
            }

            return SetTools.CreateAllMembersSet(level.ParentDimension);
		}
	}
}
