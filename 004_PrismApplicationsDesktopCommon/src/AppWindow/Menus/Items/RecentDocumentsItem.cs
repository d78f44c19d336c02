using System;
using System.IO;

using DevComponents.DotNetBar;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Tools.Menus;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;

namespace Prism.Applications.Desktop.Common.AppWindow.Menus.Items
{
  /// <summary>
  /// Menu Items of Application
  /// </summary>
  [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
  public class RecentDocumentsItem : IDynamicItem, IDisposable
  {
    /// <summary>
    /// Shown whenever the list holds no files, and also right after the item is built or
    /// re-enabled, before the popup first opens.
    /// </summary>
    private const string EmptyListLabelText = "No Recent Documents...";

    private IMenuManager _host;
    private ButtonItem _item;

    /// <summary>
    /// Initializes a new instance of the <see cref="RecentDocumentsItem"/> class.
    /// </summary>
    /// <param name="host">The menu manager holding the item.</param>
    /// <param name="item">The button item that is managed.</param>
    public RecentDocumentsItem(IMenuManager host, BaseItem item)
    {
      PrismNullArgumentException.VerifyNotNull(host, "host");
      PrismNullArgumentException.VerifyNotNull(item, "item");
      TypeErrorException.CheckType<ButtonItem>(item);

      _host = host;

      // CheckType above has already thrown for anything that is not a ButtonItem, so this cast
      // does not yield null.
      _item = item as ButtonItem;
      _item.Enabled = true;

      _item.PopupOpen += PopupOpen;

      // Gives the button one sub-item from the start, so it still shows a popup that can raise
      // PopupOpen.
      _item.SubItems.Add(new DevComponents.DotNetBar.LabelItem(EmptyListLabelText));
    }

    private ButtonItem CreateRecentItem(string fullName, DateTime lastUsed)
    {
      ButtonItem item = new ButtonItem(fullName);
      item.Text = Path.GetFileName(fullName);
      // The full path kept in Tag is what RecentItemClick reads back to open the file; Text holds
      // only the file name.
      item.Tag = fullName;
      item.Tooltip = "<br></br><b>Full Path:</b> " + fullName + "<br></br><br></br>" +
                     "<b>Recently used at:</b> "
                     + lastUsed.ToString() + "<br></br><br></br>";
      item.Click += RecentItemClick;
      return item;
    }

    #region IDynamicItem Members

    /// <summary>
    /// Gets the Unique Key of this Item.
    /// </summary>
    /// <value>The Unique Key of this Item.</value>
    public string Key
    {
      get { return _item.GlobalName; }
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
        {
          _item.Enabled = value;
          // Disabling empties the list; enabling puts back only the placeholder, and PopupOpen
          // rebuilds the real entries each time the popup opens.
          if (!value)
            _item.SubItems.Clear();
          else
            _item.SubItems.Add(new DevComponents.DotNetBar.LabelItem(EmptyListLabelText));
        }
      }
    }
    /// <summary>
    /// Refreshes the state of the item.
    /// </summary>
    public void Refresh()
    {
      // Disabled while the environment is closed or a waiting handler is installed, so no document
      // is opened during that time.
      Enabled = _host != null && _host.Environment != null && !_host.Environment.Closed && !_host.Environment.WaitingHandler.Installed;
    }
    #endregion

    #region IDisposable Members

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
    /// </summary>
    public void Dispose()
    {
      _item.PopupOpen -= PopupOpen;

      _item.Dispose();

      _item = null;
      _host = null;
    }

    #endregion
    
    /// <summary>
    /// Handles the Click event of a recent document item.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void RecentItemClick(object sender, EventArgs e)
    {
      var documentTemplate = _host.Environment.RDT.GetDocumentTemplate(typeof(PrismDocumentTemplate)) as PrismDocumentTemplate;
      OpenPrismDocumentCommand command = documentTemplate.CreateCommand("OpenPrismDocument") as OpenPrismDocumentCommand;
      // The sender is always a button made by CreateRecentItem, whose Tag holds the full path as a
      // string.
      command.Uri = OpenPrismDocumentCommand.TryGetUri((string)(sender as ButtonItem).Tag);
      command.Execute();
    }

    private void PopupOpen(object sender, PopupOpenEventArgs e)
    {
      // Layout is held off while sub-items are cleared and re-added, then allowed again at the
      // end.
      _item.SuspendLayout = true;
      _item.SubItems.Clear();

      // Removing entries for files that no longer exist before checking HasItems means a list of
      // only deleted files shows the placeholder.
      RecentService.TrimInvalidFiles("psms");

      if (!RecentService.HasItems("psms"))
        _item.SubItems.Add(new DevComponents.DotNetBar.LabelItem(EmptyListLabelText));
      else
      {
        foreach (RecentService.Recent item in RecentService.GetItems("psms"))
        {
          _item.SubItems.Add(CreateRecentItem(item.Name, item.LastAccessed));
        }
      }

      _item.SuspendLayout = false;
    }
  }
}
