/*
 * A menu item shown as a DotNetBar TextBoxItem, whose text, alignment, colour, width and
 * text-changed handler are kept in fields. Setters push a new value to the live TextBox only when
 * UIItem already is a TextBoxItem. UpdateDotNetBarItem copies every stored value onto the control,
 * so values set before the control exists still take effect. Clone carries over all stored values
 * and deep-copies child items.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

using DevComponents.DotNetBar;

using Prism.Runtime.Base.Exceptions;

using DNBBaseItem = DevComponents.DotNetBar.BaseItem;
using DNBLabelItem = DevComponents.DotNetBar.LabelItem;

namespace Prism.Runtime.Common.Menus
{
  /// <summary>
  /// Class PrismTextboxItem.
  /// </summary>
  [Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class PrismTextboxItem : PrismContextMenuItem
  {
    private HorizontalAlignment _hAlign;
    private string _text;
    /// <summary>
    /// Defaults are black text and a box 60 pixels wide; alignment starts at the enum's zero value,
    /// Left.
    /// </summary>
    private System.Drawing.Color _foreColor = System.Drawing.Color.Black;
    private EventHandler _textChangedHandler;
    int _textboxWidth = 60;
    public PrismTextboxItem(string caption, string uniqueId)
      : base(caption, uniqueId) { }

    public PrismTextboxItem(string caption)
      : base(caption) { }

    public HorizontalAlignment HorizontalAlignment
    {
      set
      {
        _hAlign = value;

        if (UIItem != null)
          if (UIItem is TextBoxItem)
            ((TextBoxItem)UIItem).TextBox.TextAlign = value;
      }
      get { return _hAlign; }
    }

    public System.Drawing.Color ForeColor
    {
      set { UpdateTextForeColor(value); }
      get { return _foreColor; }
    }

    public void UpdateTextForeColor(System.Drawing.Color color)
    {
      _foreColor = color;
      var item = UIItem as TextBoxItem;
      if (item != null)
        item.TextBox.ForeColor = color;
    }

    public void UpdateText(string text, bool notifyUIItem)
    {
      _text = text;

      // With notifyUIItem false only the field changes; the control shows the new text after the
      // next UpdateDotNetBarItem.
      if (notifyUIItem)
        if (UIItem is TextBoxItem)
          ((TextBoxItem)UIItem).TextBox.Text = text;

      // The handler runs on every call, even when the text is unchanged or the control was not
      // updated.
      if (_textChangedHandler != null)
        _textChangedHandler(this, EventArgs.Empty);
      
    }

    public string Text
    {
      // Setting Text does not touch the control; UpdateText(text, true) shows it at once.
      set { UpdateText(value, false);}
      get { return _text; }
    }

    public int TextboxWidth
    {
      set
      {
        _textboxWidth = value;
        if (UIItem is TextBoxItem) (UIItem as TextBoxItem).TextBox.Width = value;
      }
      get { return _textboxWidth; }
    }

    public EventHandler TextChangedHandler
    {
      get { return _textChangedHandler; }
      set { _textChangedHandler = value; }
    }

    protected override DNBBaseItem CreateDotNetBarItem(DevComponents.DotNetBar.DotNetBarManager dnbmanager)
    {
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");

      TextBoxItem res = null;

      // Either copies the TextBoxItem registered under UniqueID in the manager or creates a new
      // one named UniqueID; the stored values are applied later, in UpdateDotNetBarItem.
      if (GetFromToolbarsManager)
      {
        TextBoxItem found = dnbmanager.GetItem(UniqueID, true) as TextBoxItem;
        res = ((DNBBaseItem)found).Copy() as TextBoxItem;
      }
      else
        res = new TextBoxItem(UniqueID);

      return res;
    }

    /// <summary>
    /// This method will fill in common attributes of "item" which must be not null
    /// </summary>
    protected override DNBBaseItem UpdateDotNetBarItem(DotNetBarManager dnbmanager, DNBBaseItem item)
    {
      PrismNullArgumentException.VerifyNotNull(item, "item");
      PrismNullArgumentException.VerifyNotNull(dnbmanager, "dnbmanager");
			
      TextBoxItem result = item as TextBoxItem;
      // Fails when the item is not a TextBoxItem.
      PrismNullArgumentException.VerifyNotNull(result, "result");

      SetCommonAttributes(dnbmanager, result);

      // Written after the common attributes, so the stored values override whatever a copied
      // template carried.
      result.ControlText = Text;
      result.TextBox.TextAlign = _hAlign;
      result.TextBox.ForeColor = _foreColor;
      result.TextBox.Width = _textboxWidth;
      UIItem = result;

      return result;
    }

    public override PrismContextMenuItem Clone()
    {
      PrismTextboxItem p = new PrismTextboxItem(Caption, UniqueID);
      p.Enabled = Enabled;
      p.GetFromToolbarsManager = this.GetFromToolbarsManager;
      p.Image = Image;
      p.IsFirstInGroup = this.IsFirstInGroup;
      p.Tag = Tag;
      p.Tooltip = Tooltip;
      p.ExecutionCallback = this.ExecutionCallback;
      // Text is set before the handler is copied, so cloning does not run the text-changed
      // handler.
      p.Text = Text;
      p._restriction = this._restriction;
      p._hAlign = _hAlign;
      p._foreColor = _foreColor;
      p._textboxWidth = _textboxWidth;
      p._textChangedHandler = _textChangedHandler;
     
      if (Items != null)
      {
        p.Items = new PrismCustomContextMenuItems(p.Items.Name, p.Items.Key);
        for (int i = 0; i < Items.Count; i++)
          p.Items.Add(Items[i].Clone());
      }

      return p;
    }
  }
}
