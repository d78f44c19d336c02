/*
 * A combo box drawn on the canvas. It shows a contained view with an arrow strip on the right and
 * opens a separate drop-down element in a canvas popup. Assigning View hooks the view's size
 * changes, and RecalcLocations then lays out the view and the outline path. DropDown sizes the
 * popup and passes this object to ShowPopup as the popup owner. The drop-down element reports
 * picks through ComboSelectionChanged into a pending array, and ComboClosed (reached through
 * PopupClosed) commits that array to the current selection through BeforeSelect and then raises
 * SelectionChanged. Static theme colours and arrow paths are shared by all instances for drawing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Layers;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.ComboContainer
{
  public class SIComboContainer : GraphicElementContainer, IPopupOwner, ILayersOwner
  {
    public enum WindowsStyleSchemeType
    {
      WindowsXp = 0,
      Office2007
    }

    #region const and static

    /// <summary>
    /// Pixel width reserved at the right edge for each arrow style. ArrowType copies one of these
    /// into oArrowExtension, and ViewWidth subtracts that from the total width.
    /// </summary>
    protected const int cPrismArrowExtension = 6;

    internal const int cPrismArrowWidth = 6;

    public const int cWinArrowExtension = 17;

    /// <summary>
    /// Popup size limits. Only graphic-element drop-downs receive the maximum. The minimum width is
    /// the floor used both in DropDown and in the width-change handler.
    /// </summary>
    internal static readonly Size cMaxDropDownSize = new Size(700, 400);
    internal static readonly Size cMinDropDownSize = new Size(32, 64);

    /// <summary>
    /// Arrow outlines are built once in the static constructor and shared by every instance. They
    /// are drawn after a translate transform, so their coordinates are relative to an anchor point.
    /// </summary>
    static GraphicsPath _xpArrow;
    static GraphicsPath _xpDroppedDownArrow;
    static GraphicsPath _siArrow;
    static GraphicsPath _siDroppedDownArrow;

    static SIComboContainer()
    {
      // A 6-pixel-wide curve through (0,0), (3,3) and (6,0), so its tip points down. The
      // dropped-down variant mirrors it to point up, and a tension of 0.4 rounds the tip.
      _siArrow = new GraphicsPath();
      var points = new[] { new Point(0, 0), new Point(3, 3), new Point(6, 0) };
      _siArrow.AddCurve(points, 0.4F);

      _siDroppedDownArrow = new GraphicsPath();
      points = new[] { new Point(0, 3), new Point(3, 0), new Point(6, 3) };
      _siDroppedDownArrow.AddCurve(points, 0.4F);

      // The XP points span x from -4 to 4 and y from -2 to 2, centred on the origin, because
      // DrawWinXPArrow translates to the centre of the arrow rectangle. A tension of 0.05 keeps
      // the strokes almost straight.
      const int left = 0;
      const int middle = 2;
      const int right = -2;
      const int shiftLeft = -4;
      const int shiftRight = 4;

      _xpArrow = new GraphicsPath();
      points = new[] { new Point(shiftLeft, middle), new Point(left, right), new Point(shiftRight, middle) };
      _xpArrow.AddCurve(points, 0.05F);
      _xpDroppedDownArrow = new GraphicsPath();
      points = new[] { new Point(shiftLeft, right), new Point(left, middle), new Point(shiftRight, right) };
      _xpDroppedDownArrow.AddCurve(points, 0.05F);
    }

    #region WindowsXP arrow
    /// <summary>
    /// Office-scheme colours are keyed by ThemedColors.CurrentTheme. Blue and Silver share values,
    /// and any other theme value yields Color.Empty.
    /// </summary>
    public static Color ArrowColor_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(77, 97, 137);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.FromArgb(63, 61, 61);
        }
        return Color.Empty;
      }
    }
    public static Color ArrowRectangleBorder_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(196, 211, 247);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.FromArgb(157, 158, 171);
        }
        return Color.Empty;
      }
    }

    public static Color ArrowMouseOverRectangleBorder_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(138, 166, 227);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.FromArgb(91, 102, 101);
        }
        return Color.Empty;
      }
    }

    public static Color TopLeftColor_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(225, 234, 254);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.White;
        }
        return Color.Empty;
      }
    }

    public static Color BottomRightColor_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(174, 200, 247);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.FromArgb(203, 204, 218);
        }
        return Color.Empty;
      }
    }

    public static Color MouseOverTopLeftColor_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(253, 255, 255);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.White;
        }
        return Color.Empty;
      }
    }

    public static Color MouseOverBottomRightColor_Office
    {
      get
      {
        switch (ThemedColors.CurrentTheme)
        {
          case ThemeColor.Normal:
            return Color.FromArgb(185, 218, 251);
          case ThemeColor.Blue:
          case ThemeColor.Silver:
            return Color.FromArgb(207, 209, 227);
        }
        return Color.Empty;
      }
    }


    /// <summary>
    /// XP-scheme colours are keyed by CurrentXpTheme. Default, VisualStyle and OliveGreen share one
    /// set, while Normal and Metal each have their own. Any other value yields Color.Empty.
    /// </summary>
    public static Color ArrowColor_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(77, 97, 137);

          case XpThemes.Normal:
            return Color.White;

          case XpThemes.Metal:
            return Color.FromArgb(63, 61, 61);
        }
        return Color.Empty;
      }
    }

    public static Color ArrowRectangleBorder_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(196, 211, 247);

          case XpThemes.Normal:
            return Color.FromArgb(142, 153, 125);

          case XpThemes.Metal:
            return Color.FromArgb(157, 158, 171);
        }
        return Color.Empty;
      }
    }

    public static Color ArrowMouseOverRectangleBorder_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(138, 166, 227);

          case XpThemes.Normal:
            return Color.FromArgb(157, 171, 119);

          case XpThemes.Metal:
            return Color.FromArgb(91, 102, 101);
        }
        return Color.Empty;
      }
    }

    public static Color TopLeftColor_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(225, 234, 254);

          case XpThemes.Normal:
            return Color.FromArgb(203, 215, 186);

          case XpThemes.Metal:
            return Color.White;
        }
        return Color.Empty;
      }
    }

    public static Color BottomRightColor_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(174, 200, 247);

          case XpThemes.Normal:
            return Color.FromArgb(149, 167, 117);

          case XpThemes.Metal:
            return Color.FromArgb(203, 204, 218);
        }
        return Color.Empty;
      }
    }

    public static Color MouseOverTopLeftColor_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(253, 255, 255);

          case XpThemes.Normal:
            return Color.FromArgb(218, 232, 185);

          case XpThemes.Metal:
            return Color.White;
        }
        return Color.Empty;
      }
    }

    public static Color MouseOverBottomRightColor_WinXp
    {
      get
      {
        switch (ThemedColors.CurrentXpTheme)
        {
          case XpThemes.Default:
          case XpThemes.VisualStyle:
          case XpThemes.OliveGreen:
            return Color.FromArgb(185, 218, 251);

          case XpThemes.Normal:
            return Color.FromArgb(198, 211, 155);

          case XpThemes.Metal:
            return Color.FromArgb(207, 209, 227);
        }
        return Color.Empty;
      }
    }

    #endregion
    /// <summary>
    /// Scheme selectors used by DrawWinXPArrow. WindowsXp maps to the _WinXp properties, and every
    /// other scheme value falls through to the Office set.
    /// </summary>
    public static Color GetArrowColor(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return ArrowColor_WinXp;
      return ArrowColor_Office;
    }
    public static Color GetArrowRectangleBorder(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return ArrowRectangleBorder_WinXp;
      return ArrowRectangleBorder_Office;
    }
    public static Color GetArrowMouseOverRectangleBorder(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return ArrowMouseOverRectangleBorder_WinXp;
      return ArrowMouseOverRectangleBorder_Office;
    }
    public static Color GetTopLeftColor(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return TopLeftColor_WinXp;
      return TopLeftColor_Office;
    }
    public static Color GetBottomRightColor(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return BottomRightColor_WinXp;
      return BottomRightColor_Office;
    }
    public static Color GetMouseOverTopLeftColor(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return MouseOverTopLeftColor_WinXp;
      return MouseOverTopLeftColor_Office;
    }
    public static Color GetMouseOverBottomRightColor(WindowsStyleSchemeType scheme)
    {
      if (scheme == WindowsStyleSchemeType.WindowsXp)
        return MouseOverBottomRightColor_WinXp;
      return MouseOverBottomRightColor_Office;
    }

    #endregion const and static

    private bool _fill = true;
    private WindowsStyleSchemeType _windowsSchemeType;
    /// <summary>
    /// When false, ComboClosed skips committing a pending selection that matches the current one
    /// item for item, so no SelectionChanged is raised. When true, every pending selection is
    /// committed.
    /// </summary>
    private bool oNotifyNewSelectionNotModified;
    private bool oAlwaysChangeCursor = true;
    protected int oMinWidth;
    /// <summary>
    /// Pixels reserved for the arrow strip. The ArrowType setter keeps this in step with
    /// oArrowType.
    /// </summary>
    protected int oArrowExtension = cPrismArrowExtension;
    /// <summary>
    /// Gap above and below the view. The combo height is the view height plus twice this value.
    /// </summary>
    protected int oVerticalPadding = 1;
    protected bool oAutoScale = true;
    protected bool oFillMouseOverGradient = true;

    protected IComboContainedView oView;
    protected IComboContainedElement oDDElement;

    protected bool oIsDroppedDown;
    protected bool oReadOnly;
    protected bool oClearDropDownElementOnClose;
    protected ComboArrowType oArrowType = ComboArrowType.PrismSimpleArrow;
    SIComboContainerItems oCurrentSelection;
    protected SIComboContainerItem oDefaultSelection;

    /// <summary>
    /// Selection reported by the drop-down element while the popup is open. It is held here until
    /// ComboClosed commits it and sets it back to null.
    /// </summary>
    protected SIComboContainerItem[] oRecentlyCheckedItems;

    /// <summary>
    /// The selection collection is created here, so oCurrentSelection is non-null for the whole
    /// lifetime. The colours and pens assigned are inherited fields.
    /// </summary>
    public SIComboContainer(Canvas canvas)
      : base(canvas)
    {
      oMouseOverBackColor = CColors.HoverColor;
      oFocusedBackColor = Color.White;
      oBackColor = Color.White;
      oBorderPen = CPens.ElementBorder;
      oMouseOverPen = CPens.GetPen(0, Color.FromArgb(80, Color.Black));
      oCurrentSelection = new SIComboContainerItems();
    }

    #region methods

    /// <summary>
    /// Detaches the size handler before dropping the reference, so the old view no longer resizes
    /// this combo.
    /// </summary>
    protected void UnLoadView()
    {
      if (oView == null) return;
			oView.SizeChanged -= new SizeChangedHandler(oView_SizeChanged);
      oView = null;
    }

    /// <summary>
    /// Places the view at x 0, one padding below the top, and writes the combo height into oSize
    /// directly. It then stretches the view to ViewWidth and rebuilds the outline. For example, a
    /// view height of 18 with padding 1 gives a combo height of 20.
    /// </summary>
    protected virtual void RecalcLocations()
    {
      if (oView == null) return;
      oView.SetLocation(new Point(0, oVerticalPadding));
      oSize.Height = oView.GetSize.Height + (oVerticalPadding << 1);
      if (Point.Empty != oView.GetLocation)
        oView.SetLocation(new Point(0, oVerticalPadding));
      int width = ViewWidth;
      if (width != oView.GetSize.Width)
        oView.SetSize(new Size(width, oView.GetSize.Height));
      RecalcGraphicsPath();
    }

    #endregion methods

    #region properties

    public WindowsStyleSchemeType WindowsSchemeType
    {
      get { return _windowsSchemeType; }
      set { _windowsSchemeType = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to fill mouse over gradient.
    /// </summary>
    /// <value>
    /// 	<c>true</c> if [fill mouse over gradient]; otherwise, <c>false</c>.
    /// </value>
    public bool FillMouseOverGradient
    {
      get { return oFillMouseOverGradient; }
      set { oFillMouseOverGradient = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to fill background.
    /// </summary>
    public bool Fill
    {
      get { return _fill; }
      set { _fill = value; }
    }

    public bool NotifyNewSelectionNotModified
    {
      get { return oNotifyNewSelectionNotModified; }
      set { oNotifyNewSelectionNotModified = value; }
    }

    /// <summary>
    /// Width left for the view after the arrow strip, clamped at zero. For example, a width of 4
    /// with the Windows arrow (17) gives 0.
    /// </summary>
    internal protected int ViewWidth
    {
      get { return Math.Max(0, oSize.Width - oArrowExtension); }
    }

    /// <summary>
    /// Gets or sets the flag indicating whether always change mouse cursor when mouse is over the control or not.
    /// </summary>
    public bool AlwaysChangeCursor
    {
      get { return oAlwaysChangeCursor; }
      set { oAlwaysChangeCursor = value; }
    }

    /// <summary>
    /// Indicates whether size of the control should be adjusted to size of its view or not.
    /// </summary>
    public bool AutoScale
    {
      get { return oAutoScale; }
      set { oAutoScale = value; }
    }

    /// <summary>
    /// True only when a default exists and the first selected item equals it. Later items are not
    /// checked.
    /// </summary>
    public bool IsDefaultAssigned
    {
      get
      {
        if (oDefaultSelection == null)
          return false;
        if (oCurrentSelection.IsEmpty)
          return false;
        if (oCurrentSelection[0].Equals(oDefaultSelection))
          return true;
        return false;
      }
    }

    /// <summary>
    /// When nothing is selected, setting a default selects it immediately through ClearSelection.
    /// Otherwise it only takes effect at the next clear.
    /// </summary>
    public SIComboContainerItem DefaultSelection
    {
      get { return oDefaultSelection; }
      set
      {
        oDefaultSelection = value;
        if (oCurrentSelection.IsEmpty)
          ClearSelection();
      }
    }

    /// <summary>
    /// Gets or sets the flag indicating whether clear drop down element when combo closed or not.
    /// </summary>
    public bool ClearDropDownElementWhenComboClosed
    {
      get { return oClearDropDownElementOnClose; }
      set { oClearDropDownElementOnClose = value; }
    }

    /// <summary>
    /// Resizes the reserved arrow strip and lays the view out again. An enum value not listed here
    /// keeps the previous extension.
    /// </summary>
    public ComboArrowType ArrowType
    {
      get { return oArrowType; }
      set
      {
        oArrowType = value;
        switch (value)
        {
          case ComboArrowType.PrismSimpleArrow:
            oArrowExtension = cPrismArrowExtension;
            break;
          case ComboArrowType.Windows:
            oArrowExtension = cWinArrowExtension;
            break;
          case ComboArrowType.None:
            oArrowExtension = 0;
            break;
        }
        RecalcLocations();
      }
    }

    /// <summary>
    /// The getter needs a view to be assigned. For example, a view minimum of 40, the Windows arrow
    /// (17) and oMinWidth 50 give 57.
    /// </summary>
    public int MinWidth
    {
      get { return Math.Max(oView.MinimalWidth + oArrowExtension, oMinWidth); }
      set { oMinWidth = value; }
    }

    /// <summary>
    /// ReadOnly property
    /// </summary>
    public virtual bool ReadOnly
    {
      get { return oReadOnly; }
      set { oReadOnly = value; }
    }

    /// <summary>
    /// Gets or sets the vertical padding.
    /// </summary>
    /// <value>The vertical padding.</value>
    public virtual int VerticalPadding
    {
      get { return oVerticalPadding; }
      set
      {
        oVerticalPadding = value;
        RecalcLocations();
      }
    }

    /// <summary>
    /// Unhooks the old view, then wires the new one. The combo height is set to the view height
    /// first, and RecalcLocations then adds the padding. Finally the view is asked to show the
    /// current selection.
    /// </summary>
    public virtual IComboContainedView View
    {
      get { return oView; }
      set
      {
        UnLoadView();
        oView = value;
        if (oView != null)
        {
          oView.SetParentCombo(this);
					oView.SizeChanged += new SizeChangedHandler(oView_SizeChanged);
          Height = oView.GetSize.Height;
          RecalcLocations();
          oView.RefreshSelection();
        }
      }
    }

    /// <summary>
    /// Null throws. The previous element is unhooked from all three events and loses its parent
    /// before the new one is wired, so only the current element drives this combo. The location is
    /// reset to the origin.
    /// </summary>
    public IComboContainedElement DroppedDownElement
    {
      get { return oDDElement; }
      set
      {
        if (value == null)
          throw new NullReferenceException();
        if (oDDElement != null)
        {
          oDDElement.ComboSelectionChanged -= new SIComboSelectionChangedHandler(oDDElement_ComboSelectionChanged);
          oDDElement.MaximalHeightChanged -= new EventHandler(oDDElement_MaximalHeightChanged);
          oDDElement.MaximalWidthChanged -= new EventHandler(oDDElement_MaximalWidthChanged);
          oDDElement.ParentCombo = null;
          oDDElement = null;
        }
        oDDElement = value;
        oDDElement.Location = Point.Empty;

        oDDElement.ComboSelectionChanged += new SIComboSelectionChangedHandler(oDDElement_ComboSelectionChanged);
        oDDElement.MaximalHeightChanged += new EventHandler(oDDElement_MaximalHeightChanged);
        oDDElement.MaximalWidthChanged += new EventHandler(oDDElement_MaximalWidthChanged);
        oDDElement.ParentCombo = this;
        oDDElement.ResetBorderAndFill();
      }
    }

    public bool IsDroppedDown
    {
      get { return oIsDroppedDown; }
    }

    public virtual SIComboContainerItems SelectedItems
    {
      get { return oCurrentSelection; }
    }
    #endregion properties

    #region methods

    public void DropDown()
    {
      DropDown(0, 0);
    }

    /// <summary>
    /// drops control down
    /// </summary>
    /// <param name="x"> x coordinate </param>
    /// <param name="y"> y coordinate </param>
    protected void DropDown(int x, int y)
    {
      // Opening is refused when read-only, already open, or when the canvas is in its focus-less
      // state.
      if (oReadOnly) return;
      if (IsDroppedDown) return;
      if (Canvas.FocusLessState)
        return;
      // The anchor is one pixel below the combo in canvas world coordinates. The args carry both
      // the anchor and the click point, BeforeDropDown handlers may cancel, and ShowPopup uses
      // e.Point.
      Point pLocation = CanvasWorldLocation;
      pLocation.Y += Height + 1;
      SIComboBeforeDropDownArgs e = new SIComboBeforeDropDownArgs(pLocation, new Point(x, y));
      OnBeforeDropDown(e);
      if (e.Cancel) return;
      if (oDDElement == null) return;
      if (!oDDElement.HasItems) return;
      // Width is the element's maximum plus 8, widened to the combo width plus 4 unless the
      // element enforces its maximum, and floored at 32. For example, an element width of 100 in a
      // 150-wide combo gives 108, which rises to 154.
      int height = oDDElement.CurrentMaximalHeight;
      int width = oDDElement.CurrentMaximalWidth + 8;
      if ((!oDDElement.EnforceMaximalWidth) && (width < Width + 4)) width = Width + 4;
      if (width < cMinDropDownSize.Width) width = cMinDropDownSize.Width;
      // Controls and graphic elements are wrapped differently, and only the graphic path passes
      // cMaxDropDownSize. Any other type throws before the open flag is set.
      if (oDDElement is Control)
        oCanvas.ShowPopup(new ElementContainer((oDDElement as Control)),
          e.Point, new Size(width, height), this);
      else if (oDDElement is GraphicElementBase)
        oCanvas.ShowPopup(new ElementContainer(oDDElement as GraphicElementBase),
          e.Point, new Size(width, height), cMaxDropDownSize, this);
      else throw new ApplicationException("Unsupported DropDownElement!");
      // The flag is set only after the popup is shown, then the repaint and DropDownChanged
      // follow.
      oIsDroppedDown = true;
      Invalidate();
      OnDropDownChanged(EventArgs.Empty);
    }

    protected virtual void ComboClosed(EventHandler afterUpdateCallback)
    {
      // Does nothing unless open, so closing is handled once per drop-down.
      if (!IsDroppedDown) return;
      oIsDroppedDown = false;
      var fire = false;
      if (oRecentlyCheckedItems != null)
      {
        if (oCurrentSelection != null)
        {
          bool found = false;
          bool commit = true;
          // When counts match and NotifyNewSelectionNotModified is false, each pending item must
          // match some current item. Matching uses Tag when both Tags are non-null and Text
          // otherwise, and any miss forces a commit. For example, current [A] and pending [A] with
          // equal Tags commit nothing.
          if ((!oNotifyNewSelectionNotModified) && (oCurrentSelection != null) &&
            (oRecentlyCheckedItems != null) && (oCurrentSelection.Count == oRecentlyCheckedItems.Length))
          {
            commit = false;
            for (int i = 0; i < oRecentlyCheckedItems.Length; i++)
            {
              found = false;
              for (int j = 0; j < oCurrentSelection.Count; j++)
                if (oCurrentSelection[j].Tag != null && oRecentlyCheckedItems[i].Tag != null)
                {
                  if (oCurrentSelection[j].Tag.Equals(oRecentlyCheckedItems[i].Tag)) found = true;
                }
                else if (oCurrentSelection[j].Text.Equals(oRecentlyCheckedItems[i].Text)) found = true;
              if (!found)
              {
                commit = true;
                break;
              }
            }
          }
          // A commit rebuilds the selection from scratch. Each item goes through BeforeSelect,
          // which can cancel it (dropped) or change it (replaced by an item built from the args).
          // fire is set even if every item was cancelled.
          if (commit)
          {
            oCurrentSelection.Clear();
            for (int i = 0; i < oRecentlyCheckedItems.Length; i++)
            {
              SIComboContainerItem item = oRecentlyCheckedItems[i];
              SIComboBeforeSelectArgs args = new SIComboBeforeSelectArgs(item.Text, item.Image, item.Tag, item.Type,
                                                                         false);
              if (BeforeSelect != null) BeforeSelect(this, args);
              if (!args.Cancel)
              {
                if (args.Changed)
                  item = new SIComboContainerItem(args.Text, args.Image, args.Tag, args.Type);
                oCurrentSelection.Add(item);
              }
            }
            fire = true;
          }
          // The pending array is discarded whether or not it was committed.
          oRecentlyCheckedItems = null;
        }
        oView?.RefreshSelection();
      }
      // The callback runs after the selection update but before the drop-down element is detached
      // and any events are raised.
      if (afterUpdateCallback != null) afterUpdateCallback(this, EventArgs.Empty);
      if (oDDElement != null)
      {
        // Depending on ClearDropDownElementWhenComboClosed, the element is either fully unhooked
        // and released or only removed from its canvas.
        if (oClearDropDownElementOnClose)
        {
          oDDElement.ComboSelectionChanged -= new SIComboSelectionChangedHandler(oDDElement_ComboSelectionChanged);
          oDDElement.MaximalHeightChanged -= new EventHandler(oDDElement_MaximalHeightChanged);
          oDDElement.MaximalWidthChanged -= new EventHandler(oDDElement_MaximalWidthChanged);
          oDDElement.ParentCombo = null;
          oDDElement = null;
        }
        else oDDElement.SetCanvas(null);
      }
      OnDropDownChanged(EventArgs.Empty);
      Invalidate();
      // SelectionChanged comes last, after DropDownChanged and the repaint, and carries an array
      // copy of the selection.
      if (fire) OnSelectionChanged(new SIComboSelectionChangedEventArgs(oCurrentSelection.ToArray));
    }

    /// <summary>
    /// The flag is cleared after asking the canvas to close the popup, so IsDroppedDown is false on
    /// return.
    /// </summary>
    public void PullUp()
    {
      if (oIsDroppedDown)
        oCanvas.ClosePopup(Point.Empty, true);
      oIsDroppedDown = false;
    }

    /// <summary>
    /// Clearing falls back to the default selection, so a cleared combo may still hold one item.
    /// </summary>
    public virtual void ClearSelection()
    {
      oCurrentSelection.Clear();
      if (oDefaultSelection != null)
        oCurrentSelection.Add(oDefaultSelection);
      if (oView != null)
        oView.RefreshSelection();
    }

    /// <summary>
    /// A null array is treated as a request to clear.
    /// </summary>
    public virtual void ResetSelection(SIComboContainerItem[] items)
    {
      if (items == null)
      {
        ClearSelection();
        return;
      }
      oCurrentSelection.Clear();
      oCurrentSelection.Add(items);
      if (oView != null)
        oView.RefreshSelection();
    }

    public virtual void ResetSelection(SIComboContainerItem item)
    {
      if (item == null)
      {
        ClearSelection();
        return;
      }
      oCurrentSelection.Clear();
      oCurrentSelection.Add(item);
      if (oView != null)
        oView.RefreshSelection();
    }

    public virtual void ResetSelection(string text, Image image, object tag, int type)
    {
      ResetSelection(new SIComboContainerItem(text, image, tag, type));
    }

    public virtual void ResetSelection(string text, Image image, object tag)
    {
      ResetSelection(new SIComboContainerItem(text, image, tag));
    }

    public virtual void ResetSelection(string text, Image image)
    {
      ResetSelection(new SIComboContainerItem(text, image));
    }

    public virtual void ResetSelection(string text)
    {
      ResetSelection(new SIComboContainerItem(text));
    }

    /// <summary>
    /// The source IItem is kept in the new item along with its text, image, tag and type.
    /// </summary>
    public virtual void ResetSelection(IItem item)
    {
      ResetSelection(new SIComboContainerItem(item.Text, item.Image, item.Tag, item.Type, item));
    }
    #endregion methods

    #region events

    /// <summary> 
    /// the event helps to remap or cancel the currently checked item  
    /// </summary>
    public event SIComboBeforeSelectHandler BeforeSelect;

    /// <summary> 
    /// Occurs when control is dropping down
    /// </summary>		
    public event SIComboBeforeDropDownHandler BeforeDropDown;

    protected virtual void OnBeforeDropDown(SIComboBeforeDropDownArgs e)
    {
      if (BeforeDropDown != null) BeforeDropDown(this, e);
    }

    /// <summary>
    /// Occurs when the item dropdown state changed
    /// </summary>		
    public event EventHandler DropDownChanged;

    protected void OnDropDownChanged(EventArgs e)
    {
      if (DropDownChanged != null) DropDownChanged(this, e);
    }

    /// <summary> 
    /// Occurs when the drop down element selection is changed
    /// </summary>		
    public event SIComboSelectionChangedHandler SelectionChanged;

    protected void OnSelectionChanged(SIComboSelectionChangedEventArgs e)
    {
      if (SelectionChanged != null) SelectionChanged(this, e);
    }
    #endregion events

    /// <summary>
    /// Fills a rounded rectangle (radius 2) with a 45-degree gradient and draws its border,
    /// choosing the hover colours when the mouse is over or the combo is open. It then draws the
    /// arrow at the rectangle centre with a 2-pixel pen. Saving and restoring the graphics state
    /// keeps the translation from leaking.
    /// </summary>
    public static void DrawWinXPArrow(Graphics g, Rectangle rec, bool mouseOver, bool isDroppedDown,
      WindowsStyleSchemeType scheme)
    {
      using (GraphicsPath path = CommonDrawingFunctions.GetRoundRectangle(rec, 2))
      {
        GraphicsState state = g.Save();
        Color c1 = Color.Empty;
        Color c2 = Color.Empty;
        Color c3 = Color.Empty;
        if (mouseOver || isDroppedDown)
        {
          c1 = GetMouseOverTopLeftColor(scheme);
          c2 = GetMouseOverBottomRightColor(scheme);
          c3 = GetArrowMouseOverRectangleBorder(scheme);
        }
        else
        {
          c1 = GetTopLeftColor(scheme);
          c2 = GetBottomRightColor(scheme);
          c3 = GetArrowRectangleBorder(scheme);
        }
        using (LinearGradientBrush backBrush = new LinearGradientBrush(rec, c1, c2, 45.0F))
        {
          g.FillPath(backBrush, path);
        }
        using (Pen pen = new Pen(c3))
        {
          g.DrawPath(pen, path);
        }
        int cx = rec.X + rec.Width / 2;
        int cy = rec.Y + rec.Height / 2;
        g.TranslateTransform(cx, cy);
        // When open, the upward-pointing path is drawn; when closed, the downward-pointing one.
        g.DrawPath(CPens.GetPen(2, GetArrowColor(scheme)),
          isDroppedDown ? _xpArrow : _xpDroppedDownArrow);
        g.Restore(state);
      }
    }

    #region Inherited
    /// <summary>
    /// The render bracket is forwarded to the view when it is a graphic element, so both render
    /// together.
    /// </summary>
    public override void BeginRender(bool renderUsingHostingCanvas)
    {
      base.BeginRender(renderUsingHostingCanvas);
      if ((oView != null) && (oView is GraphicElementBase))
        (oView as GraphicElementBase).BeginRender(renderUsingHostingCanvas);
    }

    public override void EndRender()
    {
      base.EndRender();
      if ((oView != null) && (oView is GraphicElementBase))
        (oView as GraphicElementBase).EndRender();
    }

    /// <summary>
    /// Closes any open popup before changing canvas. The view moves to the new canvas with the
    /// combo, while the drop-down element is detached from any canvas.
    /// </summary>
    public override void SetCanvas(Canvas canvas)
    {
      if (IsDroppedDown) PullUp();
      base.SetCanvas(canvas);
      if (oView is GraphicElementBase)
        (oView as GraphicElementBase).SetCanvas(canvas);
      if (oDDElement is GraphicElementBase)
        (oDDElement as GraphicElementBase).SetCanvas(null);
    }

    /// <summary>
    /// Disposing the combo also disposes its view and its drop-down element.
    /// </summary>
    public override void Dispose()
    {
      base.Dispose();
      oView?.Dispose();
      oDDElement?.Dispose();
    }

    /// <summary>
    /// Shows the hand cursor only when the combo is editable and enabled and either the drop-down
    /// has items or AlwaysChangeCursor is set.
    /// </summary>
    protected override void OnMouseEnter(EventArgs e)
    {
      if (oView != null) oView.TriggerMouseEnter(e);
      if ((!oReadOnly) && Enabled)
        if (((DroppedDownElement != null) && DroppedDownElement.HasItems) || oAlwaysChangeCursor)
          Cursor = Cursors.Hand;
        else
          Cursor = Cursors.Default;
      else
        Cursor = Cursors.Default;
      base.OnMouseEnter(e);
    }

    protected override void OnMouseLeave(EventArgs e)
    {
      if (oView != null) oView.TriggerMouseLeave(e);
      base.OnMouseLeave(e);
      // The cursor is reset only once neither the combo nor its view reports the mouse over it.
      if (!MouseOver)
        Cursor = Cursors.Default;
    }

    public override bool MouseOver
    {
      get
      {
        // Hover is always false without a canvas or during rendering. Otherwise it counts the
        // pointer over either the combo or its view.
        if ((oCanvas == null) || IsRendering)
          return false;
        return oMouseOver || ((oView != null) && oView.MouseOver);
      }
    }

    internal override void TriggerFocusLost(EventArgs e)
    {
      // Losing focus also closes an open drop-down.
      if (oFocused) oFocused = false;
      if (IsDroppedDown) PullUp();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
      if (e.Handled) return;
      switch (e.KeyCode)
      {
        // Escape and Enter only close the drop-down, and both are marked handled even when it is
        // already closed.
        case Keys.Escape:
          if (IsDroppedDown) PullUp();
          e.Handled = true;
          break;
        case Keys.Enter:
          if (IsDroppedDown) PullUp();
          e.Handled = true;
          break;
        case Keys.Up:
          // Up and Down open the drop-down only when the canvas is read-only.
          if ((!IsDroppedDown) && (Canvas != null) && Canvas.ReadOnly)
          {
            DropDown(0, 0);
            e.Handled = true;
          }
          break;
        case Keys.Down:
          if ((!IsDroppedDown) && (Canvas != null) && Canvas.ReadOnly)
          {
            DropDown(0, 0);
            e.Handled = true;
          }
          break;
      }
    }

    protected override void OnSizeChanged(SizeChangedEventArgs e)
    {
      base.OnSizeChanged(e);
      RecalcLocations();
    }

    /// <summary>
    /// Painting order is background fill, hover gradient, the view in its own translated space, the
    /// border, then the arrow unless read-only. The saved transform m is restored after the view
    /// and after the simple arrow. An assigned view is required.
    /// </summary>
    protected override void DrawElements(ExtendedGraphics eg)
    {
      if (Fill)
      {
        if (Enabled)
        {
          eg.Graphics.FillPath(CBrushes.GetSolidBrush(oBackColor), oGraphicsPath);
          if ((FillMouseOverGradient) && (MouseOver || IsDroppedDown) && (!oReadOnly))
            CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, oGraphicsPath);
        }
        else
        {
          // When disabled, only the Windows arrow style uses the control colour for the fill.
          if (ArrowType == ComboArrowType.Windows)
            eg.Graphics.FillPath(CBrushes.GetSolidBrush(CColors.Control), oGraphicsPath);
          else
            eg.Graphics.FillPath(CBrushes.GetSolidBrush(oBackColor), oGraphicsPath);
        }
      }
      Matrix m = eg.Graphics.Transform;
      eg.Graphics.TranslateTransform(oView.GetLocation.X, oView.GetLocation.Y);
      oView.Draw(eg);
      eg.Graphics.Transform = m;
      Pen pen;
      Pen arrowPen;
      // The hover pens are used only when the combo is editable and enabled; otherwise the default
      // pens are used.
      if (MouseOver || IsDroppedDown)
        if ((!oReadOnly) && Enabled)
        {
          pen = oMouseOverPen;
          arrowPen = CPens.ComboArrowMouseOver;
        }
        else
        {
          pen = oBorderPen;
          arrowPen = CPens.ComboArrowDefault;
        }
      else
      {
        pen = oBorderPen;
        arrowPen = CPens.ComboArrowDefault;
      }
      if (pen != null) eg.Graphics.DrawPath(pen, oGraphicsPath);
      if (oReadOnly) return;
      // draw bullet
      int left = 0;
      int top = 0;
      // The simple arrow is anchored 8 pixels from the right and 5 from the bottom. For example, a
      // 100 by 20 combo translates to (92,15), and the arrow spans x 92 to 98.
      if (oArrowType == ComboArrowType.PrismSimpleArrow)
      {
        top = Height - 5;
        left = Width - 6 - 1 - 1;
        eg.Graphics.TranslateTransform(left, top);
        eg.Graphics.DrawPath(arrowPen,
          IsDroppedDown ? _siDroppedDownArrow : _siArrow);
        eg.Graphics.Transform = m;
      }
      else if (oArrowType == ComboArrowType.Windows)
      {
        // The Windows arrow fills the reserved strip less 3 pixels, starting 2 pixels down. For
        // example, a 100 by 20 combo gives the rectangle (83,2,14,15).
        Rectangle recArrow = new Rectangle(Width - oArrowExtension, 2,
          oArrowExtension - 3, Height - 5);
        DrawWinXPArrow(eg.Graphics, recArrow, MouseOver, IsDroppedDown, _windowsSchemeType);
      }
    }

    protected override void OnMouseDownOnElement(MouseElementEventArgs e, MouseEventArgs originalEvent)
    {
      // A mouse press on a child element is forwarded to that element.
      e.Element.TriggerMouseDown(e);
    }

    protected override void OnMouseDownOnContainer(MouseEventArgs e)
    {
      base.OnMouseDownOnContainer(e);
      // A left click on a closed combo opens it at the click point. Any other click, or any click
      // while open, closes it.
      if ((!oIsDroppedDown) && e.Button == MouseButtons.Left)
        DropDown(e.X, e.Y);
      else
        PullUp();
    }

    protected override void DrawObjectBorder(ExtendedGraphics eg)
    {
      // just overriding to keep it from drawing by parents	
    }

    protected override void RecalcGraphicsPath()
    {
      // The previous path is disposed before rebuilding, since this runs on every layout. The new
      // outline is a radius-2 rounded rectangle over LocalRectangle.
      if (oGraphicsPath != null)
        oGraphicsPath.Dispose();
      oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 2);
      oPathBounds = oGraphicsPath.GetBounds();
    }

    protected override void DrawObjectBody(ExtendedGraphics eg)
    {
      // just overriding to keep it from drawing by parents
    }
    #endregion inherited

    #region IPopupOwner Members

    public Rectangle PopupBounds
    {
      get { return Bounds; }
    }

    public void PopupClosed(EventHandler afterUpdateCallback)
    {
      ComboClosed(afterUpdateCallback);
    }
    #endregion IPopupOwner Members

    #region EVENTS

    private void oDDElement_MaximalHeightChanged(object sender, EventArgs e)
    {
      if (oCanvas == null) return;
      // Applies the new height only while the popup is showing this combo's own element.
      PopupForm pf = Canvas.PopupForm;
      if ((pf != null) && (pf.ElementContainer != null) && (pf.ElementContainer.Element == oDDElement))
        oCanvas.PopupForm.MinHeight = oDDElement.CurrentMaximalHeight;
    }

    private void oDDElement_MaximalWidthChanged(object sender, EventArgs e)
    {
      if (oCanvas == null) return;
      PopupForm pf = Canvas.PopupForm;
      // The minimum popup width is the largest of the element width plus 8, the combo width plus
      // 4, and 32. It is applied only while the popup shows this element.
      int count = Math.Max(Width + 4, cMinDropDownSize.Width);
      if ((pf != null) && (pf.ElementContainer != null) && (pf.ElementContainer.Element == oDDElement))
        pf.MinWidth = Math.Max(oDDElement.CurrentMaximalWidth + 8, count);
    }

    private void oDDElement_ComboSelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
    {
      // Picks are only stored here and are not committed until ComboClosed runs. The element can
      // also ask for the popup to close.
      oRecentlyCheckedItems = e.Items;
      if (e.CloseDDElement && IsDroppedDown)
        PullUp();
    }

    private void oView_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      // Resizes the combo to fit the view: height is the view height plus twice the padding, and
      // width is the larger of oMinWidth and the arrow plus the view width. When both dimensions
      // differ, Size is set once. For example, an 80 by 18 view with the Windows arrow and padding
      // 1 gives 97 by 20.
      if (oAutoScale)
      {
        int height, width;

        Size viewSize = oView.GetSize;
        height = viewSize.Height + (oVerticalPadding << 1);
        width = Math.Max(oMinWidth, oArrowExtension + oView.GetSize.Width);
        if ((height != oSize.Height) && (width != oSize.Width))
          Size = new Size(width, height);
        else if (oSize.Height != height)
          Height = height;
        else if (oSize.Width != width)
          Width = width;
      }
    }

    #endregion EVENTS
  }
}
