/*
 * One row of a measured-value members editor: a dimension caption on one side and a clickable
 * members box on the other, which shows the current selection or an unspecified caption. Pressing
 * the box opens a drop-down tree in a popup sub-canvas. When the drop-down's apply is clicked, its
 * selection is compared with the current assignable. Only a real change is turned into a single
 * member, a member slicer carrying the "MEASURED_VALUE_MEMBERSLICER" marker caption, or a cleared
 * entry, and the entry is marked dirty. An optional filter button builds a descendants slicer in a
 * modal view and assigns the result directly. Layout depends on the parent's shared caption column
 * width and on right-to-left mode.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Collections;
using LanveRel.InformationSharing.Views;
using LanveRel.InformationSourceManager;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.InformationSharing.Documents.Slicers;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Sets;
using LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Parameterization.Variables;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Data.Parameterization;




namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Elements {
  /// <summary>
  /// Acts as popup owner so the canvas can ask where to anchor the popup and report its closing,
  /// and as drop-down host so the drop-down element can read the dimension, data source, slicer
  /// document and selection rules.
  /// </summary>
  public class MVMemberEntry : GraphicElementContainer, IPopupOwner, MVMemberEntryDropDownElement.Host {
    /// <summary>
    /// Text padding of the members box; it widens to the variable padding when a variable is shown,
    /// leaving room for the parameter image.
    /// </summary>
    internal const int cDefaultMembersHorizontalPadding = 2;
    internal const int cVariableHorizontalPadding = 20;
    /// <summary>
    /// These captions are filled once from resources by the static constructor.
    /// </summary>
    internal static string cMembersTreePopupCaption;
    internal static string cAssignVariableCaption;
    internal static string cEditVariableCaption;
    internal static string cAssignNewVariableCaption;
    internal static string cResetEntryCaption;
    internal static string cUnspecifiedCaption;

    /// <summary>
    /// Horizontal gap between the caption column and the members box.
    /// </summary>
    private const int cDimensionMemberDistance = 24;
    private const int cHDistance = 0;
    /// <summary>
    /// Used as the vertical margin above and below the members box, as the corner size of its
    /// rounded outline, and as the filter button's horizontal margin.
    /// </summary>
    private const int cVDistance = 2;
    internal const int cMembersMinWidth = 100;
    internal const int cSlicerNodeType = 1024;
    internal const int cDefaultMemberType = 512;
    private PrismCustomContextMenuItems oContextMenu;
    /// <summary>
    /// This class only ever sets this to true: on loading a changed selection, on clearing an
    /// assigned entry, or on taking a filter result. It is read through WasChanged.
    /// </summary>
    private bool oIsDirty;

    /// <summary>
    /// Matched against the clicked menu item's UniqueID in MenuItemClicked; the constructor adds
    /// only the reset item to the menu.
    /// </summary>
    internal const string cAssignVariableKey = "MeasuredValueMembersPopup_AssignVariable";
    internal const string cEditVariableKey = "MeasuredValueMembersPopup_EditVariable";
    internal const string cAssignNewVariableKey = "MeasuredValueMembersPopup_AssignNewVariable";
    internal const string cResetEntryKey = "MeasuredValueMembersPopup_ResetEntry";
    /// <summary>
    /// Null while the entry is unspecified; otherwise a member, member expression, slicer, set or
    /// variable, as set by UpdateEntry.
    /// </summary>
    private IAssignable oAssignable;
    private IDimension _dimension;
    private MVMemberEntryDropDownElement oDropDown;
    private SITextElement oMembersTextElement;
    private SITextElement oDimensionCaption;
    /// <summary>
    /// True after UpdateEntry and false after ClearEntry; drives the bold caption and whether
    /// clearing marks the entry dirty.
    /// </summary>
    private bool oIsAssigned;
    private QueryThread _queryThread;
    private bool _multiLevelDimension;
    private SITextElement _filterBtn;
    /// <summary>
    /// Handle returned by ShowSubCanvas; it is passed to the before-shown and after-closed triggers
    /// and reset to zero on close.
    /// </summary>
    private IntPtr _popupHandle;
    /// <summary>
    /// True from the mouse-down that opens the popup until PopupClosed; it draws the highlight and
    /// the arrow in pressed state.
    /// </summary>
    private bool oIsDroppedDown;

    static MVMemberEntry() {
      cUnspecifiedCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "UNSPECIFIED");
      cMembersTreePopupCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.QuestionComposition.Editors", "MEASUREDVALUE_SELECT_MEMBERS_TREEPOPUP_HEADER");
      cAssignVariableCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "ASSIGN_VARIABLE");
      cAssignNewVariableCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "ASSIGN_NEW_VARIABLE");
      cEditVariableCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Variables", "EDIT_VARIABLE");
      cResetEntryCaption = ResourceExtractor.GetString("Prism.Runtime.Common.Resources.UI.Common", "RESET");
    }

    /// <summary>
    /// Parent and dimension must not be null; the query thread is checked first with a
    /// null-argument check.
    /// </summary>
    internal MVMemberEntry(QueryThread queryThread, Canvas canvas, MVMembersEditor parent, IDimension dimension, string dimensionCaption)
      : base(canvas) {
      PrismNullArgumentException.VerifyNotNull(queryThread, "qthread");
      _queryThread = queryThread;

      if(parent == null)
        throw new NullReferenceException();
      if(dimension == null)
        throw new NullReferenceException();

      // The container has no border pens, so only the members box shows an outline.
      this.AllowFocus = false;
      this.oBorderPen = this.oMouseOverPen = null;
      this.oParent = parent;
      this._dimension = dimension;
      // Decides which drop-down class is created and whether the filter builds on the day
      // dimension.
      _multiLevelDimension = DimensionSettings.IsMultiLevelDimension(_dimension);
      // The filter button is added only when the parent asks for it; it starts at the top left and
      // UpdateSubElements moves it to the right edge.
      if(parent.ShowFilterButton) {
        _filterBtn = new SITextElement(canvas);
        _filterBtn.Font = DrawingConstants.DefaultHyperlinkFont;
        _filterBtn.ForeColor = CColors.HyperLinkColor;
        _filterBtn.AutoScale = true;
        _filterBtn.AutoScaleHeight = false;
        _filterBtn.Cursor = Cursors.Hand;
        _filterBtn.Text = "Filter";
        _filterBtn.MouseClickOnGE += Filter_Clicked;
        _filterBtn.Location = new Point(cVDistance, cVDistance);
        Add(_filterBtn);
      }
      // The members box wraps its text up to 256 pixels wide and grows in height automatically, so
      // its SizeChanged handler resizes the whole row.
      this.oMembersTextElement = new SITextElement(this.oCanvas);
      this.oMembersTextElement.MouseOverPen = this.oMembersTextElement.BorderPen = CPens.ComboArrowDefault;
      this.oMembersTextElement.Anchor = AnchorType.Right | AnchorType.Left | AnchorType.Bottom;
      this.oMembersTextElement.Width = cMembersMinWidth;
      this.oMembersTextElement.VerticalPadding = cDefaultMembersHorizontalPadding;
      this.oMembersTextElement.HorizontalPadding = cDefaultMembersHorizontalPadding;
      this.oMembersTextElement.Cursor = Cursors.Hand;
      this.oMembersTextElement.MaxWidth = 256;
      this.oMembersTextElement.Location = this.MembersElementLocation;
      this.oMembersTextElement.WrapText = true;
      this.oMembersTextElement.AutoScale = false;
      this.oMembersTextElement.AutoScaleHeight = true;
      this.oMembersTextElement.MouseDownOnGE += new MouseEventHandler(oMembersTextElement_MouseDownOnGE);
      this.oMembersTextElement.SizeChanged += new SizeChangedHandler(oMembersTextElement_SizeChanged);
      this.oMembersTextElement.RecalculateGraphicsPath += new GraphicsPathHandler(oMembersTextElement_RecalculateGraphicsPath);
      this.oMembersTextElement.AfterDraw += new DrawHandler(oMembersTextElement_AfterDraw);
      this.Add(this.oMembersTextElement);

      // The caption keeps a fixed width of 156 and does not re-measure on text changes, so the
      // caption column stays stable.
      this.oDimensionCaption = new SITextElement(this.oCanvas);
      this.oDimensionCaption.IsMeasuringOnTextChanged = false;
      this.oDimensionCaption.BackColor = this.oDimensionCaption.MouseOverBackColor = System.Drawing.Color.Transparent;
      this.oDimensionCaption.AutoScale = false;
      this.oDimensionCaption.AutoScaleHeight = false;
      this.oDimensionCaption.HorizontalPadding = cHDistance;
      this.oDimensionCaption.Width = 156;
      this.Add(this.oDimensionCaption);

      // Captions longer than 28 characters keep their first 25 plus "...", so a 30-character
      // caption is shown as 28 characters.
      if(dimensionCaption.Length > 28) {
        this.oDimensionCaption.Text = (dimensionCaption.Substring(0, 25) + "...");
      } else {
        this.oDimensionCaption.Text = dimensionCaption;
      }


      // Both positions are recomputed here because they depend on the caption's final state.
      this.oDimensionCaption.Location = this.DimensionCaptionLocation;
      this.oMembersTextElement.Location = this.MembersElementLocation;

      // Reports the caption width so the parent can keep one caption column width for all rows;
      // the members box position reads it back.
      parent.UpdateMaximalDimension(this.oDimensionCaption.Width);

      this.oContextMenu = new PrismCustomContextMenuItems("MeasuredValueMembersPopup.EntryContextMenu", "MeasuredValueMembersPopup.EntryContextMenu", new EventHandler(this.MenuItemClicked));
      this.oContextMenu.Add(new PrismContextMenuItem(cResetEntryCaption, cResetEntryKey));

      // Row width is the parent width without its scroll bar; height is the members box plus a
      // margin of 2 above and below.
      this.Size = new System.Drawing.Size(parent.Width - parent.ScrollBarLengthInZoomedWorld(), this.oMembersTextElement.Height + cVDistance * 2);
      // Shows the unspecified caption; oIsAssigned is still false, so this does not mark the entry
      // dirty.
      this.ClearEntry();
    }

    /// <summary>
    /// Makes the caption bold exactly when the entry is assigned, writing Bold only when it
    /// differs.
    /// </summary>
    protected void UpdateDimensionCaptionStatus() {
      if(!this.oDimensionCaption.Bold && this.oIsAssigned) {
        this.oDimensionCaption.Bold = true;
      } else if(!this.oIsAssigned && this.oDimensionCaption.Bold) {
        this.oDimensionCaption.Bold = false;
      }
    }

    /// <summary>
    /// Called from OnSizeChanged. Setting the width can rewrap the text and change the box height,
    /// so the row height is adjusted only when that happens.
    /// </summary>
    internal void UpdateSubElements() {
      this.oDimensionCaption.Location = this.DimensionCaptionLocation;
      this.oMembersTextElement.Location = this.MembersElementLocation;
      int tmpHeight = this.oMembersTextElement.Height;
      this.oMembersTextElement.Width = MembersElementWidth;
      if(tmpHeight != this.oMembersTextElement.Height) {
        this.Height = this.oMembersTextElement.Height + cVDistance * 2;
      }
      if(_filterBtn != null) {
        _filterBtn.Location = FilterButtonLocation;
      }
    }

    /// <summary>
    /// Row width minus the caption column, the gap of 24, four margins of 2 and the filter button.
    /// Example: a 400 row with a 156 caption column and no filter gives 400 - 156 - 24 - 8 = 212.
    /// </summary>
    private int MembersElementWidth {
      get {
        return (this.Width - this.ParentMembersEditor.MaximalDimensionWidth - cDimensionMemberDistance - cVDistance * 4) - FilterButtonWidth;
      }
    }
    /// <summary>
    /// Vertically centred in the row; horizontally after the caption column and gap, or at the left
    /// edge in right-to-left mode.
    /// </summary>
    private Point MembersElementLocation {
      get {
        var vt = (this.Height - this.oMembersTextElement.Height) / 2;
        int hStart = this.ParentMembersEditor.MaximalDimensionWidth + cDimensionMemberDistance;
        if(this.IsRightToLeft()) {
          hStart = cHDistance;
        }
        return new Point(hStart, vt);

      }
    }

    /// <summary>
    /// Top margin of 2; at the left edge, or right-aligned in right-to-left mode.
    /// </summary>
    private Point DimensionCaptionLocation {
      get {
        var vt = cVDistance;
        int hStart = cHDistance;
        if(this.IsRightToLeft()) {
          hStart = this.Width - this.oDimensionCaption.Width;
        }

        return new Point(hStart, vt);
      }
    }

    /// <summary>
    /// Zero without a button, so the members width formula is unaffected; otherwise the button
    /// width plus 4.
    /// </summary>
    private int FilterButtonWidth {
      get {
        if(_filterBtn == null)
          return 0;
        return _filterBtn.Width + cVDistance * 2;
      }
    }

    /// <summary>
    /// Example: row width 400 and a 30-wide button give FilterButtonWidth 34 and x = 400 - 34 - 4 =
    /// 362.
    /// </summary>
    private Point FilterButtonLocation {
      get {
        return new Point(this.Width - FilterButtonWidth - cVDistance * 2, cVDistance);
      }
    }
    /// <summary>
    /// For marker-captioned slicers, joins the captions of at most the first 256 assignables in the
    /// first parameter. Each assignable is cast to IMember. Example: members A and B give "A, B, ",
    /// and the trailing separator is removed to give "A, B".
    /// </summary>
    protected string GetCaptionFromMemberSlicer(MemberSlicer ms) {
      //no filter command:
      if(!ms.Caption.Equals("MEASURED_VALUE_MEMBERSLICER"))
        return GetCaptionFromSlicer(ms);

      StringBuilder sb = new StringBuilder();
      IAssignable[] asss = ms.Parameters[0].Value.AsIAssignableArray;
      int nMembers = Math.Min(asss.Length, 256);
      for(int i = 0; i < nMembers; i++) {
        sb.Append((asss[i] as IMember).Caption);
        sb.Append(", ");
      }

      sb.Remove(sb.Length - 2, 2);
      return sb.ToString();
    }

    /// <summary>
    /// Only slicers with the marker caption get the joined member list; any other slicer shows its
    /// own caption.
    /// </summary>
    protected string GetCaptionFromSlicer(ISlicer slicer) {
      if(slicer.Caption != null && slicer.Caption.Equals("MEASURED_VALUE_MEMBERSLICER"))
        return GetCaptionFromMemberSlicer(slicer as MemberSlicer);

      return slicer.Caption;
    }

    /// <summary>
    /// The caption gets the editor's parameter suffix appended.
    /// </summary>
    protected string GetCaptionFromVariabele(IVariable var) {
      return var.Caption + GraphicEditorBase.cParameterCaption;
    }

    protected string GetCaptionFromMember(IMemberExpression member) {
      return member.Caption;
    }

    /// <summary>
    /// Does nothing if the drop-down was never opened. Otherwise it checks by the kind of current
    /// assignable, and each check reloads only on a real difference, so reopening without changes
    /// leaves the entry clean. The callback runs either way.
    /// </summary>
    protected void CheckUpAfterClosure(EventHandler afterUpdateCallback) {
      if(this.oDropDown == null)
        return;

      //now we check whether anything was changed when reopening the popup, to mark the document as dirty..
      if(this.oAssignable == null) {
        this.CheckPreviouslyUnAssignedEntry();
      } else if(this.oAssignable is IMember) {
        this.CheckPreviouslySingleMember();
      } else if(this.oAssignable is ISlicer || this.oAssignable is Set || this.oAssignable is IMemberExpression) {
        this.CheckPreviouslyMultipleMembers();
      }

      if(afterUpdateCallback != null)
        afterUpdateCallback(this, EventArgs.Empty);
    }

    /// <summary>
    /// Sets, member expressions and slicers other than member slicers are replaced by any non-null
    /// selection. For a member slicer, the entry reloads when the selection is null, its count
    /// differs, or any assigned UniqueID is missing from it.
    /// </summary>
    protected void CheckPreviouslyMultipleMembers() {
      if(!(this.oAssignable is MemberSlicer)) {
        if(this.oDropDown.Selection != null)
          this.LoadSelectionFromDropDown();
      } else {
        if(this.oDropDown.Selection == null)
          this.LoadSelectionFromDropDown();
        else {
          IAssignable[] asss = (this.oAssignable as MemberSlicer).Parameters[0].Value.AsIAssignableArray;

          if(asss.Length != this.oDropDown.Selection.Count)
            this.LoadSelectionFromDropDown();
          else {
            for(int i = 0; i < asss.Length; i++) {
              if(!this.oDropDown.Selection.Contains(asss[i].UniqueID)) {
                this.LoadSelectionFromDropDown();
                return;
              }
            }
          }
        }
      }
    }

    /// <summary>
    /// The entry stays unchanged only if the selection holds exactly one item with the assigned
    /// member's UniqueID.
    /// </summary>
    protected void CheckPreviouslySingleMember() {
      if(this.oDropDown.Selection == null || this.oDropDown.Selection.Count != 1 || !this.oDropDown.Selection.Contains(this.oAssignable.UniqueID))
        this.LoadSelectionFromDropDown();
    }

    /// <summary>
    /// An unspecified entry changes only when something was selected.
    /// </summary>
    protected void CheckPreviouslyUnAssignedEntry() {
      if(this.oDropDown.Selection != null && this.oDropDown.Selection.Count > 0)
        this.LoadSelectionFromDropDown();
    }

    /// <summary>
    /// An empty or null selection clears the entry, one item is assigned directly, and more items
    /// are wrapped in a new member slicer. It always marks the entry dirty.
    /// </summary>
    protected void LoadSelectionFromDropDown() {
      if(this.oDropDown.Selection == null || this.oDropDown.Selection.Count == 0)
        this.ClearEntry();
      else if(this.oDropDown.Selection.Count == 1)
        this.UpdateEntry(this.oDropDown.Selection[0]);
      else {
        MemberSlicer ms = new MemberSlicer();
        // The marker caption makes GetCaptionFromSlicer list the members, and
        // CheckPreviouslyMultipleMembers reads them back from Parameters[0].
        ms.Caption = "MEASURED_VALUE_MEMBERSLICER";
        ms.Parameters[0].Assign(this.oDropDown.Selection);
        this.UpdateEntry(ms);
      }
      this.oIsDirty = true;
    }

    protected void EditVariableClick() {
    }

    protected void AssignNewVariableClick() {
    }

    protected void AssignVariableClick() {
    }

    /// <summary>
    /// Clearing also enables apply on the measured-value element so the reset can be committed.
    /// </summary>
    protected void ResetClick() {
      this.ClearEntry();
      this.ParentMembersEditor.ParentMeasuredValueElement.ApplyEnabled = true;
    }

    /// <summary>
    /// Marks the entry dirty only if something was assigned, then restores the default look and
    /// caption and resets the drop-down selection if one exists.
    /// </summary>
    internal void ClearEntry() {
      if(this.oIsAssigned) {
        this.oIsDirty = true;
      }

      if(this.oMembersTextElement.Image != null)
        this.oMembersTextElement.Image = null;
      if(this.oMembersTextElement.ReadOnly)
        this.oMembersTextElement.ReadOnly = false;
      if(this.oMembersTextElement.HorizontalPadding != cDefaultMembersHorizontalPadding)
        this.oMembersTextElement.HorizontalPadding = cDefaultMembersHorizontalPadding;
      this.oMembersTextElement.Text = cUnspecifiedCaption;

      if(this.oDimensionCaption.Bold)
        this.oDimensionCaption.Bold = false;

      this.oAssignable = null;
      this.oIsAssigned = false;
      if(this.oDropDown != null) {
        this.oDropDown.ResetEntry();
      }

    }

    /// <summary>
    /// Type checks run in order, so an assignable matching several interfaces takes the first
    /// branch. Each branch restores the image and padding before setting the text.
    /// </summary>
    internal void UpdateEntry(IAssignable assignable) {
      if(assignable == null)
        throw new NullReferenceException();
      this.oAssignable = assignable;
      if(assignable is IMemberExpression) {
        if(this.oMembersTextElement.Image != null)
          this.oMembersTextElement.Image = null;
        if(this.oMembersTextElement.HorizontalPadding != cDefaultMembersHorizontalPadding)
          this.oMembersTextElement.HorizontalPadding = cDefaultMembersHorizontalPadding;
        this.oMembersTextElement.Text = this.GetCaptionFromMember(assignable as IMemberExpression);

      } else if(assignable is ISlicer) {
        if(this.oMembersTextElement.Image != null)
          this.oMembersTextElement.Image = null;
        if(this.oMembersTextElement.HorizontalPadding != MVMemberEntry.cDefaultMembersHorizontalPadding)
          this.oMembersTextElement.HorizontalPadding = cDefaultMembersHorizontalPadding;
        this.oMembersTextElement.Text = this.GetCaptionFromSlicer(assignable as ISlicer);

      } else if(assignable is Set) {
        if(this.oMembersTextElement.Image != null)
          this.oMembersTextElement.Image = null;
        if(this.oMembersTextElement.HorizontalPadding != cDefaultMembersHorizontalPadding)
          this.oMembersTextElement.HorizontalPadding = cDefaultMembersHorizontalPadding;
        Set s = assignable as Set;

        //we treat this great common way: a slicer that contains a member slicer..
        if(s.Slicer is MemberSlicer && s.Slicer.Caption != null && s.Slicer.Caption.Equals("MEASURED_VALUE_MEMBERSLICER")) {
          this.oMembersTextElement.Text = this.GetCaptionFromSlicer(s.Slicer);
          this.oAssignable = s.Slicer;
        } else if(s.IsCustomGroup) {
          // A custom-group set has its slicer caption overwritten with the marker so its members
          // are listed, and the set itself is kept.
          s.Slicer.Caption = "MEASURED_VALUE_MEMBERSLICER";
          this.oMembersTextElement.Text = this.GetCaptionFromMemberSlicer(s.Slicer as MemberSlicer);
          this.oAssignable = s;
        }
        else
          this.oMembersTextElement.Text = s.Caption;

      } else if(assignable is IVariable) {
        // Variables show the parameter image with wider padding so the text clears it.
        if(this.oMembersTextElement.Image == null)
          this.oMembersTextElement.Image = InformationSharingImages.GetImage(InformationSharingImageTypes.ParameterSmall);
        if(this.oMembersTextElement.HorizontalPadding != MVMemberEntry.cVariableHorizontalPadding)
          this.oMembersTextElement.HorizontalPadding = MVMemberEntry.cVariableHorizontalPadding;
        this.oMembersTextElement.Text = this.GetCaptionFromVariabele(assignable as IVariable);
      }

      this.oIsAssigned = true;


      // The box is read-only only while a variable is shown.
      this.oMembersTextElement.ReadOnly = assignable is IVariable;
      if(!this.oDimensionCaption.Bold)
        this.oDimensionCaption.Bold = true;
    }

    #region Popup Caption
    public string DimensionCaption {
      get { return this.oDimensionCaption.Text; }
    }
    #endregion


    #region DropdownElement Host member variables and methods

    public bool IsMultiLevel {
      get { return _multiLevelDimension; }
    }

    public IDimension Dimension {
      get { return _dimension; }
    }

    internal IAssignable Assignable {
      get { return this.oAssignable; }
    }

    /// <summary>
    /// True when the members text is non-null and non-empty.
    /// </summary>
    public bool IsLoaded {
      get {
        if(this.oMembersTextElement.Text == null)
          return false;
        if(this.oMembersTextElement.Text.Equals(string.Empty))
          return false;

        return true;
      }
    }

    public bool WasChanged {
      get { return this.oIsDirty; }
    }

    /// <summary>
    /// True only for databound variables; that blocks opening the drop-down and suppresses the
    /// hover highlight and arrow.
    /// </summary>
    public bool IsVariableAssigned {
      get { return this.oAssignable is IDataboundVariable; }
    }
    public bool IsAssigned {
      get { return this.oIsAssigned; }
    }

    public MVMembersEditor ParentMembersEditor {
      get { return this.oParent as MVMembersEditor; }
    }
    #endregion

    #region wch

    /// <summary>
    /// Any resize re-lays out the caption, members box and filter button.
    /// </summary>
    protected override void OnSizeChanged(LanveRel.Visualization.Canvas.Common.SizeChangedEventArgs e) {
      base.OnSizeChanged(e);
      this.UpdateSubElements();
    }




    protected override void OnMouseUpOnContainer(MouseEventArgs e) {
      base.OnMouseUpOnContainer(e);

      // A single right click shows the reset menu through the environment's context menu host.
      if(e.Button == MouseButtons.Right && e.Clicks == 1)
        this._queryThread.Environment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(this.oContextMenu, null);
    }

    /// <summary>
    /// Paints the members box background, with a highlight when it is dropped down or hovered
    /// without a databound variable. It then clips to the row's path bounds and draws only the
    /// children whose invalidation rectangles overlap the clip rectangle. Each child is translated
    /// to its own position, and the transform is restored after it; the clip is restored at the
    /// end.
    /// </summary>
    protected override void DrawElements(ExtendedGraphics eg) {
      Matrix tempMatrix = eg.Graphics.Transform;
      eg.Graphics.TranslateTransform(this.oMembersTextElement.X, this.oMembersTextElement.Y);
      eg.Graphics.FillPath(CBrushes.Brush_100_255_255_255, this.oMembersTextElement.GraphicsPath);
      if(((this.oMembersTextElement.MouseOver && !this.IsVariableAssigned)) || oIsDroppedDown)
        CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, this.oMembersTextElement.GraphicsPath);

      eg.Graphics.Transform = tempMatrix;
      RectangleF rect = eg.Graphics.ClipBounds;
      Rectangle clipRect = eg.ClipRectangle;
      eg.Graphics.SetClip(this.oPathBounds, CombineMode.Intersect);
      for(int i = 0; i < this.oObjects.Count; ++i) {
        Rectangle objectRectangle = this.oObjects[i].GetInvalidationRectangle();
        if(objectRectangle.Bottom >= clipRect.Top && objectRectangle.Top <= clipRect.Bottom && objectRectangle.Left <= clipRect.Right && objectRectangle.Right >= clipRect.Left) {

          eg.Graphics.TranslateTransform((float)this.oObjects[i].X, (float)this.oObjects[i].Y);
          this.oObjects[i].Draw(eg);
          eg.Graphics.Transform = tempMatrix;
        }
      }
      eg.Graphics.SetClip(rect);
    }
    /// <summary>
    /// The row outline is its plain local rectangle. The old path is disposed, and its bounds are
    /// cached for clipping in DrawElements.
    /// </summary>
    protected override void RecalcGraphicsPath() {
      if(this.oGraphicsPath != null) {
        this.oGraphicsPath.Dispose();
      }
      this.oGraphicsPath = new GraphicsPath();
      this.oGraphicsPath.AddRectangle(this.LocalRectangle);
      this.oPathBounds = this.oGraphicsPath.GetBounds();
    }


    /// <summary>
    /// No body is drawn here; the members box background is painted in DrawElements.
    /// </summary>
    protected override void DrawObjectBody(ExtendedGraphics eg) {
    }

    protected override void DrawObjectBorder(ExtendedGraphics eg) {
      base.DrawObjectBorder(eg);
    }
    #endregion


    #region IPopupOwner Members

    /// <summary>
    /// The popup is anchored on the members box.
    /// </summary>
    public Rectangle PopupBounds {
      get {
        return this.oMembersTextElement.Bounds;
      }
    }

    /// <summary>
    /// The measured-value element is notified with the handle before it is cleared. Closing does
    /// not compare selections; changes are applied only through ApplyClicked.
    /// </summary>
    public void PopupClosed(EventHandler afterUpdateCallback) {
      ParentMembersEditor.ParentMeasuredValueElement.TriggerAfterMembersClosed(_popupHandle);

      _popupHandle = IntPtr.Zero;

      oIsDroppedDown = false;
      this.Invalidate();
    }
    #endregion

    #region DropdownElement Host Implementation

    /// <summary>
    /// Found through the host of the summary element; null when that summary is not a MemberSummery
    /// or its host is none of the three handled types.
    /// </summary>
    public SlicerDocument SlicerDocument {
      get {
        SlicerDocument sliDoc = null;
        MemberSummery ms = ParentMembersEditor.ParentMeasuredValueElement.ParentSummeryElement as MemberSummery;
        if(ms != null) {
          if(ms.Host is MeasuredValueSummeryElement) {
            sliDoc = (ms.Host as MeasuredValueSummeryElement).ParentSlicerDocument;
          } else if(ms.Host is AttributeCriteria) {
            sliDoc = (ms.Host as AttributeCriteria).ParentFilterEditor.ParentSlicerDocument;
          } else if(ms.Host is ExceptionSummery) {
            sliDoc = (ms.Host as ExceptionSummery).ParentEditor.ParentSlicerDocument;
          }
        }
        return sliDoc;
      }
    }

    public bool CanSelect(IAssignable assignable) {
      return this.ParentMembersEditor.ParentMeasuredValueElement.ParentSummeryElement.CanSelect(assignable);
    }

    public DataSourceDocument Datasource {
      get {
        return this.ParentMembersEditor.DataSourceDocument;
      }
    }

    public IDimension Dimensionality {
      get {
        return this._dimension;
      }
    }

    public Prism.Runtime.AES.Host.Environment Env {
      get {
        return this._queryThread.Environment;
      }
    }

    public QueryThread QueryThread {
      get { return _queryThread; }
    }

    #endregion

    /// <summary>
    /// Dispatches on the menu item's UniqueID; unknown keys are ignored.
    /// </summary>
    private void MenuItemClicked(object sender, EventArgs e) {
      switch((sender as PrismContextMenuItem).UniqueID) {
        case cAssignVariableKey: AssignVariableClick(); break;
        case cResetEntryKey: ResetClick(); break;
        case cEditVariableKey: EditVariableClick(); break;
        case cAssignNewVariableKey: AssignNewVariableClick(); break;
      }
    }

	  /// <summary>
	  /// Compares and loads the drop-down selection, enables apply on the measured-value element
	  /// and redraws.
	  /// </summary>
	  private void oDropDown_ApplyClicked(object sender, EventArgs e) {
      this.CheckUpAfterClosure(null);
      this.ParentMembersEditor.ParentMeasuredValueElement.ApplyEnabled = true;
      this.Invalidate();
    }

    /// <summary>
    /// Ignored for databound variables and for any button but the left one.
    /// </summary>
    private void oMembersTextElement_MouseDownOnGE(Object sender, MouseEventArgs e) {
      if(this.IsVariableAssigned)
        return;

      if(e.Button != MouseButtons.Left)
        return;

      oIsDroppedDown = true;
      IDimension dim;
      // The drop-down is built once and reused until the filter discards it. A multi-level
      // dimension uses the element's filtered dimension, or the first measure dimension if there
      // is none. Custom sets, aggregations and expressions are passed in before the tree loads.
      if(this.oDropDown == null) {
        if(_multiLevelDimension) {
          dim = ParentMembersEditor.ParentMeasuredValueElement.FilteredDimension;
          if(dim == null)
            dim = ParentMembersEditor.DataSourceDocument.DataSource.MeasureDimensions[0];
          oDropDown = new MultiLevelMemberEntryDropDownElement(this, this.Canvas, dim, false);
        } else
          oDropDown = new MVMemberEntryDropDownElement(this, this.oCanvas, false);

        oDropDown.InitCustomData(ParentMembersEditor.ParentMeasuredValueElement.ParentSummeryElement.GetCustomSets(_dimension),
                                 ParentMembersEditor.ParentMeasuredValueElement.ParentSummeryElement.GetCustomAggs(_dimension),
                                 ParentMembersEditor.ParentMeasuredValueElement.ParentSummeryElement.GetCustomExpressions(_dimension));
        this.oDropDown.ApplyClicked += new EventHandler(this.oDropDown_ApplyClicked);
        this.oDropDown.LoadTree();
      }

      // The selection is reinitialised from the current assignable on every opening.
      this.oDropDown.InitSelection(this.oAssignable);
      Point locationOnCanvas = oMembersTextElement.CanvasWorldLocation;
      // The popup opens 1 pixel below the members box.
      locationOnCanvas.Y += oMembersTextElement.Height + 1;

      this.Invalidate();
      ElementContainer ec = new ElementContainer(this.oDropDown);
      ec.BackColor = Color.White;
      // The title is the popup caption, the dimension caption and "..."; the handle is kept for
      // the close trigger.
      _popupHandle = this.oCanvas.ShowSubCanvas(ec, locationOnCanvas, this, cMembersTreePopupCaption + " " + this.oDimensionCaption.Text + "...");
      ParentMembersEditor.ParentMeasuredValueElement.TriggerBeforeMembersShown(_popupHandle);
    }
    /// <summary>
    /// Keeps the row 4 taller than the members box, writing Height only when it differs.
    /// </summary>
    private void oMembersTextElement_SizeChanged(object sender, SizeChangedEventArgs e) {
      Size size = e.NewSize;
      if(size.Height  + cVDistance*2 != this.Height)
        this.Height = e.NewSize.Height + cVDistance * 2;
    }

    /// <summary>
    /// Builds a rounded outline clockwise from the top left using 2x2 corner arcs. Example: a
    /// 100x20 box places arcs at (0,0), (98,0), (98,18) and (0,18).
    /// </summary>
    void oMembersTextElement_RecalculateGraphicsPath(GraphicElementBase sender, GraphicsPathArgs e) {
      int rx = cVDistance;

      Rectangle rect = new Rectangle(0, 0, rx, rx);
      e.Path.AddArc(rect, 180, 90);
      rect.X = sender.Width - rx;
      e.Path.AddArc(rect, 270, 90);
      rect.Y = sender.Height - rx;
      e.Path.AddArc(rect, 0, 90);
      rect.X = 0;
      e.Path.AddArc(rect, 90, 90);
      e.Path.CloseFigure();
    }

    /// <summary>
    /// Draws the drop-down arrow 8 left of and 5 above the box's bottom-right corner. It is pressed
    /// while dropped down, hovered on mouse-over and normal otherwise, and the transform is cloned
    /// and restored around it.
    /// </summary>
    private void oMembersTextElement_AfterDraw(GraphicElementBase sender, ExtendedGraphics eg) {
      if(IsVariableAssigned)
        return;

      Matrix m = eg.Graphics.Transform.Clone();
      MouseStatus status = MouseStatus.Normal;
      if(sender.MouseOver || oIsDroppedDown) {
        status = oIsDroppedDown ? MouseStatus.Down : MouseStatus.Over;
      }
      eg.Graphics.TranslateTransform(sender.Width - 8, sender.Height - 5);
      ExtendedGraphics.DrawDropDownArrow(Canvas, eg, status);

      eg.Graphics.Transform = m;
    }
    /// <summary>
    /// For a multi-level time dimension, the filter is built on its day dimension instead. The
    /// slicer covers descendants of the last level and takes that level's caption.
    /// </summary>
    private void Filter_Clicked(object sender, MouseEventArgs e) {
      IDimension creationDimension = _dimension;
      //if the dimension is a multilevel dimension the selectable one is the DayDimension..
      if(_multiLevelDimension) {
        if( _dimension is ITimeDimension)
          creationDimension = DataSourceDocument.GetDayDimension(_dimension as ITimeDimension);
      }
      DescendantsSlicer ds = DescendantsSlicer.Create(creationDimension.LastLevel);
      ds.Caption = creationDimension.LastLevel.Caption;

      Views.SlicerView.SlicerViewArgs args = new Views.SlicerView.SlicerViewArgs(null, ds);
      args.ShowCaptionBox = true;
      args.Title = "Create a filter to apply on " + creationDimension.Caption;
      PrismDialogResultArgs result = this.Env.FrameManager.ShowFloatingModal(typeof(LanveRel.InformationSharing.Views.SlicerView.SlicerAESView), new object[] { args });
      // Cancelling leaves the entry untouched.
      if(result.DialogResult == DialogResult.OK) {

        // The drop-down is discarded so the next opening builds a fresh tree for the new
        // assignable.
        if(this.oDropDown != null) {
          this.oDropDown.Dispose();
          this.oDropDown = null;
        }


        // The first return value is assigned; UpdateEntry throws if it is null or not an
        // assignable.
        this.UpdateEntry((result.ReturnValues as object[])[0] as IAssignable);
        this.oIsDirty = true;
        this.ParentMembersEditor.ParentMeasuredValueElement.ApplyEnabled = true;
      }
    }
    private void SlicerViewClosed(object sender, PrismDialogResultArgs e) {
      //do nothing
    }
  }
}
