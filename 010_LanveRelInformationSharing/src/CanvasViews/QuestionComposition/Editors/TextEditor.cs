/*
 * Edits a string parameter with a caption and a text box. When the box loses focus, its text is
 * committed to the parameter through an undoable assign command, while Assign only copies a given
 * StaticString into the box. UnAssign restores the default text and assigns it without undo, and
 * IsAssigned just compares the box text with that default. UpdateMinWidth is held back by oFreezed
 * during construction and reports the caption and box widths to the parent element.
 */
using System;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Documents.Slicers;
using Prism.Runtime.AES.Host;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Commands;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
using Menus = Prism.Runtime.Common.Resources.Menus;

namespace LanveRel.InformationSharing.CanvasViews.QuestionComposition.Editors
{
  public class TextEditor : GraphicEditorBase
  {
    /// <summary>
    /// Text shown and assigned when the editor is unassigned; IsAssigned compares against it.
    /// </summary>
    private string oDefaultValue;
    private TextBoxEditor oTextBox;
    /// <summary>
    /// Text box width in pixels, 100 unless the constructor passes another.
    /// </summary>
    private int oTextWidth = 100;

    public TextEditor(Canvas canvas, ParameterizedElementBase parent, string EID, Prism.Runtime.AES.Host.Environment env, string paramName, 
      string caption, string defaultValue, int textBoxWidth, bool setDefaultValue)
      :
      base(canvas, parent, EID, env, paramName)
    {
      // UpdateMinWidth returns early while oFreezed is set; the explicit call afterwards reports
      // the width once.
      oFreezed = true;
      oTextWidth = textBoxWidth;
      oTextBox.Width = oTextWidth;
      oDefaultValue = defaultValue;

      oCaption.Text = caption;
      oSingleLine = true;
      oFreezed = false;
      UpdateMinWidth();
      // When requested, the default value is assigned at construction with no undo entry.
      if (setDefaultValue)
      {
          UnAssign();
      }
      // The text box is right-aligned again (left in right-to-left mode) after the width set above changes its size.
      oTextBox.X = EdgeAlignedX(oTextBox.Width);
    }

    protected override void OnEnableChanged(EventArgs e)
    {
      base.OnEnableChanged(e);
      // The caption and the text box follow the editor's enabled state.
      oTextBox.Enabled = oCaption.Enabled = Enabled;
    }
    protected override void OnSizeChanged(SizeChangedEventArgs e)
    {
      base.OnSizeChanged(e);
      if (oTextBox == null)
        return;

      int left = EdgeAlignedX(oTextBox.Width);
      oTextBox.X = left;
    }

    public override ItemsCollection ContextMenu
    {
      get
      {
        ItemsCollection baseMenu = new ItemsCollection();

        PrismContextMenuItem item = new PrismContextMenuItem(
          Menus.IS_QuestionComposition.Parameter_UnassignParameter, Menus.IS_QuestionComposition.Parameter_UnassignParameter);

        // The single unassign item is enabled only when the document's UnAssignParameter command
        // is.
        item.Enabled = ((ContextDocument)ParentDocument).ContextCommands["UnAssignParameter"].Enabled;
        baseMenu.Add(item);

        return baseMenu;
      }
    }
    public override EditorTypes EditorType
    {
      get { return EditorTypes.String; }
    }

    public override bool IsAssigned
    {
      get
      {
        // Typing the default text by hand therefore also counts as unassigned.
        return !oTextBox.Text.Equals(oDefaultValue);
      }
    }
    /// <summary>
    /// Writes the default both to the box and to the parameter, using SilentExecute with undo
    /// support off.
    /// </summary>
    public override void UnAssign()
    {
        oTextBox.Text = oDefaultValue;

        ParameterDocument parameterDocument = ParentDocument;
        AssignableCollection assignable = new AssignableCollection();
        assignable.Add((StaticString)oDefaultValue);
        AssignParameterCommand cmdAssign = (AssignParameterCommand)parameterDocument.CreateContextCommand("AssignParameter");
        cmdAssign.SupportUndo = false;
        cmdAssign.SilentExecute(assignable);
    }
    public override void Assign(object[] values, ICommand cmd)
    {
        // Exactly one StaticString is expected; null or more than one value throws, and the
        // parameter itself is not changed here.
        if (values == null)
          throw new NullReferenceException();
        if (values.Length > 1)
          throw new ArgumentException();
      
      oTextBox.Text = (string)((StaticString)values[0]);
    }
    protected override void InitEditorElement(ParameterizedElementBase parent)
    {
      oTextBox = new TextBoxEditor(oCanvas);
      oTextBox.BorderPen = oTextBox.MouseOverPen = CPens.XPPanelBorder;

      oTextBox.BackColor = GraphicEditorBase.cElementsBackColor;
      oTextBox.FocusedBackColor = ThemedColors.Office2007GroupHighlightColors[3];
      oTextBox.MouseOverBackColor = ThemedColors.Office2007GroupHighlightColors[3];
      Add(oTextBox);

      // Right-to-left layouts put the box 2 px from the left; otherwise its right edge sits 4 px
      // left of the caption's right edge.
      if (IsRightToLeft())
      {
        oTextBox.X = 2;
      }
      else
      {
        oTextBox.X = oCaption.Right - oTextWidth - 4;
      }

      // The editor height leaves 4 px around the box, and the caption and box are centred
      // vertically, rounding up.
      Height = oTextBox.Height + 8;
      oCaption.Y = (int)Math.Ceiling((float)(Height - oCaption.Height) / 2);

      oTextBox.Width = oTextWidth;
      oTextBox.Y = (int)Math.Ceiling((float)(Height - oTextBox.Height) / 2);
      oTextBox.Type = TextBoxType.NoBorders;
      oTextBox.DrawTextWhenDisabled = false;
      oTextBox.FocusLost += oTextBox_FocusLost;
    }
    public override void UpdateMinWidth()
    {
      if (oFreezed)
      {
        return;
      }
      // Sums caption X and width, a 16 px gap, the box width and a 4 px margin: 6 + 70 + 16 + 100
      // + 4 = 196.
      int minWidth = oCaption.X + oCaptionWidth + 16 + oTextBox.Width + 4;

      if (minWidth != oMinWidth)
      {
        oMinWidth = minWidth;
        ParentElement.UpdateMinimalWidth(oMinWidth, this);
      }
    }
    void oTextBox_FocusLost(object sender, EventArgs e)
    {
        ParameterDocument parameterDocument = ParentDocument;

        // Only a change is committed: if the parameter is unassigned or its string differs from
        // the box text, the text is assigned as a StaticString with undo support.
        if (!parameterDocument.Parameter.IsAssigned || 
            !parameterDocument.Parameter.Value.AsString.Equals(oTextBox.Text))
        {
            ((MovableGraphicElement)ParentElement).Freezed = true;
            // The parent element is marked Freezed while the command runs and is released
            // afterwards.
            AssignParameterCommand cmdAssign = (AssignParameterCommand)parameterDocument.CreateContextCommand("AssignParameter");
            cmdAssign.SupportUndo = true;
            AssignableCollection assignable = new AssignableCollection();
            assignable.Add((StaticString)oTextBox.Text);
            cmdAssign.Execute(assignable);
            ((MovableGraphicElement)ParentElement).Freezed = false;
        }
    }
  }
}
