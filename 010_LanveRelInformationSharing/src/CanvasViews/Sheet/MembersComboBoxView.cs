/*
 * A canvas combo-box widget lists the members of the document's set in a drop-down tree and keeps
 * the tree, the combo's selected items and the document's CurrentSelection in step. The widget
 * works in single-selection or multi-selection (check box) mode. User choices go to the document
 * through the UpdateMemberSelection command. After commands run, HandleCommandAfterExecution
 * rebuilds or resyncs the view. Typing opens a quick-find popup. Expanding a member lazily queries
 * its children behind a placeholder node. Dropping a set attaches it, through a join menu when a
 * set is already attached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.CustomControls.QuickFind;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.iMenu;
using LanveRel.IntelliAppServices.Query;
using LanveRel.IntelliAppServices.Tools;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.InformationSharing.Documents;

using LanveRel.InformationSourceManager;


using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Base.Exceptions;

using TreeNode = LanveRel.Visualization.Canvas.GraphicElements.TreeNode;

using DataSourceDocument = LanveRel.InformationSourceManager.Documents.DataSourceDocument;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// The inherited Freezed flag is set around every update this view makes, so that selection
	/// events raised by its own changes are ignored rather than sent back to the document.
	/// </summary>
	public class MembersComboBoxView : ComboBoxView, IDropable, IQFOwner
	{


		#region Constants

		/// <summary>
		/// Type value given only to the Total node; the drop-down and selection handlers compare
		/// against it to recognise that row.
		/// </summary>
		private const int _TotalNodeType	= Int32.MaxValue;
		/// <summary>
		/// Tag of the placeholder child added under drillable members; result_BeforeNodeExpand
		/// looks for it to decide whether children still have to be queried.
		/// </summary>
		private const string _TempNodeKey	= "TempNode";

		#endregion

		#region Variables

		/// <summary>
		/// Assigned in CreateDropDown; this is the drop-down list, and most methods here read it.
		/// </summary>
		private SITree _tree;
		/// <summary>
		/// Created lazily by LoadQuickFind on first use and disposed in Dispose.
		/// </summary>
		private QuickFind _qf;

        /// <summary>
        /// Shown on right click and from the header button; its items are refreshed before each
        /// display.
        /// </summary>
        private MembersComboMenu _widgetMenu;
		#endregion

		#region Constructors

		/// <summary>
		/// Hooks the combo key events, builds the menu, then fills the tree and applies the
		/// document's selection. RefreshView reads _tree, which is set in CreateDropDown.
		/// </summary>
		public MembersComboBoxView(MembersComboBoxDocument doc, Canvas canvas) : base(doc, canvas)
		{

			Combo.KeyDown += new KeyEventHandler(Combo_KeyDown);
			Combo.KeyPress += new KeyPressEventHandler(Combo_KeyPress);

            _widgetMenu = new MembersComboMenu(doc);
			RefreshView();
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns null rather than an empty dictionary when nothing is selected. Otherwise it
		/// builds a new dictionary from each selected item's tag, added through an as-cast to
		/// IMember.
		/// </summary>
		public AssignableDictionary CurrentSelection
		{
			get
			{
				if (Combo.SelectedItems.Count == 0)
					return null;

				AssignableDictionary ad = new AssignableDictionary();
				for (int i = 0; i < Combo.SelectedItems.Count; i++)
				{
					ad.Add(Combo.SelectedItems[i].Tag as IMember);
				}

				return ad;
			}
		}

		public MembersComboBoxDocument ParentDocument
		{
			get { return base.ParentDocument as MembersComboBoxDocument;}

		}

		#endregion

		#region Public Functions

		#endregion

		#region Private/Protected Functions

		/// <summary>
		/// Sends the combo's current selection, or null when empty, to the document through the
		/// context command of that name.
		/// </summary>
		private void InvokeSelectionChanged()
		{
			UpdateMemberSelectionCommand cmd = (ParentDocument.CreateContextCommand("UpdateMemberSelection") as UpdateMemberSelectionCommand);
			cmd.Execute(CurrentSelection);
		}

		#region Selector Drop Down List

		/// <summary>
		/// Visits every node at every depth and sets Selected true only when its tag is a member
		/// whose UniqueID is in members. All other nodes are set false, so older selections are
		/// cleared in the same pass.
		/// </summary>
		private void RecursiveSelection(TreeNodes nodes, AssignableDictionary members)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				nodes[i].Selected = nodes[i].Tag is IMember && members.Contains(((IMember) nodes[i].Tag).UniqueID);
				if (nodes[i].HasNodes)
					RecursiveSelection(nodes[i].Nodes, members);
			}
		}

		/// <summary>
		/// Same walk as RecursiveSelection, but it sets Checked, for the multi-selection tree.
		/// </summary>
		private void RecursiveCheck(TreeNodes nodes, AssignableDictionary members)
		{
			for (int i = 0; i < nodes.Count; i++)
			{
				nodes[i].Checked = nodes[i].Tag is IMember && members.Contains(((IMember) nodes[i].Tag).UniqueID);
				if (nodes[i].HasNodes)
                    RecursiveCheck(nodes[i].Nodes, members);
			}
		}

		/// <summary>
		/// Single-selection path. With several members, only the first is kept and written back to
		/// the document. When no tree node matches, for example because the member sits under a
		/// node whose children are not loaded yet, a standalone node is built for the combo
		/// display. When exactly one node matches, that node is shown. With no members, the combo
		/// and tree are cleared.
		/// </summary>
		private void SelectMembersOnDropDownTree(AssignableDictionary members)
		{
			_tree.BeginUpdate();

			if (_tree.CheckedNodes.Count > 0)
				_tree.ClearCheckedNodes();

			if (members != null && members.Count > 0)
			{
				if (members.Count > 1)
				{
					// Trims in place: for three entries, index 1 is removed twice, leaving only
					// the first.
					while (members.Count > 1)
					{
						members.RemoveAt(1);
					}

					//need to update the entire and store only the first member
					ParentDocument.CurrentSelection = members;
				}

				RecursiveSelection(_tree.Nodes, members);

				if (_tree.SelectedNodes.Count == 0)
				{
					if (members[0] is IMember)
						Combo.ResetSelection(CreateMemberNode((IMember) members[0], ParentDocument.AllowDrill));
				}
				else if (_tree.SelectedNodes.Count == 1)
					Combo.ResetSelection(_tree.SelectedNodes[0]);
			}
			else
			{
				// Clears only when something is selected, which avoids a redraw when the tree is
				// already empty.
				if (_tree.SelectedNodes.Count > 0)
				{
					Combo.ClearSelection();
                    _tree.ClearSelection();
					Invalidate();	
				}
			}
			

			_tree.EndUpdate();

		}

		/// <summary>
		/// Multi-selection path. A single member while the Total is selected goes to the
		/// single-selection logic instead. Otherwise every matching node is checked and the checked
		/// nodes become the combo's items; with none, checks and combo selection are cleared.
		/// </summary>
		private void CheckMembersOnDropDownTree(AssignableDictionary members)
		{
			if (members != null && members.Count == 1 && ParentDocument.IsTotalSelected)
			{
				SelectMembersOnDropDownTree(members);
				return;
			}

			_tree.BeginUpdate();

			if (_tree.SelectedNodes.Count > 0)
                _tree.ClearSelection();

			if (members != null && members.Count > 0)
			{																
				RecursiveCheck(_tree.Nodes, members);

				// Copies CheckedNodes in order, so a tree with members A and C checked gives a
				// two-item combo selection [A, C].
				SIComboContainerItem[] items = new SIComboContainerItem[_tree.CheckedNodes.Count];
				for(int i=0; i < _tree.CheckedNodes.Count; i++)
					items[i] = (SIComboContainerItem) _tree.CheckedNodes[i];

				Combo.ResetSelection(items);
			}
			else
			{
				if (_tree.CheckedNodes.Count > 0)
				{
					Combo.ClearSelection();
					
                    _tree.ClearCheckedNodes();
                    Invalidate();
				}
			}

			_tree.EndUpdate();	
		}
		#endregion

		/// <summary>
		/// Copies the IMember entries into a new dictionary, so the trimming done by the
		/// single-selection path works on that copy. It then updates the tree for the combo type.
		/// Finally it rebuilds the combo's items from members, replacing whatever the tree helpers
		/// set.
		/// </summary>
		private void SelectMembers(AssignableDictionary members)
		{

			//only members please
			if (members != null)
				members = new AssignableDictionary(members.OfType<IMember>().Cast<IAssignable>());


			switch (ParentDocument.ComboType)
			{

				case ComboType.SingleSelection:
					SelectMembersOnDropDownTree(members);
					break;

				case ComboType.MultiSelection:
					CheckMembersOnDropDownTree(members);
					break;
			}

			if (members != null)
			{
				// Items line up with members by index. For [a, b] where only a is already
				// selected, item 0 reuses a's existing item and item 1 is a new node without the
				// drill placeholder.
				SIComboContainerItem[] items = new SIComboContainerItem[members.Count];
				Hashtable tags = Combo.SelectedItems.GetTagsTable();
				for (int i = 0; i < members.Count; i++)
				{
					if (!tags.Contains(members[i]))
						items[i] = CreateMemberNode((IMember) members[i], false);
					else
						items[i] = (SIComboContainerItem) tags[members[i]];
				}
                Combo.ResetSelection(items);
			}
            else
            {
                // A null selection clears the combo and redraws its selection area.
                Combo.ClearSelection();
                Combo.View.RefreshSelection();
            }
        }

		/// <summary>
		/// Applies the drill setting to top-level nodes only; children already loaded under them
		/// keep their own state.
		/// </summary>
		private void UpdateAllowDrill(bool allowDrill)
		{
			for (int i = 0; i < _tree.Nodes.Count; i++)
				UpdateAllowDrill(_tree.Nodes[i], allowDrill);
		}

		/// <summary>
		/// Turning drill on gives a leaf whose member reports children a "Loading.." placeholder
		/// tagged _TempNodeKey, so the node gets an expansion box and its real children are queried
		/// on first expand. Turning it off collapses the node and removes all children, loaded or
		/// not.
		/// </summary>
		private void UpdateAllowDrill(TreeNode node, bool allowDrill)
		{
			if (allowDrill)
			{
				if (!node.HasNodes && (node.Tag as IMember).HasChildren)
				{
					TreeNode temp = new TreeNode("Loading..");
					temp.Tag = _TempNodeKey;
					node.Nodes.Add(temp);
				}
			}
			else
			{
				node.Collapse();
				node.Nodes.Clear();
			}
		}
		
		/// <summary>
		/// Full rebuild: repopulate the tree from the set, reapply the document's selection, then
		/// redraw.
		/// </summary>
		private void RefreshView()
		{
			UpdateSet();
			SelectMembers(ParentDocument.CurrentSelection);
			Invalidate();
		}

		/// <summary>
		/// Accepts either a Set or an array whose first element is a Set; anything else yields
		/// null.
		/// </summary>
		protected Set GetSetFromDragData(DragData dd)
		{
			Set set = null;
			if (dd.Data is Prism.Libraries.QuestionComposition.Data.Sets.Set)
				set = dd.Data as Prism.Libraries.QuestionComposition.Data.Sets.Set;

			if(dd.Data is Array)
				set = (dd.Data as object[])[0] as Prism.Libraries.QuestionComposition.Data.Sets.Set;

			return set;
		}

		/// <summary>
		/// Takes the icon from the member's parent dimension, which requires the member to also be
		/// an IMemberExpression.
		/// </summary>
		protected TreeNode CreateMemberNode(IMember member, bool allowDrill)
		{
			if (member == null)
				return null;

			return CreateMemberNode(member, ISImages.GetMemberImageSmall(((IMemberExpression) member).ParentDimension), allowDrill);
		}

		/// <summary>
		/// Builds a member node whose check toggles on click, with the drill placeholder rule
		/// applied.
		/// </summary>
		protected TreeNode CreateMemberNode(IMember member, System.Drawing.Image img , bool allowDrill)
		{
			if (member == null)
				return null;

			TreeNode result = new TreeNode(member.Caption, img, member);
			result.AutoCheckOnClick = true;
		
			UpdateAllowDrill(result, allowDrill);
			return result;
		}
		
		/// <summary>
		/// Builds the Total row: bold, underlined by Total_AfterDraw, not checkable by the user,
		/// with no expansion box, and marked with _TotalNodeType. Its Selected state follows the
		/// document's IsTotalSelected.
		/// </summary>
		protected TreeNode CreateTotalNode(CalculatedMember member)
		{
			if (member == null)
				return null;

			TreeNode result = new TreeNode(member.Caption, ISImages.GetImage(ISImageTypes.Total), member);
			result.Font = DrawingConstants.DefaultBoldFont;
			result.AfterDraw += new DrawHandler(Total_AfterDraw);
			result.AllowUserCheck = false;
			result.DrawNodeExpansionbox = false;
			result.Type = _TotalNodeType;
			result.Selected = ParentDocument.IsTotalSelected;
			return result;
		}

		/// <summary>
		/// Creates the popup and hooks its events once, then adds the caption and UniqueID of each
		/// member of the set to its default finder. The finder stays empty when there is no set,
		/// the set is in query error, or the slicer has no dimensionality.
		/// </summary>
		private void LoadQuickFind()
		{
			if (_qf == null)
			{
				_qf = new QuickFind(this);
				_qf.SelectionChanged += new QuickFind.QFItemHandler(_qf_SelectionChanged);
				_qf.AfterClosed += new EventHandler(_qf_AfterClosed);
			}

			MembersComboBoxDocument doc = ParentDocument;
			if (doc.Set == null || doc.InQueryErrorState)
				return;

			MemberSlicer slicer = doc.Set.GetMembers(MemberEvaluationMethods.ValueBlock, false);
			if (slicer == null || slicer.Dimensionality == null)
				return;

			// Members are read from the first slicer parameter's value, the same read UpdateSet
			// uses.
			ParameterValue ads = slicer.Parameters[0].Value;
			for (int i = 0; i < ads.Count; i++)
			{
				IMember m = ads[i] as IMember;
				_qf.DefaultFinder.Add(m.Caption, m.UniqueID, m);
			}
		}

		/// <summary>
		/// Clears the tree, and the quick-find list if one exists, then rebuilds from the set's
		/// members. The Total comes first when shown, then one node per member, with the document's
		/// selection applied as Selected or Checked by combo type. Each early exit ends the tree
		/// update begun here.
		/// </summary>
		private void UpdateSet()
		{
			_tree.BeginUpdate();

			_tree.ClearAllNodes();
			if (_qf != null)
				_qf.DefaultFinder.Clear();

			MembersComboBoxDocument doc = ParentDocument;
			if (doc.Set == null || doc.InQueryErrorState)
			{
				Combo.ClearSelection();
				_tree.EndUpdate();
				Invalidate();
				return;
			}

			MemberSlicer slicer = doc.Set.GetMembers(MemberEvaluationMethods.ValueBlock, false);
			if (slicer == null || slicer.Dimensionality == null)
			{
				Combo.ClearSelection();

				_tree.EndUpdate();
				Invalidate();
				return;
			}

			// Switches to the wait cursor only if it isn't already showing, and restores Default
			// only in that case, so a caller's wait cursor is left alone.
			bool resetcursor = Cursor.Current != Cursors.WaitCursor;
			if (resetcursor)
				Cursor.Current = Cursors.WaitCursor;

			// Keeping the Total at index 0 matters because the drop-down handlers test
			// _tree.Nodes[0] for the Total type.
			if (doc.ShowTotal)
				_tree.Nodes.Add(CreateTotalNode(doc.Total));

			System.Drawing.Image img = ISImages.GetMemberImageSmall(slicer.Dimensionality);

			ParameterValue members = slicer.Parameters[0].Value;
			for (int i = 0; i < members.Count; i++)
			{
				IMember m = members[i] as IMember;
				TreeNode node = CreateMemberNode(m, img, doc.AllowDrill);
				if (doc.CurrentSelection != null)
				{
					if (doc.ComboType == ComboType.SingleSelection)
						node.Selected = doc.CurrentSelection.Contains(m.UniqueID);
					else if (doc.ComboType == ComboType.MultiSelection)
						node.Checked = doc.CurrentSelection.Contains(m.UniqueID);

				}
				if (_qf != null)
					_qf.DefaultFinder.Add(m.Caption, m.UniqueID, m);

				_tree.Nodes.Add(node);
			}

			_tree.EndUpdate();

			if (resetcursor)
				Cursor.Current = Cursors.Default;
		}

		private void PopupQuickFindFromKeyboardInput(char c)
		{
			PopupQuickFindFromKeyboardInput(c.ToString());
		}

		/// <summary>
		/// Opens quick find seeded with the typed text, or appends the text to the filter when the
		/// popup is already open. It reports and returns when the document is gone or disposed,
		/// there is no canvas, or the popup could not be created.
		/// </summary>
		private void PopupQuickFindFromKeyboardInput(string s)
		{
			if (Document == null || Document.Disposed)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap("MembersComboboxView", "PopupQuickFIndFromKeyboardInput", new System.Diagnostics.StackTrace().ToString(), "View already disposed"));
				return;
			}

			if (Canvas == null)
			{
				ErrorReporting.ReportException(new PrismExceptionWrap("MembersComboboxView", "PopupQuickFIndFromKeyboardInput", new System.Diagnostics.StackTrace().ToString(), "Not attached to canvas"));
				return;
			}

			if (_qf == null)
			{
				LoadQuickFind();
				if (_qf == null)
				{
					ErrorReporting.ReportException(new PrismExceptionWrap("MembersComboboxView", "PopupQuickFIndFromKeyboardInput", new System.Diagnostics.StackTrace().ToString(), "QuickFind Failed to create"));
					return;
				}
			}


			if (_qf.IsVisible)
			{
				_qf.Filter(_qf.LastTerm + s);
			}
			else
			{
				// Command handlers stay disabled while the popup is open; _qf_AfterClosed turns
				// them back on.
				Environment.CommandManager.AllHandlersDisabled = true;

				_qf.DefaultFinder.FindType = ParentDocument.SearchType;
				_qf.Show(Canvas.Theme, s);
			}

		}
		#endregion

		#region View (Widget)  Methods

		/// <summary>
		/// On opening, the handler applies the canvas theme and scrolls to the last selected node
		/// (single mode) or last checked node (multi mode). On closing with the Total as the first
		/// selected item, stale checks are cleared, and the Total row is selected when no tree node
		/// is.
		/// </summary>
		protected override void oCombo_DropDownChanged(object sender, EventArgs e)
		{
			base.oCombo_DropDownChanged (sender, e);

			if (Combo.IsDroppedDown)
			{
				_tree.Canvas.Theme = Canvas.Theme;
				TreeNode init = null;
				if (ParentDocument.ComboType == ComboType.SingleSelection && _tree.SelectedNodes.Count > 0)
					init = _tree.SelectedNodes[_tree.SelectedNodes.Count - 1];
				else if (ParentDocument.ComboType == ComboType.MultiSelection && _tree.CheckedNodes.Count > 0)
					init = _tree.CheckedNodes[_tree.CheckedNodes.Count - 1];

				if (init != null)
				{
					_tree.Show(init);
				}
				
			}
			else
			{
				if (Combo.SelectedItems.Count == 0)
				{
					if (_tree.Nodes.Count > 0 && _tree.Nodes[0].Type == _TotalNodeType)
						return;
				}
				else if (Combo.SelectedItems[0].Type == _TotalNodeType)
				{
					if (_tree.CheckedNodes.Count > 0)
                        _tree.ClearCheckedNodes();

					if (_tree.SelectedNodes.Count == 0 && _tree.Nodes.Count > 0 && _tree.Nodes[0].Type == _TotalNodeType)
						_tree.Nodes[0].Select();
				}
			}
		}

		/// <summary>
		/// Picks up selection and hover styling from the current theme just before each opening.
		/// </summary>
		protected override void oCombo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
		{
			_tree.SelectionThemeDef = Canvas.Theme.GetCustomDef("ItemSelectionDefinition") as ItemSelectionDefinition;
			_tree.MouseOverThemeDef = Canvas.Theme.GetCustomDef("ItemMouseOverDefinition") as ItemMouseOverDefinition;
		}
		
		/// <summary>
		/// In multi-selection mode, an empty selection or one holding only the Total clears every
		/// check before the selection is sent to the document.
		/// </summary>
		protected override void oCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
		{
			if (Freezed)
				return;

			Freezed = true;
			base.oCombo_SelectionChanged(sender, e);

			if (ParentDocument.ComboType == ComboType.MultiSelection)
			{
				if (e.Items.Length == 0 || (e.Items.Length == 1 && e.Items[0].Type == _TotalNodeType))
					_tree.ClearCheckedNodes();
			}

			InvokeSelectionChanged();
			Freezed = false;
		}

		public override void HandleBeforeDettachedFromCanvas()
		{
			if (_qf != null && _qf.IsVisible)
				_qf.Hide();
		}

		/// <summary>
		/// Skips work while this view or the canvas is frozen, and closes any visible quick find
		/// first. Freezed is held for the whole dispatch, so selection events raised by the refresh
		/// are ignored. EndUpdateCommand is tested on its own, before the if-else chain.
		/// </summary>
		public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
		{
			base.HandleCommandAfterExecution (cmd, e);
			if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution))
				return;

			if (_qf != null && _qf.IsVisible)
				_qf.Hide();

			Freezed = true;

			if (cmd is LanveRel.IntelliAppServices.Query.EndUpdateCommand)
			{
				RefreshView();
			}

			if (cmd is UpdateComboToMultiSelectionCommand || cmd is UpdateComboToSingleSelectionCommand)
			{
				UpdateDropDown();
			}
			else if (cmd is ShowDropDownArrowCommand)
			{
				Invalidate();
			}
			else if (cmd is UpdateMemberSelectionCommand)
			{
				SelectMembers(ParentDocument.CurrentSelection);
				Invalidate();
			}
			else if (cmd is RefreshElementCommand)
			{
				RefreshView();
			}
			else if (cmd is ShowQuickFindCommand)
			{
				if(_qf == null)
					LoadQuickFind();
				
				// Shows the popup without seed text, loading it on first use.
				_qf.Show(Canvas.Theme);
			}
			else if (cmd is AllowDrillCommand)
			{
				UpdateAllowDrill(ParentDocument.AllowDrill);
			}
			else if (cmd is ShowTotalCommand)
			{
				RefreshView();
			}

			Freezed = false;
		}

		protected override void OnMouseUpOnContainer(MouseEventArgs e)
		{
			base.OnMouseUpOnContainer (e);

			// A single right click refreshes the widget menu and shows it.
			if (e.Button == MouseButtons.Right && e.Clicks == 1)
			{
				bool ro = Document.ReadOnly;

				_widgetMenu.UpdateItems();
				
				Canvas.ShowPopupMenu(_widgetMenu);
			}
		}

		private void MenuItemExecuted(object sender, EventArgs e)
		{

		}
		#endregion

		#region IDisposable Members

		/// <summary>
		/// A second call returns at once. The tree's handlers are unhooked before base disposal,
		/// and quick find is unhooked and disposed after it.
		/// </summary>
		public override void Dispose()
		{
			if (Disposed)
				return;

			if (_tree != null)
			{
				_tree.KeyDown -= new KeyEventHandler(_tree_KeyDown);
				_tree.BeforeNodeExpand -= new TreeNodeHandler(result_BeforeNodeExpand);
				_tree = null;
			}

			base.Dispose ();

			if (_qf != null)
			{
				_qf.SelectionChanged -= new QuickFind.QFItemHandler(_qf_SelectionChanged);
				_qf.Dispose();
				_qf = null;
			}

		}

		#endregion

		#region Drop Methods

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Ctrl+V with text on the clipboard opens quick find seeded with that text. In either
			// case the method returns without calling the base handler.
			if (e.KeyData == (Keys.V | Keys.Control))
			{
				if (Clipboard.ContainsText())
				{
					PopupQuickFindFromKeyboardInput(Clipboard.GetText());
					e.Handled = true;
				}

				return;
			}

			if(!e.Handled)
				base.OnKeyDown (e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// A letter or digit typed with no modifier or with only Shift starts quick find;
			// Shift+B, for instance, sends 'B'. Other keys go to the base handler.
			if (Char.IsLetterOrDigit(e.KeyChar))
				if (Control.ModifierKeys == Keys.None || Control.ModifierKeys == Keys.Shift)
				{
					PopupQuickFindFromKeyboardInput(e.KeyChar);
					e.Handled = true;
				}

			if(!e.Handled)
				base.OnKeyPress (e);
		}

		#endregion

		protected override IComboContainedView CreateView(Canvas canvas)
		{
			return new MembersComboViewImplemetnation(this);
		}

		/// <summary>
		/// Builds the tree for the current combo type: plain rows for single selection, check boxes
		/// for multi selection. In both modes only one node can be selected at a time. The key and
		/// expand handlers hooked here are removed in Dispose.
		/// </summary>
		protected override IComboContainedElement CreateDropDown(Canvas canvas)
		{																			
			_tree = new SITree(canvas);

			switch (ParentDocument.ComboType)
			{

				case ComboType.SingleSelection:
					_tree.DrawCheckBoxes = false;
					_tree.AllowComboBranchSingleSelection = true;
					break;

				case ComboType.MultiSelection:
					_tree.DrawCheckBoxes = true;
                    break;
			}

			_tree.DisableHorizontalScrolling = true;
			_tree.HostedWithinComboContainer = true;
			_tree.DisplaySelection = true;
			_tree.AllowMultipleSelection = false;

			_tree.AllowDragDrop = false;
			_tree.AllowDragOut = false;
			_tree.NodeDistance = 14;

			
			_tree.KeyDown += new KeyEventHandler(_tree_KeyDown);

			_tree.BeforeNodeExpand += new TreeNodeHandler(result_BeforeNodeExpand);

			return _tree;
		}

		/// <summary>
		/// Switches the existing tree between modes after the combo type changes, then reapplies
		/// the document's selection so it appears as selected or checked nodes.
		/// </summary>
		public void UpdateDropDown()
		{
			switch (ParentDocument.ComboType)
			{

				case ComboType.SingleSelection:
					_tree.DrawCheckBoxes = false;
					_tree.AllowComboBranchSingleSelection = true;
					break;

				case ComboType.MultiSelection:
					_tree.DrawCheckBoxes = true;
					_tree.AllowComboBranchSingleSelection = false;
					break;
			}

			SelectMembers(ParentDocument.CurrentSelection);
		}

		#region IQFOwner Members

		public Prism.Runtime.Common.Controls.IPopupOwnerWindow ParentWindow
		{
			get {return Environment.GetEnvironmentWindow();}
		}

		/// <summary>
		/// Converts the combo's canvas world location to absolute canvas coordinates and then to
		/// screen coordinates, paired with the combo's size.
		/// </summary>
		public Rectangle AbsBounds
		{
			get
			{
				Point pt = Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(Combo.CanvasWorldLocation));
				return new Rectangle(pt, Combo.Size);
			}
		}

		#endregion

		#region IDropable Members

		/// <summary>
		/// Allows a drop only when the document is writable and the drag carries a Set. The set's
		/// data source tag must match DataSourceDID when that is set, and its dimensionality must
		/// match the current set when there is one.
		/// </summary>
		public bool AllowDrop(DragData dd, Point mousePos)
		{
			//visualization element is readonly return false
			if (Document.ReadOnly)
                return false;

			//Only allow members not sets to be dropped
			Set set = GetSetFromDragData(dd);
			if (set == null)
                return false;

			//check to make sure the dragged set has the same dimension
			MembersComboBoxDocument doc = ParentDocument;
			if (!String.IsNullOrEmpty(doc.DataSourceDID) && !doc.DataSourceDID.Equals(set.Dimensionality.ParentDataSource.Tag))
				return false;

			if (doc.Set != null && !doc.Set.Dimensionality.Equals(set.Dimensionality))
				return false;

			return true;
		}


		public void DragOver(DragData dd, Point mousePos)
		{
		}

		public void DragEnter(DragData dd)
		{
			Combo.View.TriggerMouseEnter(new EventArgs());
			Invalidate();
		}

		public void DragLeave()
		{
			Combo.View.TriggerMouseLeave(new EventArgs());
			Invalidate();
		}

		/// <summary>
		/// With a set already attached, offers a join menu 2 pixels right of the combo's left edge
		/// and 2 below its bottom; the choice goes to HandleSetDrop. With no set attached, the
		/// dropped set is attached directly.
		/// </summary>
		public void DragDrop(DragData dd, Point mousePos)
		{
			Set dragSet = GetSetFromDragData(dd);
			if (dragSet == null)
				return;

			if (ParentDocument.Set != null)
			{

				SimpleJoinSetMenu sm = new SimpleJoinSetMenu(ParentDocument.Set, dragSet, new SetHandler(HandleSetDrop));
                Canvas.ShowPopupMenu(sm, Canvas.PointToScreen(Canvas.ConvertCanvasToAbsolute(X + 2, Y + Height + 2)));
			}
			else
			{
				HandleSetDrop(dragSet);
			}

		}

		/// <summary>
		/// Attaches the set through the document's ISetConsumer.AttachSet command; a null set is
		/// ignored.
		/// </summary>
		private void HandleSetDrop(Prism.Libraries.QuestionComposition.Data.Sets.Set set)
		{
			if (set == null)
				return;
			AttachSetCommand cmd = (ParentDocument.CreateContextCommand("ISetConsumer.AttachSet") as AttachSetCommand);
			cmd.Execute(set);
		}

		#endregion

		#region IHeaderButtonConsumer Members

		public void HeaderButton_Menu_Execute(ButtonExeArgs args)
		{
			_widgetMenu.UpdateItems();
			args.Result = new PopupMenuArgs(_widgetMenu);
		}

		/// <summary>
		/// The tooltip highlights the input widgets the document's app reports for it.
		/// </summary>
		public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
		{
			(args as TooltipButtonArgs).ElementsToHighlight.AddRange(ParentDocument.Root.IntelliApp.GetInputWidgetsDIDS(ParentDocument));

			args.Result = new MembersComboTooltipData(this);
		}
		#endregion

		#region Event Handlers
		
		/// <summary>
		/// Draws a horizontal line under the Total row's text, 3 pixels above the row's bottom
		/// edge.
		/// </summary>
		private void Total_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg)
		{
			TreeNodeElement node = sender as TreeNodeElement;
			Prism.Runtime.Common.Drawing.CommonDrawingFunctions.DrawHorizontalXPLine(eg.Graphics, node.TextRectangle.X - 2, node.TextRectangle.Right, sender.Height - 3);
		}
				
		/// <summary>
		/// A letter or digit typed in the open drop-down closes it and hands the key to quick find.
		/// KeyValue is cast straight to char, so function keys are filtered out explicitly.
		/// </summary>
		private void _tree_KeyDown(object sender, KeyEventArgs e)
		{
			if (char.IsLetterOrDigit((char) e.KeyValue))
			{
				//likely a function key
				if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F24)
					return;

				Combo.PullUp();
				PopupQuickFindFromKeyboardInput((char) e.KeyValue);	
			}
		}

		/// <summary>
		/// Runs only when the node's first child is the _TempNodeKey placeholder, so loaded
		/// children are not queried again. It builds a set of the member's descendants at the next
		/// level (parent level ordinal plus one), scoped by the static-filter panel's dynamic and
		/// static inputs. The query runs on the query manager's thread, and the node travels in
		/// wrap.Tag to the completion handler.
		/// </summary>
		private void result_BeforeNodeExpand(object sender, TreeNodeEventArgs e)
		{
			if (e.TreeNode.Nodes.Count == 0)
				return;
			
			//there is only one node so we are sure its not the total node either
			if (e.TreeNode.Nodes.Count > 0)
			{
				string key = e.TreeNode.Nodes[0].Tag as string;
				if (key == null || !key.Equals(_TempNodeKey))
					return;
			}

			MembersComboBoxDocument doc = ParentDocument;
			DataSourceDocument src = doc.DataSourceDocument;
			IMember node = e.TreeNode.Tag as IMember;

			Set downSet = new Set(DescendantsSlicer.Create(node, ((IMemberExpression) node).ParentDimension.Levels[((IMemberExpression) node).ParentLevel.Ordinal + 1]));

			if (doc.Inputs[PanelType.StaticFilters].HasDynamicInput)
				downSet.Scope.Add(doc.Inputs[PanelType.StaticFilters].DynamicInput.Data.SlicerCollection);

			if (doc.Inputs[PanelType.StaticFilters].HasStaticInput)
				downSet.Scope.Add(doc.Inputs[PanelType.StaticFilters].StaticInput.Data.SlicerCollection);

			SetQueryWrap wrap = new SetQueryWrap(Environment, downSet);
			wrap.Tag = e.TreeNode;

			wrap.BeforeExecutionFinished += new EventHandler(setQuery_BeforeExecutionFinished);
			wrap.RunQuery(doc.Root.IntelliApp.QueryManager.QueryThread, true, true);
		}

		/// <summary>
		/// Unhooks itself, then replaces the placeholder under the node carried in wrap.Tag. On a
		/// query error, one unselectable "Query Error" child is shown. Otherwise each result member
		/// becomes a child with the drill rule and the document's selection applied, and the node
		/// is expanded.
		/// </summary>
		private void setQuery_BeforeExecutionFinished(object sender, EventArgs e)
		{
			MembersComboBoxDocument doc = ParentDocument;
			SetQueryWrap wrap = sender as SetQueryWrap;
			wrap.BeforeExecutionFinished -= new EventHandler(setQuery_BeforeExecutionFinished);
			
			TreeNode parent = wrap.Tag as TreeNode;

			if (wrap.InQueryErrorState)
			{
				TreeNode temp = new TreeNode("Query Error");
				temp.Selectable = false;
				parent.Nodes.Clear();
				parent.Nodes.Add(temp);
				return;
			}

			System.Drawing.Image img = ISImages.GetMemberImageSmall(wrap.Set.Dimensionality);

			parent.TreeView.BeginUpdate();
			parent.Nodes.Clear();

			for (int i = 0; i < wrap.ResultMembers.Count; i++)
			{
				TreeNode child = CreateMemberNode(wrap.ResultMembers[i], img, doc.AllowDrill);
				parent.Nodes.Add(child);

				if (doc.CurrentSelection != null)
				{
					if (doc.ComboType == ComboType.SingleSelection)
						child.Selected = doc.CurrentSelection.Contains(wrap.ResultMembers[i].UniqueID);
					else if (doc.ComboType == ComboType.MultiSelection)
						child.Checked = doc.CurrentSelection.Contains(wrap.ResultMembers[i].UniqueID);
				}
			}

			if (!parent.IsExpanded)
				parent.Expand();

			parent.TreeView.EndUpdate();
		}

		#endregion

		#region Combo Entry Handlers
	
		private void Combo_KeyPress(object sender, KeyPressEventArgs e){}

		private void Combo_KeyDown(object sender, KeyEventArgs e){}		

		#endregion
		
		/// <summary>
		/// Re-enables the command handlers that PopupQuickFindFromKeyboardInput disabled when it
		/// opened the popup.
		/// </summary>
		private void _qf_AfterClosed(object sender, EventArgs e)
		{
			Environment.CommandManager.AllHandlersDisabled = false;
		}

		/// <summary>
		/// Makes the chosen member the single selection. The combo shows its tree node, the
		/// document is updated, and SelectMembers resyncs the tree. The finally block resets
		/// Freezed even on the early return.
		/// </summary>
		private void _qf_SelectionChanged(QuickFind sender, QFItem item)
		{
			if (Freezed)
				return;

			try
			{
				Freezed = true;

				IMember m = item.Tag as IMember;

				MembersComboBoxDocument doc = ParentDocument;
				// Compares by reference against the one currently selected entry; a match means
				// nothing to do.
				if (doc.CurrentSelection != null && doc.CurrentSelection.Count == 1 && doc.CurrentSelection[0] == m)
                    return;
				
				Combo.ResetSelection((SIComboContainerItem)_tree.FindByTag(m));
				Invalidate();
				InvokeSelectionChanged();
				SelectMembers(AssignableDictionary.FromAssignable(m));
			}
			finally
			{
				Freezed = false;
			}
		}
	}
}
