/*
 * Shows a filter as a vertical stack of CriteriaGroup elements under a caption, with "Or" text
 * drawn between neighbouring groups. The Fire* methods only build context commands on the filter,
 * group or criteria documents and run them with undo off. The Insert, Add and Remove methods are
 * what change the visible groups. Each group change flows through RecalcGroups, which stacks the
 * groups and then resizes the editor. UpdateMinWidth reports the widest group's minimum width to
 * the parent host.
 */
using CriteriaProperty = System.Int32;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections.Generic;



using LanveRel.Repository;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSharing.DimensionColorMapper;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Menus;

using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
	public class FilterEditor : GraphicEditorBase, IDimensionColorConsumer, IFilterEditor
	{
		internal const string cFilterResources = "Prism.Runtime.Common.Resources.UI.QuestionComposition.Filter";

		internal static String cMeasuredValue = ResourceExtractor.GetString(cFilterResources, "MeasuredValue");
		internal static String cMemberAttributesValue = ResourceExtractor.GetString(cFilterResources, "MemberAttributes");
		internal static String cStringValue = ResourceExtractor.GetString(cFilterResources, "StringValue");
		internal static String cNumericValue = ResourceExtractor.GetString(cFilterResources, "NumericValue");

		internal static String AndText = ResourceExtractor.GetString(cFilterResources, "And");
		internal static String OrText = ResourceExtractor.GetString(cFilterResources, "Or");

		/// <summary>
		/// cHDistance is the margin on each side of a group, so a 300 px wide editor gives groups
		/// 292 px. cVDistance is the gap between groups and below the last one.
		/// </summary>
		internal static int cHDistance = 4;
		internal static int cVDistance = 16;
		internal static Font AndOrFont = new Font("Microsoft Sans Serif", 7.75F);

		/// <summary>
		/// Used only when there are no groups.
		/// </summary>
		private static int cMinWidth = 250;
		private GraphicElementsCollection oGroups;
		/// <summary>
		/// Remembers which child set the current minimum width, so a smaller width reported by any
		/// other child can be ignored.
		/// </summary>
		private IMinimizableElement oCurrentMinWidthElement;
		/// <summary>
		/// Set by the ContextMenu getter and read, then cleared, by OnMenuItemExecuted.
		/// </summary>
		private CriteriaGroup oContextMenuElement;

		public FilterEditor(Visualization.Canvas.Canvas canvas, ParameterizedElementBase slicer, String EID, Prism.Runtime.AES.Host.Environment env, string paramName)
			: base(canvas, slicer, EID, env, paramName, 0)
		{
			// While oFreezed is set, UpdateMinWidth returns at once. The explicit call after
			// unfreezing then reports cMinWidth, because there are no groups yet.
			oFreezed = true;
			oGroups = new GraphicElementsCollection();
			oCaption.Text = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "FILTER_EDITOR_CAPTION");
			Height = oCaption.Height;
			oFreezed = false;
			UpdateMinWidth();
		}

		internal GraphicElementsCollection Groups
		{
			get { return oGroups; }
		}

		internal CriteriaGroup GetGroup(string eid)
		{
			// Unlike the indexer lookups used elsewhere, a missing eid raises ArgumentException
			// here.
			if (oGroups.Contains(eid))
				return oGroups[eid] as CriteriaGroup;

			throw new ArgumentException("Group not found!");
		}

		protected int FirstGroupPosition
		{
			get
			{
				return oCaption.Bottom + 8;
			}
		}

		/// <summary>
		/// Pins the first group to FirstGroupPosition and stacks each later group cVDistance below
		/// the previous one, all at Width minus both margins. For example, with caption bottom 20
		/// and a 50 px first group, the first group sits at 28 and the second at 94.
		/// </summary>
		protected void RecalcGroups()
		{
			// Guards against a call before oGroups is assigned.
			if (oGroups == null)
				return;

			if (oGroups.IsEmpty)
			{
				SetHeight();
				return;
			}

			if (oGroups.FirstElement.Y != FirstGroupPosition)
				oGroups.FirstElement.Y = FirstGroupPosition;

			if (oGroups[0].Width != Width - (cHDistance * 2))
				oGroups[0].Width = Width - (cHDistance * 2);

			for (int i = 1; i < oGroups.Count; i++)
			{
				oGroups[i].Y = oGroups[i - 1].Bottom + (cVDistance);
				oGroups[i].Width = Width - (cHDistance * 2);
			}

			SetHeight();
		}

		protected void SetHeight()
		{
			if (oGroups == null)
				return;

			if (oGroups.Count == 0)
			{
				Height = oCaption.Height;
				return;
			}

			// The editor ends cVDistance below the last group, which leaves the same gap as
			// between groups.
			Height = oGroups.LastElement.Bottom + cVDistance;
		}

		public override bool OnMenuItemExecuted(object sender, EventArgs args)
		{
			String key = (String)((PrismContextMenuItem)sender).Key;
			bool done = false;

			// Group removal is handled here and returns at once. Other items go to the base editor
			// first, then to the group that was under the pointer.
			if (key.Equals(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup))
			{
				if (oContextMenuElement != null)
					FireRemoveGroup(oContextMenuElement);

				return true;
			}

			done = base.OnMenuItemExecuted(sender, args);

			if (!done && oContextMenuElement != null)
				done = oContextMenuElement.OnMenuItemExecuted(sender, args);

			// Cleared so that a later menu cannot act on a group from an earlier menu.
			oContextMenuElement = null;

			return done;
		}

		protected override void OnEnableChanged(EventArgs e)
		{
			base.OnEnableChanged(e);

			for (int i = 0; i < oGroups.Count; i++)
				oGroups[i].Enabled = Enabled;
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			RecalcGroups();
		}

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			base.DrawObjectBorder(eg);

			eg.SaveSettings();

			eg.Graphics.SmoothingMode = SmoothingMode.None;

			// Draws "Or" under each group except the last, 2 px below its bottom, inside the
			// cVDistance gap.
			for (int i = 0; i < oGroups.Count - 1; i++)
			{
				eg.Graphics.DrawString(OrText, AndOrFont, Brushes.Black, 10, oGroups[i].Bottom + 2);
			}

			eg.RestoreSettings();
		}

		public override ItemsCollection ContextMenu
		{
			get
			{
				oContextMenuElement = null;
				ItemsCollection items = new ItemsCollection();

				// The remove item is offered only when more than one group exists, so the menu can
				// never remove the last group.
				if ((CurrentObject != null) && (CurrentObject is CriteriaGroup))
				{
					oContextMenuElement = CurrentObject as CriteriaGroup;
				}

				if (oGroups.Count > 1 && oContextMenuElement != null)
				{
					items.Add(new PrismContextMenuItem(Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup, Prism.Runtime.Common.Resources.Menus.IS_QuestionComposition.FilterEditor_RemoveCriteriaGroup));
				}

				return items;
			}

		}

		public override EditorTypes EditorType
		{
			get { return EditorTypes.Filter; }
		}

		public override void UpdateMinWidth()
		{
			if (oFreezed)
				return;


			// The minimum is the largest group MinWidth plus both margins. For example, groups
			// needing 180 and 220 give 228, and an empty editor gives 250.
			oMinWidth = 0;
			for (int i = 0; i < oGroups.Count; i++)
			{
				IMinimizableElement element = oGroups[i] as IMinimizableElement;
				if (element.MinWidth > oMinWidth)
				{
					oMinWidth = element.MinWidth;
					oCurrentMinWidthElement = element;
				}
			}
			oMinWidth += cHDistance * 2;

			if (oGroups.IsEmpty)
				oMinWidth = cMinWidth;

			base.ParentElement.UpdateMinimalWidth(oMinWidth, this);
		}

		public override bool IsAssigned
		{
			get { return false; }
		}

		public override void UnAssign()
		{
			// Takes each group out of both the child elements and oGroups. RecalcGroups then
			// shrinks the editor back to the caption height.
			while (oGroups.Count > 0)
			{
				Remove(oGroups[0]);
				oGroups.RemoveAt(0);
			}

			RecalcGroups();
		}

		public override void Assign(object[] values, Runtime.AES.Commands.ICommand cmd)
		{
			// Ignored while the editor is disabled. Otherwise all groups are replaced, with one
			// group per value, in order.
			if (!Enabled)
				return;

			UnAssign();

			for (int i = 0; i < values.Length; i++)
			{
				AddCriteriaGroup(values[i] as AndOperator);
			}

		}

		protected override void InitEditorElement(ParameterizedElementBase parent)
		{
			SetHeight();
		}

        #region IDimensionColorConsumer Members

        public void RefershDimensionColor(DimensionColorMapperDocument mapper)
        {
            for (int i = 0; i < Groups.Count; i++)
            {
                (Groups[i] as IDimensionColorConsumer).RefershDimensionColor(mapper);
            }
        }

        #endregion

        #region IDimensionAssignedHandler Members
        /// <summary>
        /// Forwards the dimensionality to every criteria element of every group.
        /// </summary>
        public void InvokeDimensionalityAssigned(IDimension dimensionality)
        {
            for (int i = 0; i < oGroups.Count; i++)
            {
                CriteriaGroup group = oGroups[i] as CriteriaGroup;

                for (int j = 0; j < group.Criterias.Count; j++)
                {
                    (group.Criterias[j] as CriteriaElementBase).InvokeDimensionalityAssigned(dimensionality);
                }
            }
        }
        #endregion


        #region IFilterEditor Members

        /// <summary>
        /// All three references must be non-null and index may only be 0 or 1, because
        /// CriteriaProperty is an alias for int.
        /// </summary>
        public void FireSetCriteriaParameter(CriteriaDocument doc, CriteriaProperty index, IAssignable val, string opId)
		{
			if (doc == null)
				throw new NullReferenceException("Non null params");

			if (val == null)
				throw new NullReferenceException("Non null params");
			
			if (opId == null)
				throw new NullReferenceException("Non null params");

			if (index < 0 || index > 1)
				throw new IndexOutOfRangeException("Illegal index");

			SetCriteriaParameterCommand cmd = doc.CreateContextCommand("SetCriteriaParameter") as SetCriteriaParameterCommand;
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
		#endregion

		#region ICriteriaElementConsumer Members

		public SlicerDocument ParentSlicerDocument
		{
			get
			{
				// The slicer document is found by the parent's EID, and the filter document by
				// this editor's EID.
				return oEnv.RDT.GetDocument(oParent.EID) as SlicerDocument;
			}
		}

		public FilterDocument ParentFilterDocument
		{
			get
			{
				return oEnv.RDT.GetDocument(EID) as FilterDocument;
			}
		}

		public Prism.Runtime.AES.Host.Environment Env
		{
			get { return oEnv; }
		}

		public bool GiveContextToCriterias
		{
			get { return true; }
		}

		public virtual void FireAddCriteria(OperatorBase op, String id, int index)
        {
			if (id == null || op == null)
				throw new NullReferenceException("Non null params");
				 
			// Finds the group document with the given id inside the filter document and inserts op
			// at index through its command.
			InsertCriteriaCommand cmd = ParentFilterDocument.GetGroup(id).CreateContextCommand("CG_InsertCriteria") as InsertCriteriaCommand;
			cmd.SupportUndo = false;
			cmd.Execute(index, op);
        }


		public virtual void FireRemoveCriteria(CriteriaElementBase criteria, String id)
        {
			if (id == null || criteria == null)
				throw new NullReferenceException("Non null params");

			RemoveCriteriaCommand cmd = ParentFilterDocument.GetGroup(id).CreateContextCommand("CG_RemoveCriteria") as RemoveCriteriaCommand;
			cmd.SupportUndo = false;
			cmd.Execute(criteria.EID);
        }

		#endregion

		#region IMinimizable Members

		/// <summary>
		/// A child reports its new minimum, and the margins are added to it. For example, if the
		/// current value is 228 from group A and group B reports 150 (158), B is ignored and false
		/// is returned. If A itself reports 150, 158 is accepted and passed up.
		/// </summary>
		public bool UpdateMinWidth(int newMinWidth, IMinimizableElement caller)
		{
			newMinWidth += cHDistance * 2;
			if (newMinWidth < oMinWidth && caller != oCurrentMinWidthElement)
				return false;

			oMinWidth = newMinWidth;
			oCurrentMinWidthElement = caller;
			return base.ParentElement.UpdateMinimalWidth(oMinWidth, this);
		}

		public ISlicerEditorsHost ParentElement
		{
			get { return oParent as ISlicerEditorsHost; }
		}

		#endregion

		#region IFilterEditor Members


		public virtual void FireAddGroup(AndOperator group)
        {
			InsertGroupCommand cmd = ParentDocument.CreateContextCommand("Filter_InsertGroup") as InsertGroupCommand;
			cmd.SupportUndo = false;
			cmd.Execute(group);
        }

		/// <summary>
		/// A null group throws before any command is created.
		/// </summary>
		public virtual void FireRemoveGroup(CriteriaGroup group)
		{
			if (group == null)
				throw new NullReferenceException();

			RemoveGroupCommand cmd = ParentDocument.CreateContextCommand("Filter_RemoveGroup") as RemoveGroupCommand;
			cmd.SupportUndo = false;
			cmd.Execute(group.EID);
        }

		public void RemoveCriteriaGroup(string ID)
		{
			RemoveCriteriaGroup(oGroups[ID] as CriteriaGroup);
		}

		public void RemoveCriteriaGroup(CriteriaGroup group)
		{
			// The handlers are detached before removal, so the removed group no longer drives this
			// editor's layout or context.
			group.SizeChanged -= new SizeChangedHandler(cg_SizeChanged);
			group.EIDChanged -= new EIDChangedHandler(group_EIDChanged);
			group.MouseDownOnGE -= new MouseEventHandler(group_MouseDownOnGE);

			oGroups.Remove(group);
			Remove(group);

			UpdateMinWidth();
			RecalcGroups();
		}

		public void InsertCriteriaGroup(int index, AndOperator andOp)
		{
			// This is only a starting position. RecalcGroups at the end restacks every group with
			// the cVDistance gap.
			int y = FirstGroupPosition;

			if (!oGroups.IsEmpty)
			{
				y = oGroups.LastElement.Bottom + 4;
			}


			CriteriaGroup group = new CriteriaGroup(oCanvas, andOp, this);
			group.Location = new Point(cHDistance, y);
			// The group is inserted at index in oGroups, which sets its order in the stack, while
			// Add makes it a drawn child element.
			oGroups.Insert(index, group);
			Add(group);

            group.Anchor = AnchorType.Center | AnchorType.Right | AnchorType.Top;

			group.SizeChanged += new SizeChangedHandler(cg_SizeChanged);
			group.EIDChanged += new EIDChangedHandler(group_EIDChanged);
			group.MouseDownOnGE += new MouseEventHandler(group_MouseDownOnGE);


			SetHeight();
			// 8 equals cHDistance * 2, so this matches the width RecalcGroups assigns.
			group.Width = Width - 8;
			RecalcGroups();
		}

		public void AddCriteriaGroup(AndOperator andOp)
		{
            InsertCriteriaGroup(oGroups.Count, andOp);
		}

        public void InsertCriteria(String groupEID, int index, OperatorBase op)
        {
            CriteriaGroup group = oGroups[groupEID] as CriteriaGroup;

            group.InsertCriteria(index, op);
        }

        public void RemoveCriteria(String groupEID, OperatorBase op)
        {
            CriteriaGroup group = oGroups[groupEID] as CriteriaGroup;

            // The criteria is removed by the operator's UniqueID.
            group.RemoveCriteria(op.UniqueID);
        }
		#endregion

        private void group_MouseDownOnGE(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Clicking a group gives context to that group's document in the filter document.
            oEnv.RDT.GiveContext((ParentFilterDocument.GetGroup((sender as CriteriaGroup).EID) as Document).DID);
        }

		/// <summary>
		/// Any group growing or shrinking restacks all later groups and resizes the editor.
		/// </summary>
		void cg_SizeChanged(object sender, SizeChangedEventArgs e)
		{
			RecalcGroups();
		}

		void group_EIDChanged(object sender, EIDChangedEventArgs e)
		{
			// Re-keys the group under its new EID in both collections, so later lookups by the new
			// EID find it.
			oObjects.UpdateElementEID(sender as CriteriaGroup, e.PreviousEID);
			oGroups.UpdateElementEID(sender as CriteriaGroup, e.PreviousEID);
		}
    }
}
