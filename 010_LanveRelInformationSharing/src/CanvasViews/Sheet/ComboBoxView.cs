/*
 * Abstract canvas widget that shows an element document as a single-row combo box, with the
 * dropdown view and list supplied by subclasses through CreateView and CreateDropDown. The
 * constructor copies title, location and size from the document, builds the SIComboContainer child
 * and subscribes to its events. Afterwards the widget's height follows the combo's height and the
 * theme font, and only its width can change. Size changes are written back to the document unless
 * a scale is in progress. Command notifications after execution update the font, the theme repaint
 * and the refresh or query-result layers.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Query;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using LanveRel.InformationSharing.CanvasViews.StateElements;
using LanveRel.Visualization;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.Visualization.Canvas.GraphicElements.ComboContainer;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
  public abstract class ComboBoxView : MovableCanvasHeaderOwner, IElementVisual, IThemedVisual
  {

    #region data members

    internal const string _Resource = "Prism.Runtime.Common.Resources.UI.ComboWidget";
    private ElementDocument _doc;
    /// <summary>
    /// The single child that draws the field and owns the dropdown; created once in the constructor
    /// and never replaced.
    /// </summary>
    private SIComboContainer oCombo = null;
    private const int cPadding = 0;   
    private const int _MouseDragEdgesPadding = 3;
    /// <summary>
    /// Environment captured once at construction; oCombo_DropDownChanged uses this copy, while the
    /// Environment property asks the document again on every read.
    /// </summary>
    private Environment oEnv = null;

    #endregion

    #region construction

    public ComboBoxView(ElementDocument doc, Canvas canvas) : base(canvas, doc.DID)
    {
      // Freezed stays true until the end of the constructor, which makes
      // HandleCommandAfterExecution ignore commands while the widget is half built.
      this.SuspendLayout();

      this.Freezed = true;
      _doc = doc;
      this.oEnv = doc.GetEnvironment();
      this.Title = doc.Title;
      this.MinSize = new Size(16, 16);
      this.AllowVerticalScale = false;
      this.DrawShadow = false;
            
      this.Location = doc.Location;
      this.Size = doc.Size + new Size(0, 0);
      this.AllowVerticalScale = false;

      // The combo sits at the origin and has no border, hover pen or fill, so the outline it shows
      // is the one drawn by DrawObjectBorder.
      oCombo = new SIComboContainer(canvas);
      oCombo.Location = new Point(0, 0);
      oCombo.VerticalPadding = cPadding;
      oCombo.AutoScale = false;
      oCombo.AlwaysChangeCursor = false;
      oCombo.ArrowType = ComboArrowType.RightCustom;

      oCombo.DroppedDownElement = this.CreateDropDown(canvas);

      oCombo.View = this.CreateView(canvas);

      oCombo.BorderPen = null;
      oCombo.MouseOverPen = null;
      oCombo.Fill = false;
      oCombo.BeforeSelect += new SIComboBeforeSelectHandler(oCombo_BeforeSelect);
      oCombo.SelectionChanged += new SIComboSelectionChangedHandler(oCombo_SelectionChanged);
      oCombo.BeforeDropDown += new SIComboBeforeDropDownHandler(oCombo_BeforeDropDown);
      oCombo.SizeChanged += new SizeChangedHandler(oCombo_SizeChanged);
      oCombo.DropDownChanged += new EventHandler(oCombo_DropDownChanged);

      this.Add(oCombo);

      // The row height is the theme's date font height plus 6 pixels; for example a 15 px font
      // gives a 21 px row.
      oCombo.View.SetSize(new Size( this.Size.Width, Theme.GetFontDef(ThemeFontDefs.DateTimeWidgetDate).Font.Height + 6));
      this.Height = oCombo.View.GetSize.Height;
      // Min and max share the row height, so resizing only changes width, between 40 and 800
      // pixels.
      this.MinSize = new Size(40, this.Height);
      this.MaxSize = new Size(800, this.Height);

      this.HeaderButtonsKeys.Add("HeaderButton_Tooltip");
      this.HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
      this.HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
      this.HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
      this.HeaderButtonsKeys.Add("HeaderButton_Menu");

      this.Content = this;
      this.HeaderOrientation = LanveRel.Visualization.Canvas.Interfaces.HeaderOrientation.Base;

      this.Freezed = false;
      this.ResumeLayout();
    }

    #endregion

    #region element access

    public SIComboContainer Combo { get { return oCombo; } }
    public ElementDocument ParentDocument { get { return _doc; } }

    #endregion

    #region mouse interface

    /// <summary>
    /// Dragging is refused for read-only environments or locked documents; otherwise it is allowed
    /// over the full height left of the 17-pixel right strip, so a 200 px wide widget can be
    /// dragged only for x below 183.
    /// </summary>
    public override bool AllowDrag(int x, int y)
    {
      if (Environment.ReadOnly ||
            (Document as ElementDocument).IsLocked)
      {
        return false;
      }

      if (y >= 0 && y <= this.Height && x < this.Width - 17)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Points outside the widget go to the base lookup. On an editable widget, points left of the
    /// 17-pixel right strip return null so the widget itself handles the press. Anywhere else, only
    /// points more than 3 pixels inside every edge reach child elements.
    /// </summary>
    protected override GraphicElementBase GetItemAt(Point p)
    {
      if (p.X < 0 || p.Y < 0 || p.X > this.Width || p.Y > this.Height)
      {
        return base.GetItemAt(p);
      }

      if (!_doc.IsLocked && !Environment.ReadOnly && p.X < this.Width - 17)
      {
        return null;
      }

      if (p.Y < - 2 || p.X > 3 && p.Y > 3 && p.X < this.Width - 3 && p.Y < this.Height - 3)
      {
        return base.GetItemAt(p);
      }

      return null;
    }
    #endregion

    #region canvas events

    protected override void OnMouseEnter(EventArgs e)
    {
      base.OnMouseEnter(e);
    }
    protected override void OnMouseLeave(EventArgs e)
    {
      base.OnMouseLeave(e);
    }
    
    /// <summary>
    /// A width change only resizes the container. Otherwise the combo view is also set to the full
    /// widget size before the container.
    /// </summary>
    protected override void OnSizeChanged(SizeChangedEventArgs e)
    {
      base.OnSizeChanged(e);
      if (Combo != null)
      {
        if (e.NewSize.Width != e.PreviousSize.Width)
          Combo.Size = this.Size - new Size( 0, 0);
        else
        {
          Combo.View.SetSize(new Size(this.Size.Width, this.Size.Height));
          Combo.Size = this.Size;
        }
      }
      // Sizes produced during scaling are not stored in the document; all others are saved
      // together with the current layout.
      if (!IsScaling)
      {
        this.ParentDocument.SetSize(this.Size, this.Layout);
      }
    }
    
    /// <summary>
    /// A MembersComboBoxDocument that hides its dropdown arrow gets no border and no divider at
    /// all.
    /// </summary>
    protected override void DrawObjectBorder(ExtendedGraphics eg)
    {
      if ((Document is MembersComboBoxDocument) && !(Document as MembersComboBoxDocument).IsDropdownArrowVisible)
      {
        return;
      }
     
      ThemeBorderDef bd = this.Theme[ThemeBorderDefs.BorderWidgetFocus, ThemeBorderDefs.OpacityFaint];

      // The focus border pen is forced to 1 pixel whatever width the theme defines.
      if (bd.Width != 1.0f)
      {
        bd.Pen.Width = 1.0f;
      }

      bd.DrawPath( eg.Graphics, oGraphicsPath );

      // v divider
      int pos = this.Width - 17 - 2;
      // For a 200 px wide widget the divider runs at x = 181 from y = 1 to Height - 1, the left
      // edge of the 17-pixel strip used by AllowDrag and GetItemAt.
      eg.Graphics.DrawLine(bd.Pen, pos, 1, pos, this.Height - 1);


    }
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Key presses go only to the combo; the base OnKeyDown is not called.
      Combo.TriggerKeyDown(e);
    }

    #endregion

    #region IHeaderButtonOwner Members

    /// <summary>
    /// Determines whether the specified button is to be shown on header.
    /// </summary>
    /// <param name="button">The button.</param>
    /// <returns>
    /// 	<c>true</c> if this instance [can load header button] the specified
    /// button; otherwise, <c>false</c>.
    /// </returns>
    public override bool CanLoadHeaderButton(HeaderButtonBase button)
    {
      // The checks run in order. Clear and refresh need a non-empty data source DID, and the
      // tooltip button is always shown. Every other button is shown when the root document is
      // editable. When it is read-only, scope input is hidden, the menu is shown, the drag grip
      // follows the viewer rights and anything else is hidden.
      PrismDocument doc = (Document as IDocument).Root as PrismDocument;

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

      else if (!doc.ReadOnly)
      {
        return true;
      }

      else if (button is ApplyScopeInputButton)
      {
        return false;
      }
      else if (button is HeaderMenuButton)
      {
        return true;
      }

      else if (button is DragGrip)
      {
        return doc.Settings.ViewerRights.AllowWidgetsResizeDrag;
      }

      return false;
    }
    #endregion

    #region IPrismVisual Members

    public Theme Theme
    {
      get
      {
        return (ParentDocument as IThemed).Theme;
      }
    }

    public IContext Document
    {
      get
      {
        return _doc as IContext;
      }
    }

    public Environment Environment
    {
      get
      {
        return _doc.GetEnvironment();
      }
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

      // Returns at once while the widget is frozen or the canvas freezes command execution;
      // freezing during the work keeps commands it triggers from re-entering.
      if (Freezed || (Canvas != null && Canvas.FreezeCommandExecution))
      {
        return;
      }

      this.Freezed = true;

      if (cmd is RefreshThemeCommand || cmd is UpdateThemeOriginCommand)
      {
        this.Invalidate();
      }


      else if (cmd is ChangeFontCommand)
      {
        Font newFont = null;
        // Themed documents supply their current context font. Otherwise the command's change is
        // applied to its previous font.
        if (ParentDocument is ICommandsManagedThemed)
        {
          newFont = (ParentDocument as ICommandsManagedThemed).ContextedFontDefinition.Font;
        }
        else
        {
          newFont = (cmd as ChangeFontCommand).ModifyFont((cmd as ChangeFontCommand).PreviousFont);
        }

        // Same height rule as the constructor, font height plus 6, but here the width limits
        // become 20 to 1024.
        int newHeight = newFont.Height + 6;

        this.MinSize = new Size(20, newHeight);
        this.MaxSize = new Size(1024, newHeight);

        this.Size = new Size(this.Width, newHeight);

        (this.Combo.View as DefaultComboVI).Font = newFont;
      }

      else if (cmd is BeginUpdateCommand)
      {
        this.TopLayerElement = TopLayers.Factory.CreateRefreshLayer((Document as IWidget), this);
      }

      else if (cmd is EndUpdateCommand)
      {
        // The query error state is updated before the end-of-query top layer replaces the refresh
        // layer set by BeginUpdateCommand.
        QueryErrorElement.UpdateElementState(this, (Document as IWidget));

        this.TopLayerElement = TopLayers.Factory.CreateOnQueryEnd((Document as IWidget), this);


      }

      this.Freezed = false;
    }
    #endregion

    #region IElementVisual Members

    /// <summary>
    /// The widget is its own host; assignments are ignored.
    /// </summary>
    public IElementHostVisual Host
    {
      get
      {
        return this;
      }
      set
      {

      }
    }

    #endregion

    /// <summary>
    /// Nothing is painted for the body; the visible content comes from the combo child.
    /// </summary>
    protected override void DrawObjectBody(ExtendedGraphics eg)
    {
      return;
    }

    /// <summary>
    /// A zero width or height keeps the previous path. Otherwise the old path is disposed and
    /// replaced by a rectangle with radius-4 rounded corners, and its bounds are cached for hit
    /// testing and drawing.
    /// </summary>
    protected override void RecalcGraphicsPath()
    {
      if (oSize.Width == 0 || oSize.Height == 0)
        return;

      if (oGraphicsPath != null)
        oGraphicsPath.Dispose();
      oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(this.LocalRectangle, 4);
      oPathBounds = oGraphicsPath.GetBounds();
    }

    /// <summary>
    /// Only height changes of the combo are copied to the widget; width is driven the other way by
    /// OnSizeChanged.
    /// </summary>
    void oCombo_SizeChanged(object sender, SizeChangedEventArgs e)
    {
      if (e.NewSize.Height != e.PreviousSize.Height)
      {
        this.Height = e.NewSize.Height;
      }
    }

    /// <summary>
    /// Handles the BeforeSelect event of the oCombo control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="LanveRel.Visualization.Canvas.Common.SIComboBeforeSelectArgs"/> instance containing the event data.</param>
    protected virtual void oCombo_BeforeSelect(object sender, SIComboBeforeSelectArgs e)
    {
    }

    /// <summary>
    /// Handles the SelectionChanged event of the oCombo control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="LanveRel.Visualization.Canvas.Common.SIComboSelectionChangedEventArgs"/> instance containing the event data.</param>
    protected virtual void oCombo_SelectionChanged(object sender, SIComboSelectionChangedEventArgs e)
    {

    }

    /// <summary>
    /// Handles the BeforeDropDown event of the oCombo control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="LanveRel.Visualization.Canvas.Common.SIComboBeforeDropDownArgs"/> instance containing the event data.</param>
    protected virtual void oCombo_BeforeDropDown(object sender, SIComboBeforeDropDownArgs e)
    {

    }

    /// <summary>
    /// Subclasses create the visible field and the dropdown element; both are called in the
    /// constructor before the combo is added to the widget.
    /// </summary>
    protected abstract IComboContainedView CreateView(Canvas canvas);
    protected abstract IComboContainedElement CreateDropDown(Canvas canvas);


    /// <summary>
    /// Disables all command handlers of the environment while the list is open and enables them
    /// again when it closes.
    /// </summary>
    protected virtual void oCombo_DropDownChanged(object sender, EventArgs e)
    {
      oEnv.CommandManager.AllHandlersDisabled = oCombo.IsDroppedDown;
    }


  }
}
