/*
 * Windows Forms notification-area icon that gives the server console its tray menu: open the
 * console, open the manager, a preferences submenu with the splash toggle, and exit. Menu items
 * forward to the shared command instances or to AppRoot.Exit, and a double-click also opens the
 * console. Each time the menu pops up, its check marks are refreshed from the settings and the
 * Windows auto-start state, so they show current values. Dispose hides and releases the icon and
 * returns early on repeated calls.
 */
using Prism.ServerConsole.Resources;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;
using System;
using System.Windows.Forms;

namespace Prism.ServerConsole
{
  public class TrayIcon : IDisposable
  {
    NotifyIcon _icon;
    MenuItem _showSplashItem, _autoStartWithWindowsItem;

    public TrayIcon()
    {
      _icon = new NotifyIcon();

      _icon.Text = string.Format(TrayIconResources.ApplicationName_branded, Brand.Brand_prism);

      _icon.Icon = ResourceExtractor.GetIcon(GetType().Assembly, "Prism.ServerConsole.Resources.trayIcon.ico");

      _icon.DoubleClick += HandleDoubleClick;

      InitMenuItems();
    }

    void InitMenuItems()
    {
      #region RECEIVE EVENTS...
      _showSplashItem = new MenuItem(TrayIconResources.Menu_ShowSplashScreen, HandleShowSplashChanged);
      _autoStartWithWindowsItem = new MenuItem(TrayIconResources.Menu_AutoStartWithWindows, HandleAutoStartChanged);
      #endregion

      _icon.ContextMenu = new ContextMenu(
        new[]
        {
          new MenuItem(TrayIconResources.Menu_OpenConsole, HandleOpenConsole),
          new MenuItem(string.Format(TrayIconResources.Menu_OpenRenneTiaManager_branded, Brand.Brand_rennetia), HandleOpenRenneTiaManager),

          new MenuItem("-"),

          new MenuItem(
            string.Format(TrayIconResources.Menu_Preferences_branded, Brand.Brand_prism),
            new[]
            {
              _showSplashItem
            }),

          new MenuItem("-"),

          new MenuItem(TrayIconResources.Menu_Exit, HandleExit),
        });

      // Refreshing on each popup keeps the check marks in step with changes made outside this
      // menu.
      _icon.ContextMenu.Popup += HandleMenuPopup;
    }

    public bool IsVisible
    {
      get { return _icon.Visible; }
      set { _icon.Visible = value; }
    }

    public void Dispose()
    {
      if (_icon == null) return;

      // Hiding before disposing removes the icon from the notification area at once instead of
      // leaving a stale entry.
      IsVisible = false;

      _icon.Dispose();
      // With the field null, a second Dispose returns early.
      _icon = null;
    }

    void HandleMenuPopup(object sender, EventArgs e)
    {
      _showSplashItem.Checked = Settings__ServerConsole.Instance.ShowSplash;
      _autoStartWithWindowsItem.Checked = AppTools.IsAutoStartEnabled(GetType().Assembly.GetName().Name, GetType().Assembly.Location);
    }

    void HandleDoubleClick(object sender, EventArgs e)
    {
      OpenConsoleWindowCommand.Instance.Execute();
    }

    void HandleOpenRenneTiaManager(object sender, EventArgs e)
    {
      OpenRenneTiaManagerCommand.Instance.Execute();
    }

    void HandleOpenConsole(object sender, EventArgs e)
    {
      OpenConsoleWindowCommand.Instance.Execute();
    }

    void HandleAutoStartChanged(object sender, EventArgs e)
    {
      var menuItem = (MenuItem)sender;

      // The check mark is flipped first and then applied: checked registers auto-start under the
      // assembly name and location, unchecked removes it by name.
      menuItem.Checked = !menuItem.Checked;

      if (menuItem.Checked)
        AppTools.SetAutoStart(GetType().Assembly.GetName().Name, GetType().Assembly.Location);
      else
        AppTools.UnSetAutoStart(GetType().Assembly.GetName().Name);
    }

    void HandleShowSplashChanged(object sender, EventArgs e)
    {
      var menuItem = (MenuItem)sender;

      // Toggled and then saved at once, so the next launch reads the new ShowSplash value in Main.
      menuItem.Checked = !menuItem.Checked;

      Settings__ServerConsole.Instance.ShowSplash = menuItem.Checked;
      Settings__ServerConsole.Instance.Save();
    }
    
    void HandleExit(object sender, EventArgs e)
    {
      AppRoot.Instance.Exit();
    }
  }
}
