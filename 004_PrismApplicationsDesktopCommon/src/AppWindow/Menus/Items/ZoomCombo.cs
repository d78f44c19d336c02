/*
 * Wraps a combo box as a dynamic menu item that shows and sets the zoom of the active page. The
 * constructor fills the list with preset percentages and two fit modes. Picking one, or typing a
 * number and pressing Return, runs the matching page context command. A short timer then reads the
 * real zoom back into the box. While the host's IsUpdating flag is set, the change, key,
 * focus-loss and timer handlers return early, so text written by code never runs a command.
 * _valueBackup keeps the last accepted text for restoring.
 */
using System;
using System.Globalization;

using DevComponents.DotNetBar;

using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class ZoomCombo : IDynamicItem, IDisposable
  {
    /// <summary>
    /// These strings are both list entries and the values ZoomValue_Changed compares against to
    /// choose a fit command.
    /// </summary>
    public const string FitWidthToCanvasKey = "Page width";
    public const string FitPageToCanvasKey = "Whole page";

    private IMenuManager _host;
    private ComboBoxItem _item;
    /// <summary>
    /// True once a value was applied or Return was pressed since focus arrived; only then does
    /// losing focus restore _valueBackup.
    /// </summary>
    private bool _newValueApplied;
    private string _valueBackup;
    private System.Windows.Forms.Timer _timer;

    public ZoomCombo(IMenuManager host, BaseItem item)
    {
      PrismNullArgumentException.VerifyNotNull(host, "host");
      PrismNullArgumentException.VerifyNotNull(item, "item");
      TypeErrorException.CheckType<ComboBoxItem>(item);

      _host = host;

      _item = item as ComboBoxItem;

      _timer = new System.Windows.Forms.Timer();
      // The Windows Forms timer ticks on the UI thread, so the zoom is read back after the
      // command's handling has finished.
      _timer.Interval = 5;
      _timer.Tick += TimerTick;

      _item.DisplayMember = string.Empty;
      _item.ComboBoxEx.Tag = item;
      _item.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDown;

      _item.Items.Add("200");
      _item.Items.Add("150");
      _item.Items.Add("100");
      _item.Items.Add("75");
      _item.Items.Add("50");
      _item.Items.Add(FitWidthToCanvasKey);
      _item.Items.Add(FitPageToCanvasKey);

      _item.ItemHeight = DrawingConstants.DefaultFont.Height + 2;

      _item.ComboBoxEx.SelectedIndexChanged += ZoomValue_Changed;
      _item.ComboBoxEx.KeyDown += ZoomValue_KeyDown;
      _item.ComboBoxEx.LostFocus += ZoomValue_LostFocus;
      _item.ComboBoxEx.GotFocus += ZoomValue_GotFocus;
    }

    private void UpdateItemFromActivePage()
    {
      if (_host == null || _host.Environment == null || _host.Environment.Closed || _host.Environment.IntelliContext.IntelliPage == null)
      {
        _item.ComboBoxEx.Text = string.Empty;
        return;
      }

      // The previous flag value is saved and restored so nested calls keep the caller's state;
      // while it is set, the change event raised by writing Text is ignored.
      bool isUpdating = _host.IsUpdating;
      _host.IsUpdating = true;
      // The factor becomes a rounded percentage, e.g. 1.234 gives 123.4, which is shown as "123".
      _valueBackup = _item.ComboBoxEx.Text = ((int)Math.Round((_host.Environment.IntelliContext.IntelliPage as PageDocument).ZoomFactor * 100d)).ToString();

      // Focus leaves the box while IsUpdating is still set, so the LostFocus handler returns early
      // and does not overwrite the new text with the old backup.
      if (_item.Focused)
        _host.Environment.GetEnvironmentWindow().Focus();

      _host.IsUpdating = isUpdating;
    }

    #region IDynamicItem Members

    /// <summary>
    /// Gets the Unique Key of this Item.
    /// </summary>
    /// <value>The Unique Key of this Item.</value>
    public string Key
    {
      get { return "Page_SetZoom"; }
    }

    /// <summary>
    /// Gets the DotNetBar Item that is managed.
    /// </summary>
    /// <value>The DotNetBar Item that is managed.</value>
    public BaseItem WrappedItem
    {
      get { return _item; }
    }

    /// <summary>
    /// Enables /Disables the containing item.
    /// </summary>
    /// <value>Is the item enabled?</value>
    public bool Enabled
    {
      get { return _item != null && _item.Enabled; }
      set
      {
        if (_item != null)
          _item.Enabled = value;
      }
    }
    /// <summary>
    /// Refreshes the state of the item.
    /// </summary>

    public void Refresh()
    {
      // The item is enabled only for a valid page in a non-restricted context where command
      // handlers are not all disabled.
      Enabled = _host != null && Tools.IsValidPageInContext(_host.Environment) &&
                !_host.Environment.CommandManager.AllHandlersDisabled && !_host.Environment.IntelliContext.IsRestrictedContext;
      UpdateItemFromActivePage();
    }

    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      if (_timer != null)
      {
        _timer.Tick -= TimerTick;
        _timer.Dispose();
        _timer = null;
      }

      if (_item != null)
      {
        _item.ComboBoxEx.SelectedIndexChanged -= ZoomValue_Changed;
        _item.ComboBoxEx.KeyDown -= ZoomValue_KeyDown;
        _item.ComboBoxEx.LostFocus -= ZoomValue_LostFocus;
        _item.ComboBoxEx.GotFocus -= ZoomValue_GotFocus;

        _item.Dispose();
        _item = null;
      }

      _host = null;
    }

    #endregion

    #region Event_Implementations

    private void ZoomValue_LostFocus(object sender, EventArgs e)
    {
      if (!_newValueApplied)
        return;

      if (_host.IsUpdating)
        return;

      // Discards unconfirmed typing and shows the last applied text again.
      _item.ComboBoxEx.Text = _valueBackup;
    }

    private void ZoomValue_GotFocus(object sender, EventArgs e)
    {
      _valueBackup = _item.ComboBoxEx.Text;
      _newValueApplied = false;
    }

    private void ZoomValue_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      if (_host.IsUpdating)
        return;

      if (e.KeyCode == System.Windows.Forms.Keys.Return)
      {
        bool restore = false;
        double value = 0d;
        // The text is parsed with the current culture. "125" applies 125%; "0", "-5" or "abc"
        // restore the backup instead.
        if (double.TryParse((sender as System.Windows.Forms.ComboBox).Text, NumberStyles.Float, null, out value))
        {
          if (value > 0)
            ZoomValue_Changed(sender, EventArgs.Empty);
          else
            restore = true;
        }
        else
          restore = true;

        if (restore)
          _item.ComboBoxEx.Text = _valueBackup;

        // This is set even when the input was rejected, so leaving the box afterwards restores the
        // backup.
        _newValueApplied = true;
      }
    }

    private void ZoomValue_Changed(object sender, EventArgs e)
    {
      if (_host.IsUpdating)
        return;

      _newValueApplied = true;
      _valueBackup = _item.ComboBoxEx.Text;

      // Other text is treated as a percentage for SetZoomCommand, e.g. "150" gives 1.5f; text that
      // float.Parse rejects throws here.
      if (_item.ComboBoxEx.Text == FitPageToCanvasKey)
        _host.Environment.IntelliContext.IntelliPage.CreateContextCommand("Page_AutoFitPage").Execute();
      else if (_item.ComboBoxEx.Text == FitWidthToCanvasKey)
        _host.Environment.IntelliContext.IntelliPage.CreateContextCommand("Page_AutoFitWidth").Execute();
      else
        (_host.Environment.IntelliContext.IntelliPage.CreateContextCommand("Page_SetZoom") as SetZoomCommand).Execute(float.Parse(_valueBackup) / 100f);

      // Schedules TimerTick to show the zoom the command actually produced.
      _timer.Start();
    }

    private void TimerTick(object sender, EventArgs e)
    {
      // Stopping first makes each applied change cause a single read-back.
      _timer.Stop();

      if (_host.IsUpdating)
        return;

      UpdateItemFromActivePage();
    }

    #endregion
  }
}
