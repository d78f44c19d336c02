/*
 * Builds context menus for two jobs: editing the values of a parameter set, and choosing which
 * widgets feed an output widget on one axis. For parameters, CreateMenuItems creates one item per
 * parameter based on its value type. Reference types get checkable lists of data sources,
 * selection widgets, widgets, analytical panels or tuple selectors. Strings get a text box and
 * booleans a check item. Each bound parameter is registered in _parameters so that item clicks can
 * find their owner by ParamName. For widget inputs, CreateW2WMenuItem builds checkable candidate
 * items, records their starting check states in _w2wInitState and keeps the list in _menu; clicks
 * then drive the Apply item, which attaches or removes inputs through commands.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.IntelliAppServices.Tools.Collections;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Query;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.Visualization.Canvas.Commands;

namespace LanveRel.IntelliAppServices.Parameters
{
    public class IntelliMenuCreator
    {
        #region << Invariants >>

        /// <summary>
        /// Name and key of the top-level items collection returned by CreateMenuItems.
        /// </summary>
        private const string _MenuItemsName = "IntelliMenu";
        /// <summary>
        /// Key of the single Apply item that is appended at the end of every widget-input list.
        /// </summary>
        private const string _W2WApplyOnlyKey = "IApp_MC_ApplyOnly";

        #endregion

        #region << Members >>

        /// <summary>
        /// Items collection of the most recently built widget-input list. The click handler and the
        /// Apply handler both scan it by index, and Apply sets it to null.
        /// </summary>
        private PrismCustomContextMenuItems _menu;
        /// <summary>
        /// Axis that the current widget-input list was built for. It is passed to the attach and
        /// remove commands, and when it is PanelType.None, W2WMenuItemExecuted ignores clicks.
        /// </summary>
        private PanelType _executedAxis;

        /// <summary>
        /// Output widget whose inputs the current list edits. Its DID is the target of the attach
        /// and remove commands and of the final refresh.
        /// </summary>
        private IWidget _outputWidget;
        /// <summary>
        /// Checked state of every candidate item at build time, keyed by the item's key string,
        /// which is the widget DID. Comparing the live check marks against it shows both whether
        /// Apply should be enabled and which widgets to attach or remove.
        /// </summary>
        private Dictionary<string, bool> _w2wInitState;

        /// <summary>
        /// One Apply item shared by every widget-input list. Each build resets it to disabled, and
        /// it is enabled only while some item differs from its recorded state.
        /// </summary>
        private PrismContextMenuItem _w2wApply;
        private PrismContextMenuItem _w2wApplyLabel;
        /// <summary>
        /// Parameters that have an item in the current parameter menu. ParameterItemMenuExecution
        /// looks up owners here, so a click on an item whose parameter is not registered does
        /// nothing useful and clears the registry.
        /// </summary>
        private IntelliParameters _parameters;
        private IntelliAppManagerDocument _owner;
        #endregion

        #region << Constructors >>

        /// <summary>
        /// The owner must not be null, because it supplies the environment, the document table,
        /// widget lookup and the commands used by every handler. The Apply item and its label are
        /// created once here and are reused by each later widget-input list.
        /// </summary>
        internal IntelliMenuCreator(IntelliAppManagerDocument owner)
        {
            PrismNullArgumentException.VerifyNotNull(owner, "owner");

            _owner = owner;
            _parameters = new IntelliParameters();

            _w2wApply = new PrismContextMenuItem("Apply", _W2WApplyOnlyKey);
            _w2wApply.Image = ResourceExtractor.GetImage("IntelliApp.apply_scope.png");
            _w2wApply.ExecutionCallback = new EventHandler(W2W_ApplyClicked);

            _w2wApplyLabel = new PrismLabelItem("Click below to Apply changes");
            // Starting a group visually separates the label and the Apply item from the widget
            // entries listed above them.
            _w2wApplyLabel.IsFirstInGroup = true;
        } 
        #endregion


        #region << Private >>

        /// <summary>
        /// Check item bound to a boolean parameter. Each click assigns the item's current checked
        /// state as a fresh value through Assign, so it replaces the parameter's value rather than
        /// appending to it.
        /// </summary>
        private PrismContextMenuItem CreateBooleanParameterItem(IntelliParameter prm)
        {
            PrismContextMenuItem item = new PrismContextMenuItem(prm.Caption, prm.Key);
            item.AutoCollapsOnClick = true;
            item.IsStateControl = true;

            item.ExecutionCallback = delegate(object o, EventArgs e)
            {
                // item.Checked is read when the callback runs, so the value assigned is the state
                // after the click toggled it.
                prm.Assign(new IntelliValue(prm.Environment, IntelliValueType.Boolean, item.Checked));
            };

            // The initial checked state is provided
            // by the first boolean value or false by default
            // if the values are empty
            if (!prm.IsEmpty)
            {
                // OfType keeps only bool values, so a parameter whose values exist but contain no
                // bool also starts unchecked, because FirstOrDefault yields false.
                item.Checked = prm.ResolvedValues.OfType<bool>().FirstOrDefault();
            }

            return item;
        }

        /// <summary>
        /// Text box item for a string parameter, 100 wide, with the parameter's description as its
        /// tooltip. Executing the item assigns the box's current text as the parameter's value.
        /// </summary>
        private PrismContextMenuItem CreateStringParameterItem(IntelliParameter prm)
        {
            PrismTextboxItem item = new PrismTextboxItem(prm.Caption, prm.Key);
            item.Tooltip = prm.Description;
            item.TextboxWidth = 100;

            item.ExecutionCallback = delegate(object o, EventArgs e)
            {
                prm.Assign(new IntelliValue(prm.Environment, IntelliValueType.String, item.Text));
            };

            if (!prm.IsEmpty)
            {
                // Shows the first resolved string value. If the values contain no string,
                // FirstOrDefault gives null and the box starts with null text.
                item.Text = prm.ResolvedValues.OfType<string>().FirstOrDefault();
            }

            return item;
        }

        /// <summary>
        /// Returns null when the host rejects the data source, so callers drop it. For a
        /// single-value parameter a check unchecks other checked data sources under every
        /// information source in items.
        /// </summary>
        private IntelliMenuItem CreateDatasourceItem(PrismCustomContextMenuItems items, IntelliParameter prm, DataSourceDocument dsdoc)
        {
            // The value wraps the data source document. The checked state below uses
            // prm.Values.Contains with this value, so it depends on how IntelliValue compares for
            // equality.
            IntelliValue item_value = new IntelliValue(prm.Environment, IntelliValueType.Datasource, dsdoc);

            {
                // The host is asked before any item exists, so data sources it rejects are left
                // out of the menu instead of failing when clicked.
                IntelliValidationResult result = prm.Host.ValidateAssignment(prm, item_value);

                if (!result.IsValid)
                {
                    return null;
                }
            }

            IntelliMenuItem item = new IntelliMenuItem(dsdoc.Title, prm.Key);
            // Keeps the value on the item, next to the one captured by the callback.
            item.Tag = item_value;

            item.IsStateControl = true;

            item.GlobalItem = false;
            // Keeping the menu open after a click lets several data sources be toggled in one
            // visit.
            item.AutoCollapsOnClick = false;
            item.ParamName = prm.Key;
            item.Checked = prm.Values.Contains(item_value);

            // Unlike the widget and panel items, this callback changes the parameter directly
            // instead of going through ParameterItemMenuExecution, so no revalidation of other
            // parameters and no menu closing happen on this path.
            item.ExecutionCallback = delegate(object o, EventArgs e)
            {
                if (item.Checked)
                {
                    if (!prm.IsMultiValue)
                    {
                        // Data source items sit two levels down, because items holds one entry per
                        // information source, each with its own submenu. The query flattens those
                        // submenus to find every other checked data source item, so a single-value
                        // parameter keeps one check mark across all information sources.
                        IEnumerable<IntelliMenuItem> siblings = items.OfType<PrismContextMenuItem>().SelectMany(g => g.Items.OfType<IntelliMenuItem>()).Where(c => c.Checked && c != item);

                        foreach (IntelliMenuItem i_item in siblings)
                        {
                            i_item.Checked = false;
                        }
                    }

                    // Appends this data source to the parameter's values; for multi-value
                    // parameters earlier checked sources stay in the values too.
                    prm.Append(item_value);
                }
                else
                {
                    // Unchecking removes only this item's value from the parameter.
                    prm.Remove(item_value, false);
                }

            };

            return item;
        }

        /// <summary>
        /// Selection widget item, keyed by the widget DID so that ParameterItemMenuExecution can
        /// find the widget document by that key. Widgets the host rejects give null, and
        /// CreateISelectionWidgetItems drops them.
        /// </summary>
        private IntelliMenuItem CreateISelectionWidgetItem(PrismCustomContextMenuItems items, IntelliParameter prm, ISelectionWidget widget)
        {
            IntelliValue item_value = new IntelliValue(prm.Environment, IntelliValueType.ISelectionWidget, widget);

            {
                IntelliValidationResult result = prm.Host.ValidateAssignment(prm, item_value);
                if (!result.IsValid)
                {
                    return null;
                }
            }

            IntelliMenuItem item = new IntelliMenuItem(widget.Title, widget.DID);

            item.IsStateControl = true;
            item.AutoCollapsOnClick = false;
            item.GlobalItem = false;
            item.ParamName = prm.Key;
            item.Checked = prm.Values.Contains(item_value);
            item.ExecutionCallback = delegate(object o, EventArgs e)
            { 
                // For single-value parameters, other checked items in the same list are cleared
                // first. ParameterItemMenuExecution then applies this item's new state to the
                // parameter, receiving the item itself as sender.
                TryUncheckSingleValueItems(items, prm, item);
                ParameterItemMenuExecution(item, EventArgs.Empty); 
            };

            return item;
        }

        /// <summary>
        /// Analytical panel item, keyed by the panel DID. Validation and the click path are the
        /// same as for selection widget items.
        /// </summary>
        private IntelliMenuItem CreateIAnalyticalPanelItem(PrismCustomContextMenuItems items, IntelliParameter prm, IAnalyticalPanel panel)
        {
            IntelliValue item_value = new IntelliValue(prm.Environment, IntelliValueType.IAnalyticalPanel, panel);

            {
                IntelliValidationResult result = prm.Host.ValidateAssignment(prm, item_value);
                if (!result.IsValid)
                {
                    return null;
                }
            }

            IntelliMenuItem item = new IntelliMenuItem(panel.Title, panel.DID);

            item.IsStateControl = true;
            item.AutoCollapsOnClick = false;
            item.ParamName = prm.Key;
            item.GlobalItem = false;
            item.Checked = prm.Values.Contains(item_value);
            item.ExecutionCallback = delegate(object o, EventArgs e)
            { 
                TryUncheckSingleValueItems(items, prm, item);
                ParameterItemMenuExecution(item, EventArgs.Empty); 
            };

            return item;
        }

        /// <summary>
        /// Widget item keyed by the widget DID. It uses the same validation, single-value
        /// unchecking and execution path as the selection widget and panel items.
        /// </summary>
        private IntelliMenuItem CreateIWidgetItem(PrismCustomContextMenuItems items, IntelliParameter prm, IWidget widget)
        {
            IntelliValue item_value = new IntelliValue(prm.Environment, IntelliValueType.IWidget, widget);

            {
                IntelliValidationResult result = prm.Host.ValidateAssignment(prm, item_value);

                if (!result.IsValid)
                {
                    return null;
                }
            }

            IntelliMenuItem item = new IntelliMenuItem(widget.Title, widget.DID);

            item.IsStateControl = true;
            item.AutoCollapsOnClick = false;
            item.GlobalItem = false;

            item.ParamName = prm.Key;
            item.Checked = prm.Values.Contains(item_value);
            item.ExecutionCallback = delegate(object o, EventArgs e) { TryUncheckSingleValueItems(items, prm, item); ParameterItemMenuExecution(item, EventArgs.Empty); };

            return item;
        }
        
        /// <summary>
        /// Selector item for tuple parameters. The caller builds the value, which wraps the widget
        /// as an ISelectionWidget value, and the item's key is the widget DID.
        /// </summary>
        private IntelliMenuItem CreateTupleSelectorItem(PrismCustomContextMenuItems items, IntelliParameter prm, IWidget w, IntelliValue v)
        {
            {
                IntelliValidationResult result = prm.Host.ValidateAssignment(prm, v);

                if (!result.IsValid)
                {
                    return null;
                }
            }

            IntelliMenuItem item = new IntelliMenuItem(w.Title, w.DID);

            item.IsStateControl = true;
            item.AutoCollapsOnClick = false;
            item.GlobalItem = false;

            item.ParamName = prm.Key;
            item.Checked = prm.Values.Contains(v);
            item.ExecutionCallback = delegate(object o, EventArgs e) { TryUncheckSingleValueItems(items, prm, item); ParameterItemMenuExecution(item, EventArgs.Empty); };

            return item;
        }

        /// <summary>
        /// Builds a two-level list with one submenu per information source, each holding the data
        /// sources the host accepts. Information sources that end up with no accepted data source
        /// are not added.
        /// </summary>
        private PrismCustomContextMenuItems CreateDatasourceItems(IntelliParameter prm)
        {
            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems(prm.Caption, prm.Key);

            // Without a sheet id on the host the list stays empty, and CreateMenuItem then
            // disables the parameter's item.
            if (prm.Host.SheedId == null)
            {
                return items;
            }

            IEnumerable<InformationSourceDocument> sources = InformationSourceManagerDocument.GetManager().Infosources;

            foreach (InformationSourceDocument source in sources)
            {
                PrismContextMenuItem source_item = new PrismContextMenuItem(source.Title, source.DID);

                source_item.Items = new PrismCustomContextMenuItems();

                foreach (DataSourceDocument ds_doc in source.Datasources)
                {
                    // The outer items collection is passed, not source_item.Items, so the
                    // single-value unchecking in the callback can reach data sources under every
                    // information source.
                    IntelliMenuItem item = CreateDatasourceItem(items, prm, ds_doc);

                    if (item != null)
                    {
                        source_item.Items.Add(item);
                    }
                }

                if (!source_item.Items.IsEmpty)
                {
                    items.Add(source_item);
                }
            }

            return items;
        }

        /// <summary>
        /// Flat list of the selection widgets on the host's sheet that match the parameter's value
        /// type, keeping only those the host accepts.
        /// </summary>
        private PrismCustomContextMenuItems CreateISelectionWidgetItems(IntelliParameter prm)
        {
            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems(prm.Caption, prm.Key);

            if (prm.Host.SheedId == null)
            {
                return items;
            }

            // OfType drops anything returned by the extractor that is not an ISelectionWidget.
            IEnumerable<ISelectionWidget> widgets = IntelliDataExtractor.GetISelectionWidgets(_owner.GetEnvironment(), prm.Host.SheedId, prm.ValueType).OfType<ISelectionWidget>();

            foreach (ISelectionWidget widget in widgets)
            {
                IntelliMenuItem item = CreateISelectionWidgetItem(items, prm, widget);

                if (item != null)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Flat list of the analytical panels in the environment that the host accepts. The sheet
        /// id check still gates the list even though the panel query itself does not take the id.
        /// </summary>
        private PrismCustomContextMenuItems CreateIAnalyticalPanelItems(IntelliParameter prm)
        {
            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems(prm.Caption, prm.Key);

            if (prm.Host.SheedId == null)
            {
                return items;
            }

            IEnumerable<IAnalyticalPanel> panels = IntelliDataExtractor.GetIAnalyticalPanels(_owner.GetEnvironment());

            foreach (IAnalyticalPanel panel in panels)
            {
                IntelliMenuItem item = CreateIAnalyticalPanelItem(items, prm, panel);

                if (item != null)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Flat list of the widgets on the host's sheet that the host accepts.
        /// </summary>
        private PrismCustomContextMenuItems CreateIWidgetItems(IntelliParameter prm)
        {
            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems(prm.Caption, prm.Key);

            if (prm.Host.SheedId == null)
            {
                return items;
            }

            IEnumerable<IWidget> widgets = IntelliDataExtractor.GetIWidgets(_owner.GetEnvironment(), prm.Host.SheedId);

            foreach (IWidget widget in widgets)
            {
                IntelliMenuItem item = CreateIWidgetItem(items, prm, widget);

                if (item != null)
                {
                    items.Add(item);
                }
            }

            return items;
        }

        /// <summary>
        /// Selector list for tuple parameters. Selectors are grouped under one label per dimension,
        /// followed by a separate group of multi-dimension selectors. Selectors from other data
        /// sources are never listed.
        /// </summary>
        private PrismCustomContextMenuItems CreateTupleSelectorsItems(IntelliParameter prm)
        {
            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems();
            Widgets selectors;

            // Unlike the other list builders, this one also guards against a missing host and a
            // sheet id that the document table cannot resolve.
            if (prm.Host == null)
            {
                return items;
            }

            if (prm.Host.SheedId == null)
            {
               return items;
            }

            // Resolves the sheet document through the environment's document table; the selectors
            // are gathered from that document.
            IDocument doc = _owner.GetEnvironment().RDT.FindDocument(prm.Host.SheedId);

            if (doc == null)
            {
                return items;
            }

            selectors = WidgetTools.GetSelectionWidgets(doc, IntelliValueType.Tuple);

            bool header;

            // A dimension's label is added only before its first valid selector, so a dimension
            // with no valid selector leaves no empty heading.
            foreach (KeyValuePair<IDimension, WidgetCollection> pair in selectors.WidgetsByDimensionality)
            {
                header = true;
                for (int k = 0; k < pair.Value.Count; k++)
                {
                    IntelliValue v = new IntelliValue(prm.Environment, IntelliValueType.ISelectionWidget, pair.Value[k]);

                    // Multi-dimension widgets are skipped here because they get their own group
                    // below. Other-data-source widgets are excluded from both places.
                    bool valid = !selectors.OtherDatasourceWidgets.Contains(pair.Value[k])
                        && !selectors.MultiDimWidgets.Contains(pair.Value[k])
                        && prm.Host.ValidateAssignment(prm, v).IsValid;

                    if (valid)
                    {
                        if (header)
                        {
                            PrismLabelItem header_item = new PrismLabelItem(pair.Key.Caption);
                            items.Add(header_item);

                            header = false;
                        }

                        items.Add(CreateTupleSelectorItem(items, prm, pair.Value[k], v));
                    }
                }
            }

            // The group always starts with its label, so the Count > 1 check below means at least
            // one selector passed. For example, two multi-dimension selectors that both belong to
            // other data sources leave only the label, so the group is dropped.
            if (selectors.MultiDimWidgets.Count > 0)
            {
                ItemsCollection dim_items = new ItemsCollection();
                PrismLabelItem header_item = new PrismLabelItem("Multi-Dimension Selectors");

                dim_items.Add(header_item);

                for (int i = 0; i < selectors.MultiDimWidgets.Count; i++)
                {
                    IntelliValue v = new IntelliValue(prm.Environment, IntelliValueType.ISelectionWidget, selectors.MultiDimWidgets[i]);

                    if (!selectors.OtherDatasourceWidgets.Contains(selectors.MultiDimWidgets[i])
                        && prm.Host.ValidateAssignment(prm, v).IsValid)
                    {
                        dim_items.Add(CreateTupleSelectorItem(items, prm, selectors.MultiDimWidgets[i], v));
                    }
                }

                if (dim_items.Count > 1)
                {
                    items.Add(dim_items);
                }
            }

            return items;
        }
        
        /// <summary>
        /// For single-value parameters, unchecks every other checked IntelliMenuItem that is a
        /// direct member of items. Multi-value parameters keep all their check marks.
        /// </summary>
        private void TryUncheckSingleValueItems(PrismCustomContextMenuItems items, IntelliParameter prm, IntelliMenuItem item)
        {
            if (prm.IsMultiValue)
            {
                return;
            }

            IEnumerable<IntelliMenuItem> return_values = items.OfType<IntelliMenuItem>().Where(i => i.Checked && i != item);

            foreach (IntelliMenuItem rv in return_values)
            {
                rv.Checked = false;
            }
        }

        #endregion

        #region << W2W Menu >>
        /// <summary>
        /// Builds the whole interconnectivity submenu for an output widget: global scope toggles,
        /// extra scope toggles when the widget is a selection widget, a table exclusion list when
        /// the widget's data source is Abacus, and finally the Dynamic Input list from the
        /// three-argument overload.
        /// </summary>
        public PrismContextMenuItem CreateW2WMenuItem(IWidget outputWidget, PanelType axis)
        {
            string axis_name = string.Empty;

            // The lookup can give null when no data source matches the widget's DID, and in that
            // case the table exclusion list is skipped.
            DataSourceDocument dsdoc = InformationSourceManagerDocument.GetManager().GetDataSource(outputWidget.DataSourceDID);

            // Only these three axes get a caption; any other axis leaves axis_name empty.
            switch (axis)
            {
                case PanelType.Rows:
                    axis_name = "Rows";
                    break;

                case PanelType.Columns:
                    axis_name = "Columns";
                    break;

                case PanelType.Background:
                    axis_name = "Available Widgets";
                    break;
            }

            PrismContextMenuItem main = new PrismContextMenuItem("Widget Interconnectivity", "winter");
            main.IsFirstInGroup = false;

            main.Items.Add(new PrismLabelItem("Global Scope"));

            PrismContextMenuItem affected = new PrismContextMenuItem("<b>Affected</b> by Global Scope", "affected");
            affected.Tooltip = "Set whether the widget is affected by the global scope.";
            affected.IsStateControl = true;
            affected.GetFromToolbarsManager = false;
            affected.Checked = outputWidget.IsInScopeHierarchy;
            // The change applies as soon as the item is toggled, without going through Apply.
            affected.ExecutionCallback += delegate(object o, EventArgs e)
            {
                outputWidget.IsInScopeHierarchy = (o as PrismContextMenuItem).Checked;
            };
            main.Items.Add(affected);

            // The query builder is reached through IWidgetV2. When the widget itself does not
            // implement it, its linked widget is tried instead.
            IWidgetV2 wv2 = outputWidget as IWidgetV2;

            if ((wv2 == null) && (outputWidget.LinkedWidget as IWidgetV2 != null))
            {
                wv2 = outputWidget.LinkedWidget as IWidgetV2;
            }

            if (outputWidget is ISelectionWidget)
            {
                ISelectionWidget selector = outputWidget as ISelectionWidget;
                // The selector's scope host; the affects, self-affecting and sync callbacks all
                // work on its ScopeContainer.
                IScopeHost scopeHost = ScopeContainer.GetFirstScopeContainerHost(selector);

                PrismContextMenuItem affects = new PrismContextMenuItem("<b>Affects</b> Global Scope", "affects");
                affects.Tooltip = "Set whether the widget affects the global scope.";
                affects.IsStateControl = true;
                affects.GetFromToolbarsManager = false;
                // Checked when the AffectsScope bit is set in the selector's binding flags.
                affects.Checked = ((selector.ScopeBinding & ScopeBindings.AffectsScope) != 0);
                affects.ExecutionCallback += delegate(object o, EventArgs e)
                {
                    bool scope_changed = false;

                    IEnumerable<IWidget> widgets_to_update;

                    if ((o as PrismContextMenuItem).Checked)
                    {
                        // Turning on uses OneWay binding unless the widget's class carries a
                        // DefaultScopeBindingAttribute, whose binding then wins. The selector's
                        // current value is then pushed into the scope.
                        ScopeBindings sb = ScopeBindings.OneWay;
                        DefaultScopeBindingAttribute sba = outputWidget.GetType().GetCustomAttributes(typeof(DefaultScopeBindingAttribute),
                            false).OfType<DefaultScopeBindingAttribute>().FirstOrDefault();
                        if (sba != null)
                            sb = sba.Binding;

                        selector.ScopeBinding = sb;

                        // Update reports whether the scope changed; the widgets affected by the
                        // selector are collected afterwards.
                        scope_changed = scopeHost.ScopeContainer.Update(selector.DID, selector.CurrentValue, JoinBehavior.IgnoreExisting, true);

                        widgets_to_update = scopeHost.ScopeContainer.GetAffectedWidgets(selector);
                    }
                    else
                    {
                        // Turning off collects the affected widgets while the selector is still
                        // bound. It then compares the number of sets before and after removing the
                        // selector's values, so for example 3 sets before and 2 after counts as a
                        // change.
                        widgets_to_update = scopeHost.ScopeContainer.GetAffectedWidgets(selector);
                        int sets_before = scopeHost.ScopeContainer.Sets.Count();
                        selector.ScopeBinding = ScopeBindings.None;
                        scopeHost.ScopeContainer.RemoveValuesBy(selector.DID);

                        scope_changed = scopeHost.ScopeContainer.Sets.Count() != sets_before;
                    }

                    // Only a real scope change triggers a refresh, and it updates state only for
                    // the collected widgets.
                    if (scope_changed)
                    {
                        RefreshCommand.ExecuteUpdateStateOnly(_owner, widgets_to_update);
                    }
                };
                main.Items.Add(affects);

                PrismContextMenuItem prmaffecting = new PrismContextMenuItem("Self affecting", "saffecting");
                prmaffecting.Tooltip = "States whether the widget is filtered by it's own selection.";
                prmaffecting.IsFirstInGroup = true;
                prmaffecting.IsStateControl = true;
                prmaffecting.GetFromToolbarsManager = false;
                // Enabled only when the widget both affects the scope and is in the scope
                // hierarchy. This is evaluated when the menu is built, not when those toggles
                // change.
                prmaffecting.Enabled = affects.Checked && outputWidget.IsInScopeHierarchy;
                prmaffecting.Checked = ((selector.ScopeBinding & ScopeBindings.SelfAffecting) != 0);
                prmaffecting.ExecutionCallback += delegate(object o, EventArgs e)
                {
                    // Sets or clears only the SelfAffecting bit, so the other binding flags are
                    // kept.
                    if ((o as PrismContextMenuItem).Checked)
                        selector.ScopeBinding |= ScopeBindings.SelfAffecting;
                    else
                        selector.ScopeBinding &= ~ScopeBindings.SelfAffecting;

                    // A refresh is needed only when the selector currently contributes a set to
                    // the scope.
                    if (scopeHost.ScopeContainer.GetSetsBy(selector.DID).FirstOrDefault() != null)
                    {
                        RefreshCommand.ExecuteUpdateStateOnly(selector);
                    }
                };
                main.Items.Add(prmaffecting);

                PrismContextMenuItem sync = new PrismContextMenuItem("Sync widget selection with Global Scope", "sync");
                sync.Tooltip = "Set to change the widget's selection when the Global Scope changes.";
                sync.IsFirstInGroup = true;
                sync.IsStateControl = true;
                sync.GetFromToolbarsManager = false;
                sync.Enabled = affects.Checked;
                sync.Checked = ((selector.ScopeBinding & ScopeBindings.TwoWay) != 0);
                sync.ExecutionCallback += delegate(object o, EventArgs e)
                {
                    if ((o as PrismContextMenuItem).Checked)
                    {
                        // TwoWay and OneWay are kept exclusive. Checking sets TwoWay, clears
                        // OneWay, and applies the current scope to the selector; for example
                        // OneWay|SelfAffecting becomes TwoWay|SelfAffecting. Unchecking does the
                        // reverse and leaves the selection alone.
                        selector.ScopeBinding = (selector.ScopeBinding | ScopeBindings.TwoWay) & ~ScopeBindings.OneWay;

                        scopeHost.ScopeContainer.ApplyScopeToWidget(selector);
                    }
                    else
                    {
                        selector.ScopeBinding = (selector.ScopeBinding | ScopeBindings.OneWay) & ~ScopeBindings.TwoWay;
                    }
                };
                main.Items.Add(sync);
            }

            // The table exclusion list appears only for widgets reachable as IWidgetV2 whose data
            // source was found and is Abacus.
            if (wv2 != null && dsdoc != null && dsdoc.IsAbacus)
            {
                PrismContextMenuItem blacklistMenu = new PrismContextMenuItem("Tables to exclude", "tablesToExclude");

                if (wv2.Data.QueryBuilder != null)
                {
                    // A missing blacklist is treated as an empty one, so every table item can
                    // compute its check mark.
                    Perspective blacklist = wv2.Data.QueryBuilder.ScopeBlacklist ?? new Perspective();

                    // The condition is an assignment: the menu is enabled exactly when the widget
                    // is in the scope hierarchy, and table items are built only then. Otherwise
                    // the disabled menu is still added below.
                    if (blacklistMenu.Enabled = outputWidget.IsInScopeHierarchy)
                    {
                        // Pending checked state per table name. Edits collect here and only reach
                        // the query builder when Apply runs.
                        var states = new Dictionary<string, bool>();
                        PrismContextMenuItem applyBlacklistItem = new PrismContextMenuItem("Apply Changes");
                        applyBlacklistItem.IsFirstInGroup = true;
                        applyBlacklistItem.Enabled = false;
                        // Apply rebuilds the blacklist from the pending states, storing null
                        // instead of an empty perspective. For example, {A: true, B: false} gives
                        // a blacklist holding only A, while all false gives null.
                        applyBlacklistItem.ExecutionCallback = (o, e) =>
                        {
                            blacklist = new Perspective();
                            foreach (var s in states)
                            {
                                if (s.Value)
                                    blacklist.Items.Add(new PerspectiveTableItem(s.Key));
                            }
                            if (blacklist.Items.Count == 0)
                                blacklist = null;
                            wv2.Data.QueryBuilder.ScopeBlacklist = blacklist;
                            RefreshCommand.ExecuteUpdateStateOnly(outputWidget);
                        };

                        // Lists the visible tables, except those whose build behavior is Tasks or
                        // TableExtension, sorted by name.
                        foreach (var table in dsdoc.AbacusData.Tables.Where(t => t.IsVisible && t.Table.BuildBehavior != LanveRel.InformationSourceManager.Abacus.Model.TableBuildBehavior.Tasks && t.Table.BuildBehavior != LanveRel.InformationSourceManager.Abacus.Model.TableBuildBehavior.TableExtension).Select(t => t.Table).OrderBy(t => t.Name))
                        {
                            PrismContextMenuItem item = new PrismContextMenuItem(table.Name);
                            item.IsStateControl = true;
                            item.AutoCollapsOnClick = false;
                            // A table starts checked when the current blacklist already names it.
                            item.Checked = blacklist != null && blacklist.Items.OfType<PerspectiveTableItem>().FirstOrDefault(item_ => item_.TableName == table.Name) != null;
                            item.Tag = table;
                            states[table.Name] = item.Checked;
                            // Every change records the new state and enables Apply, which stays
                            // enabled even if the user toggles the table back.
                            item.CheckedStateChanged += (o, e) =>
                            {
                                PrismContextMenuItem pcmi = (PrismContextMenuItem)o;
                                string name = ((Table)pcmi.Tag).Name;
                                states[name] = pcmi.Checked;

                                applyBlacklistItem.Enabled = true;
                            };
                            blacklistMenu.Items.Add(item);
                        }

                        blacklistMenu.Items.Add(applyBlacklistItem);
                    }

                    main.Items.Add(blacklistMenu);
                }
            }

            main.Items.Add(new PrismLabelItem("Dynamic Input"));

            // This call also replaces all widget-input state fields, so it must come after the
            // other items that are built from outputWidget.
            PrismContextMenuItem result = CreateW2WMenuItem(outputWidget, axis, axis_name);
            result.IsFirstInGroup = true;
            main.Items.Add(result);

            return main;
        }
        
        /// <summary>
        /// Builds the candidate input list: per-dimension groups of same-data-source widgets, a
        /// multi-dimension group, and other data sources. Each item's initial check mark records
        /// whether the widget is already an input. The list and those states replace any earlier
        /// menu's state in _menu, _w2wInitState, _outputWidget and _executedAxis.
        /// </summary>
        public PrismContextMenuItem CreateW2WMenuItem(IWidget outputWidget, PanelType axis, string axisName)
        {
            IWidget originOutputWidget = outputWidget;
            _outputWidget = outputWidget;

            _executedAxis = axis;

            _w2wInitState = new Dictionary<string, bool>();

            InformationSourceManagerDocument manager = InformationSourceManagerDocument.GetManager();

            DataSourceDocument dsdoc = manager.GetDataSource(_outputWidget.DataSourceDID);


            Widgets widgets = WidgetTools.GetPossibleInputs(outputWidget);
            if (originOutputWidget != outputWidget)
                widgets.RemoveWidget(originOutputWidget);

            // Current inputs of the output widget, keyed by DID; they decide each candidate's
            // initial check mark.
            WidgetCollection inputs = _owner.GetInputWidgets(outputWidget);

            // The key joins the DID and the axis number; for example widget "w1" on axis value 2
            // gives "w1;2". It names the list and keys the returned item.
            string keystring = outputWidget.DID + ";" + ((int)axis).ToString();

            // The collection routes clicks to W2WMenuItemExecuted and hover events to the
            // highlight handlers.
            PrismCustomContextMenuItems items =
                new PrismCustomContextMenuItems("Items:" + keystring,
                    "Items:" + keystring,
                    W2WMenuItemExecuted,
                    MouseEnterItem,
                    MouseLeaveItem);

            foreach (KeyValuePair<IDimension, WidgetCollection> item in widgets.WidgetsByDimensionality)
            {
                bool header = true;

                for (int i = 0; i < item.Value.Count; i++)
                {
                    if (!widgets.OtherDatasourceWidgets.Contains(item.Value[i]) && !widgets.MultiDimWidgets.Contains(item.Value[i]))
                    {
                        if (header)
                        {
                            PrismLabelItem header_item = new PrismLabelItem(item.Key.Caption);
                            items.Add(header_item);

                            header = false;
                        }

                        IntelliMenuItem w_item = new IntelliMenuItem(item.Value[i].Title, item.Value[i].DID);
                        w_item.AutoCollapsOnClick = false;

                        // The dimensions let UpdateW2WItemsCheckState find other checked widgets
                        // that share a dimension with a clicked one.
                        w_item.Dimensions = widgets.DimensionalityByWidget[item.Value[i]];

                        w_item.IsStateControl = true;
                        w_item.Checked = inputs.ContainsKey(item.Value[i].DID);

                        // Keys must be unique across all three groups, because Dictionary.Add
                        // throws when the same widget DID is recorded twice.
                        _w2wInitState.Add(w_item.Key.ToString(), w_item.Checked);

                        items.Add(w_item);
                    }
                }
            }

            // The multi-dimension group follows the same label-plus-items rule as in
            // CreateTupleSelectorsItems: it is added only when at least one widget follows its
            // label.
            if (widgets.MultiDimWidgets.Count > 0)
            {
                ItemsCollection dim_items = new ItemsCollection();
                PrismLabelItem header_item = new PrismLabelItem("Multi-Dimension Selectors");

                dim_items.Add(header_item);

                for (int i = 0; i < widgets.MultiDimWidgets.Count; i++)
                {
                    if (!widgets.OtherDatasourceWidgets.Contains(widgets.MultiDimWidgets[i]))
                    {
                        IntelliMenuItem item = new IntelliMenuItem(widgets.MultiDimWidgets[i].Title, widgets.MultiDimWidgets[i].DID);
                        item.AutoCollapsOnClick = false;

                        item.Dimensions = widgets.DimensionalityByWidget[widgets.MultiDimWidgets[i]];

                        item.IsStateControl = true;
                        item.Checked = inputs.ContainsKey(widgets.MultiDimWidgets[i].DID);

                        _w2wInitState.Add(item.Key.ToString(), item.Checked);

                        dim_items.Add(item);
                    }
                }

                if (dim_items.Count > 1)
                {
                    items.Add(dim_items);
                }
            }



            // Widgets from other data sources are listed under their own label without any further
            // filtering.
            if (widgets.OtherDatasourceWidgets.Count > 0)
            {
                PrismLabelItem header_item = new PrismLabelItem("Other Data-Sources");
                items.Add(header_item);

                for (int i = 0; i < widgets.OtherDatasourceWidgets.Count; i++)
                {
                    IntelliMenuItem item = new IntelliMenuItem(widgets.OtherDatasourceWidgets[i].Title, widgets.OtherDatasourceWidgets[i].DID);
                    item.AutoCollapsOnClick = false;

                    DimensionDictionary dims = widgets.DimensionalityByWidget[widgets.OtherDatasourceWidgets[i]];

                    item.Dimensions = dims;

                    item.IsStateControl = true;
                    item.Checked = inputs.ContainsKey(widgets.OtherDatasourceWidgets[i].DID);

                    _w2wInitState.Add(item.Key.ToString(), item.Checked);

                    items.Add(item);
                }
            }

            PrismContextMenuItem itemsMenu = new PrismContextMenuItem(axisName, keystring);
            itemsMenu.Items = items;

            // Apply is shown only when the list has more than one entry, or exactly one enabled
            // entry. Each group starts with a label, so one label plus one widget already gives a
            // count of 2. Otherwise the whole submenu is disabled. Apply always starts disabled.
            if (items.Count > 1 || (items.Count == 1 && items[0].Enabled))
            {
                _w2wApply.Enabled = false;
                items.Add(_w2wApplyLabel);
                items.Add(_w2wApply);
            }
            else
            {
                itemsMenu.Enabled = false;
            }

            // Only this latest list is read by the click and Apply handlers.
            _menu = items;

            return itemsMenu;
        }

        /// <summary>
        /// Runs after each valid click. It first enables Apply if any item differs from its
        /// recorded initial state. It then unchecks other checked items that share a dimension with
        /// the clicked item, either directly or through an identical dimension found in the clicked
        /// item's data source.
        /// </summary>
        private void UpdateW2WItemsCheckState(IntelliMenuItem item)
        {
            // Update Apply button state
            bool itemStateChanged = false;
            // The scan stops at the first difference. For example, recorded {a: false, b: true}
            // with a now checked enables Apply, and toggling a back disables it again.
            for (int i = 0; i < _menu.Count; i++)
            {
                string widgetDID = _menu[i].Key.ToString();

                if (widgetDID != null && _w2wInitState.ContainsKey(widgetDID))
                {
                    if (_w2wInitState[widgetDID] != _menu[i].Checked)
                    {
                        itemStateChanged = true;
                        break;
                    }
                }
            }

            _w2wApply.Enabled = itemStateChanged;


            // Items without dimensions only update the Apply state and never uncheck others.
            if (item.Dimensions == null || item.Dimensions.Count == 0)
            {
                return;
            }

            // The clicked item's first dimension gives the reference data source used to match
            // dimensions from other sources.
            DataSource dsThis = item.Dimensions[0].ParentDataSource;

            for (int i = 0; i < _menu.Count; i++)
            {
                IntelliMenuItem subItem = _menu[i] as IntelliMenuItem;

                if (subItem != null && subItem.Dimensions != null)
                {
                    for (int k = 0; k < subItem.Dimensions.Count; k++)
                    {
                        if (subItem != item)
                        {
                            // if the widgets are of the same datasource
                            bool sameDs = item.Dimensions.Contains(subItem.Dimensions[k]);

                            // or if they pass through a link
                            if (dsThis != subItem.Dimensions[k].ParentDataSource)
                            {
                                // For a dimension from another data source, the identical
                                // dimension is looked up in the clicked item's source; if that
                                // match is among the clicked item's dimensions, the two items
                                // conflict.
                                IDimension matchingDim = dsThis.FindIdenticalDimension(subItem.Dimensions[k]);

                                sameDs |= matchingDim != null && item.Dimensions.Contains(matchingDim);
                            }

                            if (subItem.Checked)
                            {
                                if (sameDs)
                                {
                                    // Unchecking here happens after the Apply state was computed
                                    // above, so the Apply state is not recomputed for these
                                    // changes.
                                    subItem.Checked = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        
        #endregion



        #region << Public >>

        /// <summary>
        /// String and boolean parameters get direct-editing items and are registered in
        /// _parameters. Any other type gives null and is not registered.
        /// </summary>
        private PrismContextMenuItem CreateUnboundMenuItem(IntelliParameter param)
        {
            PrismContextMenuItem result = null;

            switch (param.ValueType)
            {
                case IntelliValueType.String: result = CreateStringParameterItem(param); break;
                case IntelliValueType.Boolean: result = CreateBooleanParameterItem(param); break;
            }

            if (result != null)
            {
                _parameters.Add(param);
            }

            return result;
        }

        /// <summary>
        /// A null parameter throws, and a None type gives null, which CreateMenuItems skips.
        /// Reference types get a submenu whose collection clears _parameters when it closes, and
        /// highlights page elements on hover.
        /// </summary>
        private PrismContextMenuItem CreateMenuItem(IntelliParameter param)
        {
            if (param == null)
            {
                throw Exceptions.NullReference("param");
            }

            if (param.ValueType == IntelliValueType.None)
            {
                return null;
            }

            if (param.ValueType == IntelliValueType.Tuple
                || param.ValueType == IntelliValueType.IWidget
                || param.ValueType == IntelliValueType.ISelectionWidget
                || param.ValueType == IntelliValueType.IAnalyticalPanel
                || param.ValueType == IntelliValueType.Datasource)
            {
                PrismContextMenuItem item = new PrismContextMenuItem(param.Caption, param.Description, param.Key);
                item.Items = new PrismCustomContextMenuItems("ItemsFor:" + param.Key,
                    "ItemsFor:" + param.Key,
                    PrmMenuClosed,
                    MouseEnterItem,
                    MouseLeaveItem);

                switch (param.ValueType)
                {
                    case IntelliValueType.Tuple: item.Items.AddAsFirstInGroup(CreateTupleSelectorsItems(param)); break;
                    case IntelliValueType.ISelectionWidget: item.Items.AddAsFirstInGroup(CreateISelectionWidgetItems(param)); break;
                    case IntelliValueType.IWidget: item.Items.AddAsFirstInGroup(CreateIWidgetItems(param)); break;
                    case IntelliValueType.Datasource: item.Items.AddAsFirstInGroup(CreateDatasourceItems(param)); break;
                    case IntelliValueType.IAnalyticalPanel: item.Items.AddAsFirstInGroup(CreateIAnalyticalPanelItems(param)); break;
                }

                // An empty list disables the item, but the parameter is still registered and the
                // item is still returned.
                if (item.Items.IsEmpty)
                {
                    item.Enabled = false;
                }

                _parameters.Add(param);

                return item;
            }

            return CreateUnboundMenuItem(param);
        }

        /// <summary>
        /// A null set throws and an empty set gives null. The registry is cleared first so click
        /// handlers see only the parameters of this menu; parameters whose items come back null are
        /// left out.
        /// </summary>
        public PrismCustomContextMenuItems CreateMenuItems(IIntelliParameters prms)
        {
            if (prms == null)
            {
                throw Exceptions.NullReference("prms");
            }

            if (prms.IsEmpty)
            {
                return null;
            }

            _parameters.Clear();

            PrismCustomContextMenuItems items = new PrismCustomContextMenuItems(_MenuItemsName, _MenuItemsName);

            for (int i = 0; i < prms.Count; i++)
            {
                PrismContextMenuItem param_item = CreateMenuItem(prms[i]);

                if (param_item != null)
                {
                    items.Add(param_item);
                }
            }

            return items;
        }

        /// <summary>
        /// A null argument throws, and an object without parameters gives null; otherwise this
        /// delegates to the overload that takes a parameter set.
        /// </summary>
        public PrismCustomContextMenuItems CreateMenuItems(IIntelliParameterized parameterized)
        {
            if (parameterized == null)
            {
                throw Exceptions.NullReference("parametereized");
            }

            if (!parameterized.HasParameters)
            {
                return null;
            }

            return CreateMenuItems(parameterized.Parameters);
        }

        #endregion

        #region << Events >>

        /// <summary>
        /// Hovering an item highlights the page element whose key matches the item's key, such as
        /// the widget DID of an input item. Senders that are not menu items are ignored.
        /// </summary>
        private void MouseEnterItem(object sender, EventArgs e)
        {
            if (!(sender is PrismContextMenuItem))
            {
                return;
            }

            HighlightElementsCommand command = _owner.GetEnvironment().IntelliContext.IntelliPage.CreateContextCommand("Page_HighlightElements") as HighlightElementsCommand;

            command.Execute((sender as PrismContextMenuItem).Key.ToString());
        }

        /// <summary>
        /// Leaving an item runs the same highlight command with no key.
        /// </summary>
        private void MouseLeaveItem(object sender, EventArgs e)
        {
            if (!(sender is PrismContextMenuItem))
            {
                return;
            }

            HighlightElementsCommand command = _owner.GetEnvironment().IntelliContext.IntelliPage.CreateContextCommand("Page_HighlightElements") as HighlightElementsCommand;

            command.Execute();
        }

        #endregion

        #region << Handlers >>

        /// <summary>
        /// Applies only the differences from the recorded states. Items unchecked since the build
        /// are removed as inputs at once. Newly checked items are collected and attached after all
        /// removals, each with its dimension link if it has one. Every command runs with
        /// AutoRefresh off, followed by a single state refresh of the output widget at the end.
        /// </summary>
        private void W2W_ApplyClicked(object sender, EventArgs e)
        {
            // At extreme some widgets will be refreshed since
            // Interconnectivity changed (e.g. InScopeHierarchy changed)
            bool interconnectivityChanged = false;

            List<IWidget> newInputs = new List<IWidget>();
            var dimsMap = new Dictionary<IWidget, DimensionLink>();

            for (int i = 0; i < _menu.Count; i++)
            {
                IntelliMenuItem subItem = _menu[i] as IntelliMenuItem;
                if (subItem != null && _w2wInitState.ContainsKey(subItem.Key.ToString()) && subItem.Checked != _w2wInitState[subItem.Key.ToString()])
                {
                    // The item key is the widget DID; the widget is looked up through the owner
                    // and cast to ISelectionWidget.
                    ISelectionWidget selWidget = _owner.GetWidgetByKey(subItem.Key.ToString()) as ISelectionWidget;

                    if (!subItem.Checked)
                    {
                        RemoveWidgetFromWidgetCommand removeFromWidgetCommand = _owner.CreateContextCommand("IntelliApp.RemoveWidgetFromWidget") as RemoveWidgetFromWidgetCommand;

                        removeFromWidgetCommand.AutoRefresh = false;
                        removeFromWidgetCommand.Execute(selWidget.DID, _outputWidget.DID, _executedAxis);

                        interconnectivityChanged = true;
                    }
                    else
                    {
                        newInputs.Add(selWidget);

                        if (subItem.DimensionLink != null)
                        {
                            dimsMap.Add(selWidget, subItem.DimensionLink);
                        }
                    }
                }
            }


            // Attachments run after every removal has finished, and each one uses a fresh command
            // instance.
            for (int i = 0; i < newInputs.Count; i++)
            {
                DimensionLink dl = null;
                AttachWidgetToWidgetCommand attachToNode = _owner.CreateContextCommand("IntelliApp.AttachWidgetToWidget") as AttachWidgetToWidgetCommand;

                // The dimension link is set only for widgets whose item carried one; the others
                // are attached without a link.
                if (dimsMap.TryGetValue(newInputs[i], out dl))
                {
                    attachToNode.DimensionLink = dl;
                }

                attachToNode.AutoRefresh = false;
                attachToNode.Execute(newInputs[i].DID, _outputWidget.DID, _executedAxis);

                interconnectivityChanged = true;
            }

            if (interconnectivityChanged)
            {
                RefreshCommand.ExecuteUpdateStateOnly(_outputWidget);
            }

            // Clearing the state ends this list's session; a new CreateW2WMenuItem call is needed
            // before another Apply.
            _w2wInitState = null;
            _menu = null;
        }
        #endregion

        #region << Parameter Menu >>
        /// <summary>
        /// Closing a parameter submenu empties the registry, so ParameterItemMenuExecution returns
        /// early until CreateMenuItems runs again.
        /// </summary>
        private void PrmMenuClosed(object sender, EventArgs e)
        {
            _parameters.Clear();
        }

        /// <summary>
        /// Applies a toggled widget or panel item to its parameter. It gives up and clears the
        /// registry when the sender is not an IntelliMenuItem, when its key resolves to no
        /// document, or when no registered parameter matches. It records every registered
        /// parameter's validity before the change, applies the change, and closes the context menu
        /// if any other parameter's validity for this value flips.
        /// </summary>
        private void ParameterItemMenuExecution(object sender, EventArgs e)
        {
            if (_parameters.IsEmpty)
            {
                return;
            }

            IntelliMenuItem item = sender as IntelliMenuItem;

            if (item == null)
            {
                _parameters.Clear();
                return;
            }

            IDocument doc = _owner.GetEnvironment().RDT.FindDocument(item.Key.ToString());

            if (doc == null)
            {
                _parameters.Clear();
                return;
            }

            // Looked up by ParamName, which every item creator sets to the parameter's key.
            IntelliParameter owner_parameter = _parameters[item.ParamName];

            if (owner_parameter == null)
            {
                _parameters.Clear();
                return;
            }

            IntelliValue item_value = null;

            switch (owner_parameter.ValueType)
            {
                case IntelliValueType.Tuple: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.ISelectionWidget, doc); break;
                case IntelliValueType.ISelectionWidget: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.ISelectionWidget, doc); break;
                case IntelliValueType.IWidget: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.IWidget, doc); break;
                case IntelliValueType.Datasource: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.Datasource, doc); break;
                case IntelliValueType.String: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.ISelectionWidget, doc); break;
                case IntelliValueType.Integer: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.ISelectionWidget, doc); break;
                case IntelliValueType.Boolean: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.ISelectionWidget, doc); break;
                case IntelliValueType.IAnalyticalPanel: item_value = new IntelliValue(owner_parameter.Environment, IntelliValueType.IAnalyticalPanel, doc); break;
            }


            // One flag per registered parameter, stored in order, so index i is compared with the
            // same parameter after the change.
            List<bool> validBefore = new List<bool>();
            for (int i = 0; i < _parameters.Count; i++)
            {
                validBefore.Add(_parameters[i].Host.ValidateAssignment(_parameters[i], item_value).IsValid);
            }

            if (!item.Checked)
            {
                owner_parameter.Remove(item_value, false);
            }
            else
            {
                IntelliValidationResult result = owner_parameter.Host.ValidateAssignment(owner_parameter, item_value);

                // A rejected check marks the item invalid for the rest of this menu: it is
                // unchecked, disabled, its caption is suffixed and its tooltip replaced. The
                // method returns before the validity comparison.
                if (!result.IsValid)
                {
                    item.Checked = false;
                    item.Enabled = false;
                    item.Caption += "(Invalid)";
                    item.Tooltip = "Widget cannot be selected.";

                    return;
                }

                owner_parameter.Append(item_value);
            }


            // The owner itself is skipped, because its own validity is expected to change when its
            // value changes.
            for (int i = 0; i < _parameters.Count; i++)
            {
                if (_parameters[i] == owner_parameter)
                {
                    continue;
                }

                if (validBefore[i] != _parameters[i].Host.ValidateAssignment(_parameters[i], item_value).IsValid)
                {
                    _owner.GetEnvironment().GetEnvironmentWindow().ContextMenuHost.CloseContextMenu();

                    return;
                }
            }
        }
        #endregion

        #region << W2W Menu >>
        
        /// <summary>
        /// Click handler for input items. Clicks are ignored when no list is active or the axis is
        /// None. A valid selection goes to UpdateW2WItemsCheckState, while an invalid one clears
        /// the list's state fields.
        /// </summary>
        private void W2WMenuItemExecuted(object sender, EventArgs e)
        {
            if (_outputWidget == null)
            {
                return;
            }

            if (_executedAxis == PanelType.None)
            {
                return;
            }

            IntelliMenuItem item = sender as IntelliMenuItem;

            if (item == null)
            {
                return;
            }

            if (!item.IsInvalidSelection)
            {
                UpdateW2WItemsCheckState(item);
                return;
            }

            if (item != null)
            {
                IWidget widget = _owner.GetWidgetByKey(item.Key.ToString());
            }

            _outputWidget = null;
            _menu = null;
            _executedAxis = PanelType.None;
        } 
        #endregion
    }
}
