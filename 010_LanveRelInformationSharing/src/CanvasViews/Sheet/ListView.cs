/*
 * Shows the members-list document's array result as a selectable list inside a titled canvas
 * widget, with a type-to-filter search box above the list. Selection moves both ways. List
 * selection is pushed into the document's selection panel, and panel selection changes are
 * mirrored back onto the list items. A shared SelectionOperation guard keeps each direction from
 * re-triggering the other. Typing an unmodified letter or digit opens the search box, and every
 * text change rebuilds the items. Commands received after execution refresh colors, fonts and the
 * top layer, with Freezed set so that nested commands are ignored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Results;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Common.Tooltips;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Document = LanveRel.InformationSharing.Documents.Widgets.MembersListDocument;
using Environment = Prism.Runtime.AES.Host.Environment;
using System.Threading;
using Prism.Dravovex;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Documents.Widgets;
using Prism.Libraries.QuestionComposition.Data.Parameterization;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	/// <summary>
	/// Acts as its own content: the constructor sets Content to this and adds the list and search
	/// box as children, whose positions UpdateElementsCoords recomputes whenever the size, header
	/// or search box visibility changes.
	/// </summary>
	public class ListView : TitledHeaderOwner, IWidgetVisual, IThemedVisual
	{
		/// <summary>
		/// Added to the document size in the constructor; at 0 the widget takes exactly the stored
		/// size.
		/// </summary>
		private const int	cPadding						= 0;
		private const int	cTextboxHorizontalPadding		= 2;
		private const int	cTextboxVerticalPadding			= 2;
		/// <summary>
		/// Width kept free at the right of the search box for the cross image that closes it; used
		/// by the layout, XButtonBounds and the divider drawn in DrawObjectBorder.
		/// </summary>
		private const int	cHideTextboxButtonPadding		= 18;

		private Environment			_env;
		private SIList				_list;
		private ListViewMenu		_menu;
		private Document			_doc;
		private SITextBox			_searchbox;
		private Bitmap				_ximage;
		private InstanceObserver<SingleDimensionSelectionPanel> _selectionPanelObserver;

		/// <summary>
		/// Static and shared by every ListView, but each call passes the instance, and both
		/// selection paths check IsRunning before running.
		/// </summary>
		private static Operation SelectionOperation = Operations.Register("Selection", typeof(ListView));

		public ListView(Document doc, LanveRel.Visualization.Canvas.Canvas canvas) : base(canvas, doc.DID)
		{
			// Freezed stays true until the end, so HandleCommandAfterExecution ignores any command
			// arriving while the widget is half built.
			SuspendLayout();

			Freezed = true;
			_doc = doc;
			_env = doc.GetEnvironment();

			this.Content						= this;
			this.Title							= doc.Title;
			this.MinSize						= new Size(16, 16);
			this.MaxSize						= new System.Drawing.Size(2048, 2048);
			this.Location						= doc.Location;

			BorderWidth							= 1;
			this.CornerDiameter					= 2;

			this.Size = doc.Size + new Size(cPadding, cPadding);
			_ximage = (Bitmap)ResourceExtractor.GetImage("cross_small.png");

			this.TitlePainter						= new SolidTitle();
			this.ShowTitleBox								= true;

			UpdateTitleBoxColors();
			UpdateTitleBoxFont();
			UpdateTitleBoxTextAlignment();

			// InitList and InitSearchbox must run before UpdateListFont, because UpdateListFont
			// calls UpdateElementsCoords, which does nothing while either child is still null.
			InitList();
			InitSearchbox();
			UpdateListFont();
			InitCanvasHeader();

			// The observer calls the handlers by property name, so the list tracks later changes
			// to the panel's multi-selection flag and selection; Dispose unregisters both names.
			_selectionPanelObserver = new InstanceObserver<SingleDimensionSelectionPanel>(_doc.SelectionPanel);
			_selectionPanelObserver.RegisterHandler("IsMultiSelection", new Action<SingleDimensionSelectionPanel>(HandleSelectionPanelIsMultiSelectionChanged));
			_selectionPanelObserver.RegisterHandler("Selection", new Action<SingleDimensionSelectionPanel>(HandleSelectionPanelSelectionChanged));

			TopLayerElement					= Factory.CreateOnQueryEnd(_doc, this);

			Freezed							= false;
			ResumeLayout();
		}

		private void InitList()
		{
			_list							= new SIList(this.Canvas);
			_list.Theme		= _doc.Theme;
			// No borders and transparent backgrounds let the widget's own themed body and border
			// show through the list.
			_list.BorderPen = _list.MouseOverPen = null;
			_list.BackColor = _list.MouseOverBackColor = _list.FocusedBackColor = Color.Transparent;
			_list.HighLightItems			= true;
			_list.AutoHorizontalScale		= false;
			_list.AutoVerticalScale			= false;
			_list.FullRowSelection			= true;
			_list.AllowFocus				= false;
			// Only the starting value; HandleSelectionPanelIsMultiSelectionChanged keeps it in
			// step with the panel afterwards.
			_list.AllowMultipleSelection	= _doc.SelectionPanel.IsMultiSelection;
			_list.ShowHorizontalScrollBar	= false;
			_list.SelectionChanged			+= HandleListSelectionChanged;
			_list.BeforeKeyDown				+= HandleListBeforeKeyDown;
			_list.KeyPress					+= HandleListKeyPress;

			this.Add(_list);
		}

		private void InitSearchbox()
		{
			_searchbox					= new SITextBox(this.Canvas);
			_searchbox.BorderPen		= _searchbox.MouseOverPen = null;
			_searchbox.BackColor = _searchbox.MouseOverBackColor = _searchbox.FocusedBackColor = Color.Transparent;
			_searchbox.TextChanged		+= HandleSearchboxTextChanged;
			_searchbox.KeyDown			+= HandleSearchboxKeyDown;
			// Hidden until HandleListKeyPress opens it, so the list starts directly under the
			// title.
			_searchbox.Visible			= false;

			this.Add(_searchbox);
		}

		private void UpdateListFont()
		{
			var themeFont				= Theme[ThemeFontDefs.Content];
			_list.Font					= themeFont.Font;

			UpdateElementsCoords();
		}

		private void InitCanvasHeader()
		{
			// Each key pairs with a HeaderButton_<name>_Execute method where one exists in this
			// class, such as Menu and Tooltip; CanLoadHeaderButton decides which buttons actually
			// load.
			HeaderButtonsKeys.Add("HeaderButton_Tooltip");
			HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
			HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
			HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
			HeaderButtonsKeys.Add("HeaderButton_ManageDataFormatting");
			HeaderButtonsKeys.Add("HeaderButton_Menu");

			this.HeaderOrientation		= HeaderOrientation.FromRightToLeft;
		}

		private void UpdateElementsCoords()
		{
			// Also reached from UpdateHeaderHeight and OnSizeChanged, which can fire before
			// InitList/InitSearchbox or after Dispose has nulled the children.
			if (_list == null || _searchbox == null) return;

			// Example: TitleHeight 20 gives y = 21. With a visible search box 18 high and Width
			// 200, the box goes to (2, 23) with width 200 - 4 - 18 = 178, y becomes 23 + 18 + 2 =
			// 43, and the list fills from y 43 to the bottom.
			int y						= TitleHeight + 1;

			if (_searchbox.Visible)
			{
				y						+= cTextboxVerticalPadding;
				_searchbox.Location		= new Point(cTextboxHorizontalPadding, y);
				_searchbox.Width		= this.Width - cTextboxHorizontalPadding*2 - cHideTextboxButtonPadding;
				y						+= _searchbox.Height + cTextboxVerticalPadding;
			}

			_list.Location				= new Point(0, y);
			_list.Size					= Size - new Size(0, y);
		}

		private void CreateItems()
		{
			// The try/finally ensures that EndUpdate and Invalidate still run on the early return
			// for an empty result and when an unsupported item throws.
			_list.BeginUpdate();

			try
			{
				_list.Items.Clear();
				if (_doc.ArrayResult == null || _doc.ArrayResult.IsEmpty) return;

				// Keyed by UniqueID to match item.Key; ToDictionary throws if two assignables
				// share a UniqueID.
				Dictionary<string, IAssignable> selectedItems = _doc.SelectionPanel.GetAssignablesEnumerable().ToDictionary(a => a.UniqueID);

				ListItemBase item;
				bool selected;
				TextSearchType searchType = _doc.SearchType;

				foreach (ArrayItem ai in _doc.ArrayResult.OfType<ArrayItem>())
				{
					if (ai.IsMemberItem)
					{
						item = new ListMemberItem(this, ai);
					}
					else if (ai.IsSetItem)
					{
						item = new ListSetItem(this, ai);
					}
					else
					{
						// Items that are neither member nor set items abort the whole rebuild; the
						// finally block still ends the update.
						throw new NotImplementedException(string.Format("Unsupported result item: {0}", ai));
					}

					selected = selectedItems.ContainsKey(item.Key);
					// Keeps an item when the search box is hidden, when the item is selected (so a
					// selection never vanishes from view), when the term is empty, or when the
					// document's search type accepts the caption for the typed text.
					if (_searchbox.Visible == false || selected || string.IsNullOrEmpty(SearchTerm) ||
						searchType.IsValid(_searchbox.Text, ai.Caption))
					{
						_list.Items.Add(item);
						item.Selected = selected;
					}
				}
			}
			finally
			{
				_list.EndUpdate();
				Invalidate();
			}
		}

		private void ApplySelectionToSelectionPanel()
		{
			// ReplaceSelection makes the panel raise its Selection change, and
			// HandleSelectionPanelSelectionChanged sees this same operation running and returns,
			// so the list is not rewritten from the panel while it is pushing its own selection.
			if (SelectionOperation.IsRunning(this)) return;

			SelectionOperation.Run(this, () =>
			{
				var selectedItems = _list.SelectedItems.OfType<ListItemBase>().Select(item => item.Assignable);
				// Distinct removes repeated assignables before the panel replaces its selection.
				_doc.SelectionPanel.ReplaceSelection(selectedItems.Distinct(), true, true, _doc.SelectionPanel.IsAutoUpdateEnabled);
			});
		}

		private Rectangle XButtonBounds
		{
			get
			{
				// Centers the image in the 18-pixel strip right of the search box. Example: Width
				// 200 and a 16-pixel image give x = 200 - 18 + 1 + 1 = 184, and y centers it on
				// the search box row.
				int x					= Width - cHideTextboxButtonPadding + (cHideTextboxButtonPadding-_ximage.Width)/2 + 1;
				int y					= TitleBottom + cTextboxVerticalPadding + (_searchbox.Height-_ximage.Height)/2 - 1;
				return new Rectangle(x, y, _ximage.Width, _ximage.Height);
			}
		}

		private void HideSearchbox()
		{
			// Visible is cleared before the text is emptied, so the TextChanged rebuild sees a
			// hidden box and restores every item.
			if (_searchbox.Visible == false) return;

			_searchbox.Visible = false;
			_searchbox.Text = string.Empty;
			UpdateElementsCoords();
			Canvas.FocusedElement = _list;
		}

		public string SearchTerm
		{
			get { return _searchbox.Text; }
		}

		public Document ListDocument
		{
			get { return _doc; }
		}

		#region overrides

		public override bool AllowDrag(int x, int y)
		{
			// Dragging is refused while the environment is read-only or the document is locked,
			// whatever the base class allows.
			if (Environment.ReadOnly || (Document as ElementDocument).IsLocked) return false;
			return base.AllowDrag(x, y);
		}

		protected override void UpdateHeaderHeight()
		{
			base.UpdateHeaderHeight();
			UpdateElementsCoords();
		}

		public override ThemeColorDef BodyDef
		{
			get
			{
				if (Theme == null) return null;
				return Theme.TryGetColorDef(ThemeBodyColorDefs.Body);
			}
		}

		protected override void OnMouseUpOnContainer(MouseEventArgs e)
		{
			base.OnMouseUpOnContainer(e);
			// A right click inside the title shows the same lazily created menu that the header
			// menu button uses, with items refreshed first.
			if (TitleVisible && e.Y <= TitleHeight && e.Button == MouseButtons.Right)
			{
				if (_menu == null) _menu = new ListViewMenu(_doc);
				_menu.UpdateItems();
				Canvas.ShowPopupMenu(_menu);
			}
		}

		public override void Dispose()
		{
			base.Dispose();
			// Handlers are unregistered and references dropped so the panel and list no longer
			// call into a disposed view.
			if (_selectionPanelObserver != null)
			{
				_selectionPanelObserver.UnregisterHandler("IsMultiSelection");
				_selectionPanelObserver.UnregisterHandler("Selection");
				_selectionPanelObserver = null;
			}
			_doc			= null;
			_env			= null;
			_ximage			= null;
			if (_list != null)
			{
				_list.SelectionChanged	-= HandleListSelectionChanged;
				_list.KeyPress			-= HandleListKeyPress;
				_list.BeforeKeyDown		-= HandleListBeforeKeyDown;
				_list					= null;
			}
			if (_searchbox != null)
			{
				_searchbox.TextChanged	-= HandleSearchboxTextChanged;
				_searchbox.KeyDown		-= HandleSearchboxKeyDown;
				_searchbox				= null;
			}
		}

		protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			UpdateElementsCoords();
			// Size changes caused by scaling are laid out but not written back to the document.
			if (!IsScaling) _doc.SetSize(Size, true);
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			// Through || precedence, letters and digits reach the list only when neither the title
			// box nor the search box has focus, while punctuation, separators, white space and
			// surrogates go to the list in every case.
			if (((TitleBox == null || !TitleBox.Focused) && (_searchbox == null || !_searchbox.Focused) && char.IsLetterOrDigit(e.KeyChar)) ||
				char.IsPunctuation(e.KeyChar) || char.IsSeparator(e.KeyChar) || char.IsWhiteSpace(e.KeyChar) || char.IsSurrogate(e.KeyChar))
			{
				_list.TriggerKeyPress(e);
				return;
			}

			base.OnKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
		}

		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			// The hand cursor marks the cross image area that OnMouseDownOnGE treats as the close
			// button.
			if (XButtonBounds.Contains(e.X, e.Y))
			{
				Cursor = Cursors.Hand;
			}
			else
			{
				Cursor = Cursors.Default;
			}
		}

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE(e);
			if (XButtonBounds.Contains(e.X, e.Y))
			{
				HideSearchbox();
			}
		}

		public override bool CanLoadHeaderButton(LanveRel.Visualization.Canvas.CanvasHeader.HeaderButtonBase button)
		{
			// Clear-selection and refresh need a data source DID, the tooltip always loads, and
			// formatting needs a data source. In a read-only root, scope input is refused, the
			// menu allowed, the drag grip follows viewer rights and anything else is refused;
			// otherwise all load.
			var root							= Document.Root as PrismDocument;

			if (button is ClearSelectionButton)
			{
				return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
			}
			else if (button is RefreshWidgetButton)
			{
				return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
			}
			else if (button is HeaderTooltipButton)
			{
				return true;
			}
			else if (button is ManageDataFormattingButton)
			{
				return _doc.Data.HasDatasource;
			}
			if (root.ReadOnly)
			{
				if (button is ApplyScopeInputButton)
				{
					return false;
				}
				else if (button is HeaderMenuButton)
				{
					return true;
				}
				else if (button is DragGrip)
				{
					return (root.Settings.ViewerRights.AllowWidgetsResizeDrag);
				}
				return false;
			}

			return true;
		}

		#endregion overrides

		#region IWidgetVisual Members

		public Theme Theme
		{
			get { return _doc.Theme; }
		}

		public void LoadResult()
		{
			CreateItems();
		}

		public new IContext Document
		{
			get { return _doc; }
		}

		public Environment Environment
		{
			get { return _env; }
		}

		public void HandlePostCreation()
		{
		}

		public void HandleAfterAttachedToCanvas()
		{

		}

		public virtual void HandleBeforeDettachedFromCanvas()
		{

		}

		public override void HandleCommandAfterExecution(ICommand cmd, CommandEventArgs e)
		{
			base.HandleCommandAfterExecution(cmd, e);
			// Freezed is set for the duration, so any command raised by this handling is ignored.
			if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution)) return;

			Freezed		= true;

			if (cmd is RefreshThemeCommand || cmd is UpdateThemeOriginCommand)
			{
				_list.Theme = _doc.Theme;
				UpdateTitleBoxColors();
				Invalidate();
			}
			else if (cmd is ChangeFontColorCommand)
			{
				if (oTitleBox.IsEditing == true)
				{
					UpdateTitleBoxFont();
				}
				else
				{
					Invalidate();
				}
			}
			else if (cmd is ChangeBackColorCommand)
			{
				UpdateTitleBoxColors();
				Invalidate();
			}
			else if (cmd is TextAlignCommand)
			{
				if (IsEditingTitle == true)
					UpdateTitleBoxTextAlignment();
				else
					Invalidate();
			}
			else if (cmd is ChangeFontCommand)
			{
				if (IsEditingTitle == true)
				{
					oTitleBox.Font = Theme[ThemeFontDefs.Title].Font;
				}
				else
				{
					UpdateListFont();
				}

			}
			else if (cmd is BeginUpdateCommand)
			{
				// An update in progress swaps in the refresh layer; EndUpdateCommand first updates
				// the query error element and then restores the query-end layer.
				TopLayerElement				= Factory.CreateRefreshLayer(_doc, this);
			}
			else if (cmd is EndUpdateCommand)
			{
				QueryErrorElement.UpdateElementState(this, _doc);
				TopLayerElement				= Factory.CreateOnQueryEnd(_doc, this);
			}

			Freezed		= false;
		}

		public IElementHostVisual Host
		{
			get { return this; }
			// The view is always its own host; assigned values are ignored.
			set { return; }
		}

		public override ThemeBorderDef BorderDef
		{
			get
			{
				if (Theme == null) return null;
				return Theme[ThemeBorderDefs.Canvas_Content, ThemeBorderDefs.Demarcated];
			}
		}

		#endregion IWidgetVisual Members

		#region Drawings

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
			base.DrawObjectBorder(eg);
			var pen				= CPens.GetPen(1, Theme[ThemeBorderDefs.Canvas_Content, ThemeBorderDefs.Demarcated].Color);

			// The extra rounded outline below the title is drawn only for white or blended theme
			// origins.
			if (CColors.IsWhiteOrBlended(Theme.Origin))
			{
				using (var gp	= CommonDrawingFunctions.GetRoundRectangle(new Rectangle(0, TitleBottom, Width, Height - TitleBottom), 2))
				{
					eg.Graphics.DrawPath(pen, gp);
				}
			}

			// While searching, draws a divider under the search box, a vertical line bounding the
			// cross strip, and the cross image itself.
			if (_searchbox.Visible)
			{
				int y			= _searchbox.Bottom + 1;
				int lineY		= TitleBottom;
				int xButtonX	= Width - cHideTextboxButtonPadding;

				eg.Graphics.DrawLine(pen, 0, y, Width, y);
				eg.Graphics.DrawLine(pen, xButtonX, lineY, xButtonX, y);
				eg.Graphics.DrawImage(_ximage, XButtonBounds, new Rectangle(Point.Empty, _ximage.Size), GraphicsUnit.Pixel);
			}
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			base.DrawObjectBody(eg);
		}

		protected override void RecalcGraphicsPath()
		{
			// A zero-width or zero-height size keeps the previous path; otherwise the old path is
			// disposed before it is replaced.
			if (oSize.Width == 0 || oSize.Height == 0) return;
			if (oGraphicsPath != null) oGraphicsPath.Dispose();
			oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
			oPathBounds = oGraphicsPath.GetBounds();
		}

		#endregion Drawings

		#region buttons

		public void HeaderButton_Menu_Execute(ButtonExeArgs args)
		{
			if (_menu == null)
			{
				_menu		= new ListViewMenu(_doc);
			}
			_menu.UpdateItems();
			args.Result		= new PopupMenuArgs(_menu);
		}

		public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
		{
			(args as TooltipButtonArgs).ElementsToHighlight.AddRange(_doc.Root.IntelliApp.GetInputWidgetsDIDS(_doc));
			args.Result = new MembersListTooltipData(_doc);
		}

		#endregion buttons

		#region IntelliApp

		private void HandleSelectionPanelIsMultiSelectionChanged(SingleDimensionSelectionPanel panel)
		{
			_list.AllowMultipleSelection = panel.IsMultiSelection;
		}

		private void HandleSelectionPanelSelectionChanged(SingleDimensionSelectionPanel panel)
		{
			if (SelectionOperation.IsRunning(this)) return;

			// Called off the document's thread, the call is marshalled back with Send, which waits
			// for it, and the same method runs again on the right thread.
			if (_doc.CheckThreadAccess() == false)
			{
				_doc.SynchronizationContext.Send(o => HandleSelectionPanelSelectionChanged((SingleDimensionSelectionPanel)o), panel);
				return;
			}

			SelectionOperation.Run(this, () =>
			{
				// Only items already in the list are updated; items hidden by the search filter
				// are not added back until the next CreateItems.
				var selectedItems = panel.GetAssignablesEnumerable().ToDictionary(a => a.UniqueID);

				_list.BeginUpdate();
				foreach (var item in _list.Items.OfType<ListItemBase>())
				{
					item.Selected = selectedItems.ContainsKey(item.Key);
				}
				_list.EndUpdate();
			});
		}

		private void HandleListBeforeKeyDown(object sender, KeyEventArgs e)
		{
			// Every key-down reaching the list is marked handled before the list processes it.
			e.Handled = true;
		}

		private void HandleListKeyPress(object sender, KeyPressEventArgs e)
		{
			// Only unmodified letters and digits start or extend a search; anything else is left
			// to the list.
			if (char.IsLetterOrDigit(e.KeyChar) == false || (Control.ModifierKeys != Keys.None)) return;

			if (_searchbox.Visible == false)
			{
				_searchbox.Text			= string.Empty;
				_searchbox.Visible		= true;
				UpdateElementsCoords();
			}

			_searchbox.Text				= _searchbox.Text + e.KeyChar;
			_searchbox.Focused			= true;

			// Puts the caret after the appended character in the canvas's shared inner text box,
			// so typing can continue there.
			Canvas.InnerTextBox.Select(_searchbox.Text.Length, 0);

			e.Handled					= true;
		}

		private void HandleListSelectionChanged(object sender, TextualListItemsEventArgs e)
		{
			TimerServiceHandler handler		= null;
			// While Shift or Ctrl or a mouse button is held, the panel is not updated. A 50 ms
			// timer keyed by this instance's hash code runs a callback that returns true while
			// they are still held, and it applies the selection and returns false once all are
			// released.
			if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0 || Control.MouseButtons != MouseButtons.None)
			{
				TimeSpan timeSpan			= TimeSpan.FromMilliseconds(50);
				if (handler == null)
				{
					handler					= new TimerServiceHandler((o) =>
					{
						if ((Control.ModifierKeys & (Keys.Shift | Keys.Control)) != 0 || Control.MouseButtons != MouseButtons.None)
						{
							return true;
						}
						else
						{
							ApplySelectionToSelectionPanel();
							return false;
						}
					});
				}
				TimerService.Run(timeSpan, handler, "List.SC." + GetHashCode());
			}
			else
			{
				ApplySelectionToSelectionPanel();
			}
		}

		#endregion IntelliApp

		#region search box

		private void HandleSearchboxKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				// Escape closes the search, which restores all items, and moves focus from the
				// list back to the widget.
				HideSearchbox();
				Canvas.FocusedElement		= this;
				e.Handled					= true;
			}
		}

		private void HandleSearchboxTextChanged(object sender, EventArgs e)
		{
			CreateItems();
		}

		#endregion search box

		protected override void oTitleBox_FocusGained(object sender, EventArgs e)
		{
			base.oTitleBox_FocusGained(sender, e);

			// Theme edits apply to the header while the title is being edited and to the widget
			// again once focus leaves it.
			_doc.SetThemeContextToHeader();
		}

		protected override void oTitleBox_FocusLost(object sender, EventArgs e)
		{
			base.oTitleBox_FocusLost(sender, e);

			// An empty title reverts to the document's title; any other text is committed through
			// the Document_Rename command.
			if (string.IsNullOrEmpty(oTitleBox.Text))
				oTitleBox.Text		= Document.Title;
			else
			{
				var command			= (RenameDocumentCommand)Document.CreateContextCommand("Document_Rename");
				command.Execute(oTitleBox.Text, true);
			}
			_doc.SetThemeContextToWidget();
		}
	}
}
