using System;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.Data.Expressions;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Runtime.AES.Documents;
using LanveRel.IntelliAppServices.Parameters;
using System.Collections.Generic;

namespace LanveRel.IntelliAppServices.iMenu
{
  /// <summary>
  /// A menu model which provides the options necessary to define the include scope placeholders
  /// for a given measured value scope in a calculated member.
  /// </summary>
  public class MeasuredValuePlaceholdersMenuModel : Item
  {
    IWidget _host;
    IScopeHost _globalScopeHost;
    CalculatedMember _member;
    Action<CalculatedMember> _applyHandler;
    MeasuredValueScopeModel _mvscopeModel;

    /// <summary>
    /// Initializes a new instance of MeasuredValuePlaceholdersMenuModel
    /// </summary>
    /// <param name="host">A widget pointing to a root in the DataGraph providing data hierarchy document navigation system services used to help generate a user interface.</param>
    /// <param name="member">A calculated member which will has a MeasuredValueScope property graph which will be used to generate the user interface.</param>
    /// <param name="applyHandler">A handler responsible for assigned the new CalculatedMemeber to the Host in a way comparable to the original created calculated member.</param>
    public MeasuredValuePlaceholdersMenuModel(IWidget host, CalculatedMember member, Action<CalculatedMember> applyHandler)
    {
      Init(host, member, applyHandler);
    }

    /// <summary>
    /// Creates a check item for the menu item.
    /// </summary>
    /// <param name="imageuri">The image to show for the command item.</param>
    /// <param name="caption">The caption to application for the command item.</param>
    /// <param name="tooltip">The tooltip to display when mouse rolls over the command item.</param>
    /// <param name="initstate">The state of the command item (checked or unchecked).</param>
    /// <param name="handler">Method to call when command item is selected.</param>
    /// <param name="tag">Associated state to return when the handler is called.</param>
    /// <returns>A configure check item.</returns>
    CheckItem CreateCheckItem(Uri imageuri, String caption, String tooltip, Boolean initstate, EventHandler handler, Object tag)
    {
      CheckItem item = new CheckItem(imageuri, caption, tooltip);
      item.IsChecked = initstate;
      item.IsCheckedChanged += handler;
      item.Tag = tag;
      return item;
    }

    /// <summary>
    /// Method allow the class to initialize itself after the constructor.
    /// </summary>
    /// <param name="host">A widget pointing to a root in the DataGraph providing data hierarchy document navigation system services used to help generate a user interface.</param>
    /// <param name="member">A calculated member which will has a MeasuredValueScope property graph which will be used to generate the user interface.</param>
    /// <param name="applyHandler">A handler responsible for assigned the new CalculatedMemeber to the Host in a way comparable to the original created calculated member.</param>
    void Init(IWidget host, CalculatedMember member, Action<CalculatedMember> applyHandler)
    {
      PrismNullArgumentException.VerifyNotNull(host, "host");
      PrismNullArgumentException.VerifyNotNull(member, "member");
      PrismNullArgumentException.VerifyNotNull(applyHandler, "applyHandler");
      _host = host;
      // The member is deep-cloned, so edits made through the menu do not touch the caller's member
      // until Apply hands over a generated one.
      _member = member.DeepClone(true);
      _applyHandler = applyHandler;

      // If no scope container is found, the menu keeps only whatever items it already had.
      _globalScopeHost = ScopeContainer.GetFirstScopeContainerHost(host);
      if(_globalScopeHost == null) return; // Should never happen.   
      _mvscopeModel = MeasuredValueScopeModel.Create(InformationSourceManagerDocument.GetManager().GetDataSource(host.DataSourceDID).DataSource, _member, false);

      #region Header

      Items.Add( new LabelItem(null, MeasuredValuePlaceholders.GlobalScopeLabel, null));

      #endregion Header
      #region Global Scope

      Items.Add(CreateCheckItem(null, MeasuredValuePlaceholders.GlobalScopeItemCaption, MeasuredValuePlaceholders.GlobalScopeItemTooltip, _mvscopeModel.IsMeasuredValueScopeDefinedWithGlobalScope(), HandleEntireGlobalScopeItemCheckChanged, null));

      #endregion Global Scope
      #region Widgets

      // Only add the widgets that have DataSources the same as the host with a type of tuple 
      List<ISelectionWidget> widgets = _globalScopeHost.Children.OfType<ISelectionWidget>().Where(w => w != host && w.SelectionType == IntelliValueType.Tuple && w.DataSourceDID == host.DataSourceDID).ToList();
      // Widgets are ordered by title. A null title would throw here.
      widgets.Sort( (a,b) => a.Title.CompareTo(b.Title));
      if(widgets.Count > 0)
      {
        Items.Add(new LabelItem(null,MeasuredValuePlaceholders.WidgetsLabel, null));
        CheckItem cmditem; 
        foreach(ISelectionWidget w in widgets)
        {
          cmditem = new CheckItem(null,w.Title,MeasuredValuePlaceholders.WidgetItemTooltip);
          cmditem.IsChecked = _mvscopeModel.IsMeasuredValueScopeDefinedWithWidget(w);
          cmditem.IsCheckedChanged += HandleWidgetItemItemCheckChanged;
          cmditem.Tag = w;
          Items.Add(cmditem);
        }
      }

      #endregion Widgets
      #region Commands

      Item item = new Item(null,MeasuredValuePlaceholders.ApplyCaption, MeasuredValuePlaceholders.ApplyTooltip);
      // Apply passes a newly generated member to the handler; the stored clone is left as it is.
      item.Command = new GenericCommand( delegate(Object o) { applyHandler(_mvscopeModel.GenerateCalculatedMember()); return null; });
      Items.Add(item);

      #endregion Commands
    }

    /// <summary>
    /// Handles the check changed event of the included widget placeholder menu item descriptors
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void HandleWidgetItemItemCheckChanged(object sender, EventArgs e)
    {
      // Tag holds the widget that this check item stands for.
      CheckItem item = (CheckItem)sender;
      ISelectionWidget widget = (ISelectionWidget)item.Tag;
      if(item.IsChecked)
      {
        _mvscopeModel.AddScopePlaceholder(widget);
      }
      else
      {
        _mvscopeModel.RemovePlaceholder(widget);
      }
    }

    /// <summary>
    /// Handles the check changed event of the included GS placeholder menu item descriptors.
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void HandleEntireGlobalScopeItemCheckChanged(Object sender, EventArgs e)
    {
      // Checking the item adds the global scope placeholder, and unchecking it removes it.
      CheckItem item = (CheckItem)sender;
      if(item.IsChecked)
      {
        _mvscopeModel.AddScopePlaceholderToGlobalScope();
      }
      else
      {
        _mvscopeModel.RemovesGlobalScopeScopePlaceholders();
      }
    }

    /// <summary>
    /// Handles the include GS placeholder menu item descriptor 
    /// </summary>
    /// <param name="sender">The event sender</param>
    /// <param name="e">The event arguments</param>
    void HandleExplicitDimensionGlobalScopeItemCheckChanged(Object sender, EventArgs e)
    {

    }
  }
}
