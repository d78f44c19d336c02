using System;
using System.Linq;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Common.Menus;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Commands;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common.Resources;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.IntelliAppServices.iMenu
{
  /// <summary>
  /// A menu which provides the options necessary to define the include scope placeholders
  /// for a given measured value scope in a calculated member.
  /// </summary>
  public class MeasuredValuePlaceholdersMenu : PrismCustomContextMenuItems
  {
    IWidget _host;
    IScopeHost _globalScopeHost;
    CalculatedMember _member;
    Action<CalculatedMember> _applyHandler;
    MeasuredValueScopeModel _mvscopeModel;


    /// <summary>
    /// Initializes a new instance of MeasuredValuePlaceholdersMenu
    /// </summary>
    /// <param name="applyHandler">A handler responsible for assigned the new CalculatedMemeber to the Host in a way comparable to the original created calculated member.</param>
    public MeasuredValuePlaceholdersMenu(Action<CalculatedMember> applyHandler)
    {
      // Hover callbacks are set so that pointing at a widget entry highlights that widget on the
      // page.
      _applyHandler = applyHandler;
      oMouseEnterCallback = HandleMouseEnterWidgetItem;
      oMouseLeaveCallback = HandleMouseLeaveWidgetItem;
    }

    /// <summary>
    /// Creates a check item for the menu item.
    /// </summary>
    /// <param name="caption">The caption to application for the command item.</param>
    /// <param name="tooltip">The tooltip to display when mouse rolls over the command item.</param>
    /// <param name="initstate">The state of the command item (checked or unchecked).</param>
    /// <param name="handler">Method to call when command item is selected.</param>
    /// <param name="tag">Associated state to return when the handler is called.</param>
    /// <returns>A configure check item.</returns>
    PrismContextMenuItem CreateCheckItem(String caption, String tooltip, Boolean initstate, EventHandler handler, Object tag)
    {
      PrismContextMenuItem item = new PrismContextMenuItem(caption, tooltip, caption);
      item.AutoCollapsOnClick = false;
      item.IsStateControl = true;
      item.Checked = initstate;
      item.CheckedStateChanged += handler;
      item.Tag = tag;

      return item;
    }

    /// <summary>
    /// Refresh the menu items. 
    /// </summary>
    /// <param name="host">A widget pointing to a root in the DataGraph providing data hierarchy document navigation system services used to help generate a user interface.</param>
    /// <param name="datasource">The datasource to which the calculated member is anchored using the AnchorScopePlaceholder.</param>
    /// <param name="member">A calculated member which will has a MeasuredValueScope property graph which will be used to generate the user interface.</param>
    /// <param name="resetCaption">Value passed to the measured value scope model indicating whether the caption of the calculated member is reset.</param>
    public void Refresh(IWidget host, DataSource datasource, CalculatedMember member, Boolean resetCaption)
    {
      PrismNullArgumentException.VerifyNotNull(host, "host");
      PrismNullArgumentException.VerifyNotNull(member, "member");

      // State is cleared first, so an early return below does not leave the menu holding the
      // previous host or model.
      _host = null;
      _member = null;
      _mvscopeModel = null;
      _globalScopeHost = null;

      // Handlers are detached before Clear so that old items cannot call back into this menu with
      // new state. Refresh may run many times on the same menu.
      foreach(PrismContextMenuItem existingItem in this)
      {
        existingItem.CheckedStateChanged -= HandleEntireGlobalScopeItemCheckChanged;
        existingItem.CheckedStateChanged -= HandleWidgetItemItemCheckChanged;
        // Delegate.Remove works with a newly made delegate because delegates are equal when their
        // target and method match.
        existingItem.MouseEnterCallback = (EventHandler)Delegate.Remove(existingItem.MouseEnterCallback, new EventHandler(HandleMouseEnterWidgetItem));
        existingItem.MouseLeaveCallback = (EventHandler)Delegate.Remove(existingItem.MouseLeaveCallback, new EventHandler(HandleMouseLeaveWidgetItem));
      }
      Clear();

      _host = host;
      _member = member.DeepClone(true);
      _globalScopeHost = ScopeContainer.GetFirstScopeContainerHost(host);
      _mvscopeModel = MeasuredValueScopeModel.Create(datasource, _member, resetCaption);
      // The model is created before this return, but if it returns here the menu stays empty.
      if(_globalScopeHost == null) return; // Should never happen.   

      #region Header

      // The layout is fixed: index 0 is this label, index 1 is the global scope check, then the
      // widget label and widget items, and the apply label and apply item last. The handlers below
      // rely on these positions.
      Add(new PrismLabelItem(MeasuredValuePlaceholders.GlobalScopeLabel));

      #endregion Header
      #region Global Scope

      Add(CreateCheckItem(MeasuredValuePlaceholders.GlobalScopeItemCaption, MeasuredValuePlaceholders.GlobalScopeItemTooltip, _mvscopeModel.IsMeasuredValueScopeDefinedWithGlobalScope(), HandleEntireGlobalScopeItemCheckChanged, null));

      #endregion Global Scope
      #region Widgets

      // Only add the widgets that have DataSources the same as the host with a type of tuple 
      InformationSourceManagerDocument ism =  InformationSourceManagerDocument.GetManager();
      var aa = _globalScopeHost.Children.OfType<ISelectionWidget>().Select(w => new { w = w, wds = ism.GetDataSource(w) });
      // Widgets with no data source, or whose data source differs from the anchor, are left out,
      // and so is the host itself.
      var bb = aa.Where(a => a.w != host && a.w.SelectionType == IntelliValueType.Tuple && a.wds != null && a.wds.DataSource == datasource);
      var cc = bb.Select(a => a.w);
      List<ISelectionWidget> widgets = cc.ToList();
      widgets.Sort( (a,b) => a.Title.CompareTo(b.Title));
      if(widgets.Count > 0)
      {
        Add(new PrismLabelItem(MeasuredValuePlaceholders.WidgetsLabel));
        foreach(ISelectionWidget w in widgets)
        {
          Add(CreateCheckItem(w.Title, MeasuredValuePlaceholders.WidgetItemTooltip, _mvscopeModel.IsMeasuredValueScopeDefinedWithWidget(w), HandleWidgetItemItemCheckChanged, w));
        }
      }

      #endregion Widgets
      #region Commands

      PrismContextMenuItem item = new PrismContextMenuItem(MeasuredValuePlaceholders.ApplyCaption, MeasuredValuePlaceholders.ApplyTooltip, MeasuredValuePlaceholders.ApplyCaption);
      // Apply stays disabled until a check changes, so applying an unchanged scope is not offered.
      item.Enabled = false;
      item.Image = ResourceExtractor.GetImage("IntelliApp.apply_scope.png");
      item.ExecutionCallback = (o, e) => { _applyHandler(_mvscopeModel.GenerateCalculatedMember()); };
      Add(new PrismLabelItem(MeasuredValuePlaceholders.ApplyLabel,true));
      // The apply item must stay last, because the handlers enable it through LastItem.
      Add(item);

      #endregion Commands
    }

    /// <summary>
    /// Handles the check changed event of the included widget placeholder menu item descriptors
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void HandleWidgetItemItemCheckChanged(object sender, EventArgs e)
    {
      PrismContextMenuItem item = (PrismContextMenuItem)sender;
      ISelectionWidget widget = (ISelectionWidget)item.Tag;
      // Widget scopes and the global scope are exclusive. Checking a widget removes the global
      // placeholders and unchecks item 1.
      if(item.Checked)
      {
        // If we are doing the wd(*all) scope thing, remove that scope!
        _mvscopeModel.RemovesGlobalScopeScopePlaceholders();
        _mvscopeModel.AddScopePlaceholder(widget);
        // Index 1 is the global scope check, and clearing it runs
        // HandleEntireGlobalScopeItemCheckChanged.
        this[1].Checked = false;
      }
      else
      {
        _mvscopeModel.RemovePlaceholder(widget);
      }
      LastItem.Enabled = true;
    }

    void HandleMouseEnterWidgetItem(object sender, EventArgs e)
    {
      ISelectionWidget widget = ((PrismContextMenuItem)sender).Tag as ISelectionWidget;
      if(widget == null) return;
      // The hovered widget is highlighted by its DID. Items without a widget Tag are ignored.
      HighlightElementsCommand command = (HighlightElementsCommand)_host.GetEnvironment().IntelliContext.IntelliPage.CreateContextCommand("Page_HighlightElements");
      command.Execute(new String[] { widget.DID });
    }

    void HandleMouseLeaveWidgetItem(object sender, EventArgs e)
    {
      ISelectionWidget widget = ((PrismContextMenuItem)sender).Tag as ISelectionWidget;
      if(widget == null) return;
      // Running the highlight command with no arguments is used when the pointer leaves a widget
      // entry.
      _host.GetEnvironment().IntelliContext.IntelliPage.CreateContextCommand("Page_HighlightElements").Execute();        
    }

    /// <summary>
    /// Handles the check changed event of the included GS placeholder menu item descriptors.
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void HandleEntireGlobalScopeItemCheckChanged(Object sender, EventArgs e)
    {
      PrismContextMenuItem item = (PrismContextMenuItem)sender;
      if(item.Checked)
      {
        // Checking the global scope first removes every placeholder, so it replaces any widget
        // scopes.
        _mvscopeModel.RemoveAllScopePlaceholders();
        _mvscopeModel.AddScopePlaceholderToGlobalScope();
        // Remove any widget scopes.
        for(Int32 i = 2; i < Count; i++) this[i].Checked = false;
      }
      else
      {
        _mvscopeModel.RemovesGlobalScopeScopePlaceholders();
      }
      // Any change enables Apply, the last item.
      LastItem.Enabled = true;
    }
  }
}
