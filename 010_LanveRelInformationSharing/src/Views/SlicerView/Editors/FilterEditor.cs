/*
 * Shows a filter parameter as a vertical stack of CriteriaGroup elements, one for each AndOperator
 * in the parameter's value, with an OR label drawn between neighbouring groups. User edits are not
 * applied directly. The Fire methods turn them into non-undoable commands on the filter or
 * criteria documents. InsertCriteriaGroup, RemoveCriteriaGroup, InsertCriteria and RemoveCriteria
 * change the visual groups. RecalcGroups stacks the groups and resets the editor height. The
 * _updating flag suppresses that restacking during bulk rebuilds in Assign and UnAssign, and it
 * also stops minimum-width propagation from re-entering itself.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Expressions;


namespace LanveRel.InformationSharing.Views.SlicerView.Editors
{
	/// <summary>
	/// Summary description for FilterEditor.
	/// </summary>
	public class FilterEditor: SlicerEditorBase, IFilterEditor
	{
		internal const int MaxCriteriasCount = 4;
		#region Constructors & Destructor

		public FilterEditor(Canvas canvas, SlicerView s, Parameter param, ParameterDocument pDoc)
			: base(canvas, s, param, param.Name, ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "FILTER_EDITOR_CAPTION"), null, pDoc)
		{
		}

		#endregion

		#region Private Members

		/// <summary>
		/// While true, RecalcGroups returns at once and UpdateMinWidth stores the width without
		/// propagating it.
		/// </summary>
		private bool _updating = false;
		/// <summary>
		/// Last minimum width reported by a child, margins included, returned by MinWidth.
		/// </summary>
		private int oMinWidth = 0;
		/// <summary>
		/// Groups in display order, also reachable by EID. Each group is also a child element of
		/// this editor.
		/// </summary>
		private GraphicElementsCollection oGroups;
		/// <summary>
		/// Group under the pointer when the context menu was built, consumed by OnMenuItemExecuted.
		/// </summary>
		private CriteriaGroup oContextMenuElement = null;

		#endregion

		#region Private Constants

		/// <summary>
		/// Margin on each side of a group, and the gap between stacked groups.
		/// </summary>
		internal static int cHDistance = 4;
		internal static int cVDistance = 8;
		internal static Font AndOrFont = new Font("Microsoft Sans Serif", 7.75f);

		#endregion

		#region Properties

		internal GraphicElementsCollection Groups
		{
			get { return oGroups; }
		}

		/// <summary>
		/// Throws ArgumentException for an unknown EID rather than returning null.
		/// </summary>
		internal CriteriaGroup GetGroup(string eid)
		{
			if (oGroups.Contains(eid))
				return oGroups[eid] as CriteriaGroup;
			throw new ArgumentException("Group not found!");
		}

		protected int FirstGroupPosition
		{
			// Groups start 8 pixels below the caption.
			get { return oCaption.Bottom + 8; }
		}

		#endregion

		#region Private Functionality

		/// <summary>
		/// The first group is pinned to FirstGroupPosition, and each later group starts cVDistance
		/// below the bottom of the one before. Every group is as wide as the editor minus both
		/// margins: with an editor 300 wide, groups are 292 wide, and a first group ending at 60
		/// puts the second at Y 68. Height is recalculated even when there are no groups.
		/// </summary>
		protected void RecalcGroups()
		{
			if (oGroups == null)
				return;
			if (_updating)
				return;

			if (!oGroups.IsEmpty)
			{
				if (oGroups.FirstElement.Y != FirstGroupPosition)
					oGroups.FirstElement.Y = FirstGroupPosition;

				// Width is assigned only when it differs, which avoids a needless size change on
				// the first group.
				if (oGroups[0].Width != this.Width - cHDistance * 2)
					oGroups[0].Width = this.Width - (cHDistance * 2);

				for (int i = 1; i < oGroups.Count; i++)
				{
					oGroups[i].Y = oGroups[i - 1].Bottom + cVDistance;
					oGroups[i].Width = this.Width - (cHDistance * 2);
				}
			}
			this.Height = CalculateHeight();
		}

		#endregion

		#region IFilterEditor Implementation

		/// <summary>
		/// Passes the dimensionality to every criteria element in every group.
		/// </summary>
		public void InvokeDimensionalityAssigned(IDimension dimensionality)
		{
			for (int i = 0; i < oGroups.Count; i++)
			{
				CriteriaGroup cg = oGroups[i] as CriteriaGroup;
				for (int j = 0; j < cg.Criterias.Count; j++)
				{
					(cg.Criterias[j]as CriteriaElementBase).InvokeDimensionalityAssigned(dimensionality);
				}
			}
		}

		/// <summary>
		/// Only parameter slots 0 and 1 are accepted, and each null argument throws before any
		/// command is created.
		/// </summary>
		public void FireSetCriteriaParameter(CriteriaDocument doc, int index, IAssignable val, string opId)
		{
			if (doc == null)
				throw new NullReferenceException("Non null params");
			if (val == null)
				throw new NullReferenceException("Non null params");
			if (opId == null)
				throw new NullReferenceException("Non null params");
			if (index < 0 || index > 1)
				throw new IndexOutOfRangeException("Illegal index");

			SetCriteriaParameterCommand cmd =
				doc.CreateContextCommand("SetCriteriaParameter") as SetCriteriaParameterCommand;
			// Commands issued from this editor do not take part in undo.
			cmd.SupportUndo = false;
			cmd.Execute(index, val, opId);
		}

		public void FireUpdateCriteria(CriteriaDocument doc, OperatorBase op)
		{
			if (doc == null)
				throw new NullReferenceException("Non null params");
			if (op == null)
				throw new NullReferenceException("Non null operator");

			UpdateCriteriaCommand cmd = doc.CreateContextCommand("UpdateCriteria") as UpdateCriteriaCommand;
			cmd.SupportUndo = false;
			cmd.Execute(op);
		}

		public SlicerDocument ParentSlicerDocument
		{
			get { return this.ParameterDocument.Parent as SlicerDocument; }
		}

		public FilterDocument ParentFilterDocument
		{
			get { return this.ParameterDocument as FilterDocument; }
		}
		
		public bool GiveContextToCriterias
		{
			get { return false; }
		}

		public virtual void FireAddCriteria(OperatorBase criteria, string id, int index)
		{
            // SlicerView can veto the addition, in which case nothing happens. The target group is
            // found in the filter document by id.
            if (!SlicerView.CheckBeforeCriteriaAddition(this))
				return;
			InsertCriteriaCommand cmd =
				ParentFilterDocument.GetGroup(id).CreateContextCommand("CG_InsertCriteria") as InsertCriteriaCommand;
			cmd.SupportUndo = false;
			cmd.Execute(index, criteria);
		}

		public virtual void FireRemoveCriteria(CriteriaElementBase criteria, string id)
		{
			RemoveCriteriaCommand cmd =
				ParentFilterDocument.GetGroup(id).CreateContextCommand("CG_RemoveCriteria") as RemoveCriteriaCommand;
			cmd.SupportUndo = false;

			cmd.Execute(criteria.EID);
		}

		public bool UpdateMinWidth(int newMinWidth, IMinimizableElement caller)
		{
			// Both side margins are added, so a child minimum of 200 becomes 208.
			int minWidth = newMinWidth + (cHDistance * 2);

			if (oMinWidth == minWidth)
				return false;

			// The value is stored even while _updating, but it is only pushed to the AES view when
			// no update is in progress. The flag is held during the push so nested calls do not
			// propagate again. Every path returns false.
			oMinWidth = minWidth;
			if (_updating)
				return false;

			_updating = true;

			ParentView.ParentAESView.UpdateMinWidth();

			_updating = false;
			return false;
		}

		public ISlicerEditorsHost ParentElement
		{
			get { return oParent as ISlicerEditorsHost; }
		}
		
		#endregion	
		
		public virtual void FireAddGroup(AndOperator group)
		{
            // Group creation is subject to the same SlicerView check as criteria creation.
            if (!SlicerView.CheckBeforeCriteriaAddition(this))
				return;

			InsertGroupCommand cmd = this.ParameterDocument.CreateContextCommand("Filter_InsertGroup") as InsertGroupCommand;

			cmd.SupportUndo = false;			
			cmd.Execute(group);
		}

		public virtual void FireRemoveGroup(CriteriaGroup group)
		{
			RemoveGroupCommand cmd = this.ParameterDocument.CreateContextCommand("Filter_RemoveGroup") as RemoveGroupCommand;

			cmd.SupportUndo = false;
			cmd.Execute(group.EID);
		}

        public void InsertCriteria(string groupEID, int index, OperatorBase op)
		{
			// The group is looked up by EID, and the work is delegated to that group.
			CriteriaGroup cg = oGroups[groupEID] as CriteriaGroup;
			cg.InsertCriteria(index, op);
		}

        public void RemoveCriteria(string groupEID, OperatorBase op)
		{
			CriteriaGroup cg = oGroups[groupEID] as CriteriaGroup;
			cg.RemoveCriteria(op.UniqueID);
		}

		public void RemoveCriteriaGroup(string ID)
		{
			this.RemoveCriteriaGroup(oGroups[ID] as CriteriaGroup);
		}

		public void RemoveCriteriaGroup(CriteriaGroup group)
		{
			// Handlers are detached before disposal so the removed group can no longer trigger
			// layout. It is then dropped from both the group list and the editor's children, and
			// the rest are restacked.
			int index = oGroups.IndexOf(group);

			group.SizeChanged -= new SizeChangedHandler(cg_SizeChanged);
			group.EIDChanged -= new EIDChangedHandler(group_EIDChanged);

			oGroups.Remove(group);
			Remove(group);
			group.Dispose();

			RecalcGroups();
		}

		public void InsertCriteriaGroup(int index, AndOperator andOp)
		{
			// A new group is placed below the last group plus 4 pixels, or at FirstGroupPosition
			// when there are none. RecalcGroups then corrects the spacing to cVDistance unless an
			// update is in progress.
			int YPos = FirstGroupPosition;

			if (!oGroups.IsEmpty)
				YPos = oGroups.LastElement.Bottom + 4;

			CriteriaGroup cg = new CriteriaGroup(oCanvas, andOp, this);
			cg.Location = new Point(cHDistance, YPos);
			oGroups.Insert(index, cg);
			this.Add(cg);
			cg.Anchor = AnchorType.Left | AnchorType.Right | AnchorType.Top;
			cg.SizeChanged += new SizeChangedHandler(cg_SizeChanged);
			cg.EIDChanged += new EIDChangedHandler(group_EIDChanged);

			this.Height = CalculateHeight();
			// 8 equals cHDistance * 2 at its current value.
			cg.Width = this.Width - 8;
      
			RecalcGroups();
		}

		public void AddCriteriaGroup(AndOperator andOp)
		{
			// Appending means inserting at the end of the list.
			InsertCriteriaGroup(oGroups.Count, andOp);
		}

		#region Overrides

		public override int MinWidth
		{
			get{return oMinWidth;}
		}

		public override bool OnMenuItemExecuted(object sender, EventArgs args)
		{
			// The remove-group item is handled here. Other items go to the base first, and only if
			// it does not handle them, to the group the menu was opened on.
			string key = (string) ((PrismContextMenuItem) sender).Key;
			bool doRefreshNow = false;

			if (key.Equals(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup))
			{
				if (oContextMenuElement != null)
					FireRemoveGroup(oContextMenuElement);
				return true;
			}

			doRefreshNow = base.OnMenuItemExecuted (sender, args);
			if (!doRefreshNow && oContextMenuElement != null)
				doRefreshNow = oContextMenuElement.OnMenuItemExecuted(sender, args);
			
			oContextMenuElement = null;
			return doRefreshNow;
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged (e);
			// Groups are restacked on every resize, but the parent view is notified only when the
			// height changed.
			RecalcGroups();

			// Resolve ParentView.RecalcElement & propagation
			Size s = e.NewSize;
			if (s.Height != e.PreviousSize.Height)
                ParentView.RecalcElement();
        }

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			base.DrawObjectBorder(eg);

			// n groups get n - 1 OR labels, each 2 pixels below a group other than the last.
			for (int i = 0; i < oGroups.Count - 1; i++)
				eg.Graphics.DrawString(LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors.FilterEditor.OrText,
									   AndOrFont,
									   Brushes.Black, 10, oGroups[i].Bottom + 2);
		}

		protected override int EditorComponentHeight
		{
			get
			{
				if (oGroups.Count == 0)
					return 0;

				// The height runs from the top of the first group to the bottom of the last, minus
				// 2, and is zero when there are no groups.
				return oGroups.LastElement.Bottom - oGroups.FirstElement.Y - 2;
			}
		}

		public override IntelliValueType SelectorWidgetType
		{
			get 
			{
				return IntelliValueType.Undefined;
			}
		}
		
		public override ItemsCollection ContextMenu
		{
			get 
			{
				// Reading this property records the group under the pointer as a side effect.
				// Removal is offered only when more than one group exists, so the menu cannot
				// remove the last group.
				oContextMenuElement = null;
				ItemsCollection coll = new ItemsCollection();
				if (CurrentObject != null && CurrentObject is CriteriaGroup)
				{
					oContextMenuElement = CurrentObject as CriteriaGroup;
				}
				if (oGroups.Count > 1 && oContextMenuElement != null)
				{
					coll.Add(new PrismContextMenuItem(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup,
							 Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup));
				}
				return coll;
			}
		}

		public override EditorTypes EditorType
		{
			get
			{
				return EditorTypes.Filter;
			}
		}

		public override void UnAssign()
		{
			// The flag stays set while groups are torn down, so no restacking happens per removal.
			// It is cleared for the height update and set again around the min-width push so that
			// push does not recurse.
			_updating = true;
			Parameter.Unassign();
			while (oGroups.Count > 0)
			{
				CriteriaGroup g = oGroups[0] as CriteriaGroup;
				g.SizeChanged -= new SizeChangedHandler(cg_SizeChanged);
				g.EIDChanged -= new EIDChangedHandler(group_EIDChanged);
				
				g.Dispose();
				// The group is removed from the child collection directly rather than through
				// Remove.
				oObjects.Remove(g);
				oGroups.RemoveAt(0);
			}
			
			_updating = false;
			this.Height = CalculateHeight();
			_updating = true;
			ParentView.ParentAESView.UpdateMinWidth();
			_updating = false;
		}

		public override void Assign()
		{			
			// Existing groups are discarded, and one group is rebuilt for each AndOperator in the
			// parameter value. RecalcGroups is suppressed during the rebuild, but each insert
			// still sets Height itself.
			_updating = true;

			// Clean the current groups
			while (oGroups.Count > 0)
			{
				CriteriaGroup g = oGroups[0] as CriteriaGroup;
				g.SizeChanged -= new SizeChangedHandler(cg_SizeChanged);
				g.EIDChanged -= new EIDChangedHandler(group_EIDChanged);

				g.Dispose();
				oObjects.Remove(g);
				oGroups.RemoveAt(0);
			}

            // Fetch the parameter values            
			var arr = Parameter.Value.AsIAssignableArray;

			// Rebuild it when the parameter set is changed as new criterias / edit widgets are created
			foreach(IAssignable a in arr)
			{
				AddCriteriaGroup(a as AndOperator);
			}
			_updating = false;

			// Update AESView Minimum width with new size
			this.Height = CalculateHeight();
			_updating = true;
			ParentView.ParentAESView.UpdateMinWidth();
			_updating = false;
		}

		protected override void InitEditorElement()
		{
			// Only the empty collection is created here. Groups appear when Assign runs.
			oGroups = new GraphicElementsCollection();
		}

		#endregion

		#region Events handlers

		private void cg_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			RecalcGroups();			
		}

		private void group_EIDChanged(object sender, EIDChangedEventArgs e)
		{
			// Both collections are re-keyed from the previous EID so lookups by the new EID
			// succeed.
			oObjects.UpdateElementEID(sender as CriteriaGroup, e.PreviousEID);
			oGroups.UpdateElementEID(sender as CriteriaGroup, e.PreviousEID);
		}

		#endregion

	}
}
