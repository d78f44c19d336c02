/*
 * A context menu for a members tree. ShowMenu records the clicked member, turns a measure into a
 * calculated member, sets captions, tooltips and enabled states, and opens the menu at the cursor.
 * The item callbacks, the scope popup handler and the placeholder submenus then change the host
 * tree by removing, inserting or replacing members. They find the position through _sourceMember
 * and edit through _editedMember. ShowMenu must run before any callback, because every callback
 * reads fields that ShowMenu sets. The menu passes itself to the formula commands as the
 * IFormulaConsumer, and UpdateFormula writes a formula result back into the tree.
 */
namespace LanveRel.InformationSharing.Views.WidgetDataEditor
{
    using System;
    using System.Linq;
    using LanveRel.InformationSharing.Commands;
    using LanveRel.InformationSharing.Views.MVScope;
    using LanveRel.InformationSharing.Views.RenameView;
    using LanveRel.InformationSharing.ViewModels.DataFormatting;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.iMenu;
    using LanveRel.InformationSourceManager;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.Common.Controls;
    using Prism.Runtime.Common.Menus;
    using Prism.Runtime.Common.Resources;
    using Prism.Runtime.Base.Tools;
    using LanveRel.InformationSourceManager.Cache;
    using System.Windows.Forms;

    public class MemberMenu : PrismCustomContextMenuItems, IFormulaConsumer
    {
        private const string _KeyRemoveSet = "SetMenu.Remove";

        private const string _KeyClearPanel = "SetMenu.Clear";

        private const string _KeyAddToRepository = "SetMenu.AddToRepository";

        private DLEMembersTree _host;

        /// <summary>
        /// This is the member exactly as the tree holds it. Callbacks use its UniqueID to find its
        /// position, and pass it to remove or replace it.
        /// </summary>
        private IMember _sourceMember;

        /// <summary>
        /// This is either the member itself or, for a measure, a calculated member built from it.
        /// Every action that needs a CalculatedMember casts this field, not _sourceMember.
        /// </summary>
        private IMember _editedMember;

        private PrismLabelItem _title;

        private PrismLabelItem _membersTitle;

        private PrismContextMenuItem _removeMember;

        private PrismContextMenuItem _clearTree;

        private PrismContextMenuItem _applyScope;

        private PrismContextMenuItem _applyDynamicScope;

        private PrismContextMenuItem _applyDynamicScopeOnNewCalculation;

        private PrismContextMenuItem _new;

        private PrismContextMenuItem _edit;
        private PrismContextMenuItem _rename;

        private PrismContextMenuItem _addToRepository;

        /// <summary>
        /// This is hidden on each ShowMenu and shown again only when the widget has a data item for
        /// the member.
        /// </summary>
        private DataboundFormattingMenu _format;

        /// <summary>
        /// The order of the Add calls at the end sets the menu order: the title, then the member
        /// actions, then the panel title with the panel-wide New and Clear actions.
        /// </summary>
        internal MemberMenu(DLEMembersTree host)
            : base("EM", "EM")
        {
            this._host = host;

            // Remove Member
            this._removeMember = new PrismContextMenuItem("Remove", _KeyRemoveSet);
            this._removeMember.GetFromToolbarsManager = false;
            this._removeMember.ExecutionCallback = (sender, e) =>
                {
                    this._host.RemoveMember(this._sourceMember, true, true);
                };

            // Clear the Panel
            this._clearTree = new PrismContextMenuItem("Clear", _KeyClearPanel);
            this._clearTree.GetFromToolbarsManager = false;
            this._clearTree.ExecutionCallback = (sender, e) =>
                {
                    this._host.ClearMembers(true, true);
                };

            this._addToRepository = new PrismContextMenuItem("Add to Repository", _KeyAddToRepository);
            this._addToRepository.Image = ResourceExtractor.GetImage("save_to_repository.png");
            this._addToRepository.IsFirstInGroup = true;
            this._addToRepository.GetFromToolbarsManager = false;
            // This only works for calculated members. The dialog checks the name against the
            // repository, and a non-null result is stored in the metadata cache without changing
            // the tree.
            this._addToRepository.ExecutionCallback = (sender, e) =>
                {
                    var cm = this._editedMember as CalculatedMember;
                    if (cm == null)
                        return;

                    var oldName = "Assign a new name for " + cm.Caption;
                    var title = "Add to Repository";
                    var tuple = new CalculatedMeasureArgs(cm, oldName, title);
                    tuple.VerifyWithRepository = true;

                    var newCm = CalculatedMeasureArgs.ShowDialog(host.Host.Environment, tuple);

                    if (newCm != null)
                        MetadataCache.Instance.UpdateCalculatedMember(newCm);
                };

            this._rename = new PrismContextMenuItem("Rename...", "RENAME");
            this._rename.GetFromToolbarsManager = false;
            this._rename.ExecutionCallback = (sender, e) =>
                {
                    var cm = this._editedMember as CalculatedMember;
                    if (cm == null)
                        return;

                    // The index is taken before the member is removed, so the renamed member goes
                    // back into the same slot.
                    var idx = this._host.Members.Parameters[0].Value.IndexOf(this._sourceMember.UniqueID);

                    var oldName = "Assign a new name for " + cm.Caption;
                    var title = "Rename";
                    var tuple = new CalculatedMeasureArgs(cm, oldName, title);
                    tuple.VerifyWithRepository = false;
                    // The dialog receives the captions of every other member node, excluding the
                    // node being renamed.
                    tuple.CustomCaptions = this._host.Nodes.Where(node => node is DLEMemberNode && node.Tag != this._sourceMember).Select(node => node.Caption);

                    var newCM = CalculatedMeasureArgs.ShowDialog(host.Host.Environment, tuple);
                    if (newCM != null)
                    {
                        // The member is removed first and then inserted at the saved index. For
                        // members [A, B, C], renaming B gives index 1; removal leaves [A, C], and
                        // insertion at 1 gives [A, B', C].
                        this._host.RemoveMember(this._sourceMember, true, false);
                        this._host.InsertMember(idx, newCM, true, true);
                    }
                };

            this._edit = new PrismContextMenuItem("Edit...", "EDIT");
            this._edit.GetFromToolbarsManager = false;
            this._edit.ExecutionCallback = (sender, e) =>
                {
                    var cm = this._editedMember as CalculatedMember;
                    if (cm == null)
                        return;

                    var command = host.Host.Environment.CreateCommand("EditFormula2") as EditFormula2Command;
                    command.Execute(this, cm.DeepClone(true), host.Host.Widget as IDatasourceConsumer);
                };

            this._applyScope = new PrismContextMenuItem("Apply Scope...", "ApplyScope");
            this._applyScope.Image = ResourceExtractor.GetImage("IntelliApp.apply_scope.png");
            this._applyScope.GetFromToolbarsManager = false;
            this._applyScope.ExecutionCallback = (sender, e) =>
                {
                    var cm = this._editedMember as CalculatedMember;
                    if (cm == null)
                        return;

                    // The member's node supplies the display rectangle that anchors the popup. If
                    // no node is found, nothing is shown.
                    var node = host.GetNodeByKey(this._sourceMember.UniqueID) as DLEMemberNode;
                    if (node == null)
                        return;

                    // The handler is subscribed just before the popup opens. MVScope_AfterClosed
                    // removes it again, so repeated opens do not stack handlers.
                    host.MVScope.AfterClosed += new MVScopeClosed(this.MVScope_AfterClosed);
                    host.MVScope.ShowPopup(host.Host.Datasource, cm.DeepClone(true), node.AbsDisplayRect, "Apply Scope on " + cm.Caption);
                };

            this._applyDynamicScope = new PrismContextMenuItem("Apply Dynamic Scope", "ApplyDynamicScope");
            this._applyDynamicScope.Image = ResourceExtractor.GetImage("Actions.apply_scope.png");
            this._applyDynamicScope.GetFromToolbarsManager = false;
            // Picking a placeholder here replaces the member in place. The duplicate variant below
            // inserts a copy after it instead.
            this._applyDynamicScope.Items = new MeasuredValuePlaceholdersMenu(this.PlaceholdersMenu_Update_Applied);

            this._applyDynamicScopeOnNewCalculation = new PrismContextMenuItem("Duplicate && Apply Dynamic Scope", "DuplicateApplyDynamicScope");
            this._applyDynamicScopeOnNewCalculation.Image = ResourceExtractor.GetImage("Actions.apply_scope.png");
            this._applyDynamicScopeOnNewCalculation.GetFromToolbarsManager = false;
            this._applyDynamicScopeOnNewCalculation.Items = new MeasuredValuePlaceholdersMenu(this.PlaceholdersMenu_Add_Applied);

            this._new = new PrismContextMenuItem("New...", "New");
            this._new.GetFromToolbarsManager = false;
            this._new.Tooltip = "<b>Add New</b> Custom Measure.";
            this._new.ExecutionCallback = (sender, e) =>
                {
                    var command = host.Host.Environment.CreateCommand("NewFormula2") as NewFormula2Command;
                    command.Execute(this, host.Host.Widget as IDatasourceConsumer, host.Host.Datasource);
                };

            this._format = new DataboundFormattingMenu(host.Host.Environment, null);

            this._title = new PrismLabelItem(string.Empty);
            this._membersTitle = new PrismLabelItem(string.Empty);

            this.Add(this._title);

            this.Add(this._rename);
            this.Add(this._edit);
            this.Add(this._format);
            this.Add(this._applyScope);
            this.Add(this._applyDynamicScope);
            this.Add(this._applyDynamicScopeOnNewCalculation);
            this.Add(this._addToRepository);

            this.Add(this._removeMember);

            this.Add(this._membersTitle);
            this.Add(this._new);
            this.Add(this._clearTree);
        }

        internal void ShowMenu(IMember member)
        {
            this._editedMember = member;
            // A measure is wrapped in a measured-value calculated member, so the edit, scope and
            // repository actions can all treat it as a CalculatedMember.
            if (member is IMeasure)
                this._editedMember = CMTools.CreateMeasuredValueCM(null, member, (member as IMemberExpression).ParentDimension);

            this._format.Visible = false;

            this._clearTree.Tooltip = "<b>Clear</b> all data from <b>" + this._host.WidgetPanel.HeaderCaption + "</b> panel.";
            this._membersTitle.Caption = this._host.WidgetPanel.HeaderCaption;

            // A null member means the menu was opened without a member. The title falls back to
            // the panel caption and the member tooltips are cleared. The member actions are
            // disabled further down because _editedMember stays null.
            if (member == null)
            {
                this._title.Caption = this._host.WidgetPanel.HeaderCaption;
                this._edit.Tooltip = string.Empty;
                this._applyScope.Tooltip = string.Empty;
                this._removeMember.Tooltip = string.Empty;
                this._addToRepository.Tooltip = string.Empty;
                this._rename.Tooltip = string.Empty;
            }
            else
            {
                this._title.Caption = member.Caption;
                // The caption is cleaned before it goes into the marked-up tooltips. The plain
                // title uses the raw caption.
                var memberCaption = TooltipData.ReplaceIllegalChars(member.Caption);
                this._edit.Tooltip = "<b>Edit</b> " + memberCaption + ".";
                this._rename.Tooltip = "<b>Rename</b> " + memberCaption + ".";
                this._applyScope.Tooltip = "<b>Apply</b> custom Members/Filters Scope on " + memberCaption + " from any Dimension.";
                this._removeMember.Tooltip = "<b>Remove</b> " + memberCaption + " from <b>" + this._host.WidgetPanel.HeaderCaption + "</b>.";
                this._addToRepository.Tooltip = "<b>Add</b> " + memberCaption + " to the Repository.";

                // Both placeholder submenus are refreshed for the current member. They differ only
                // in the last flag, which is true for the duplicate variant.
                if (this._editedMember is CalculatedMember && this._host.Host.Datasource != null)
                {
                    (this._applyDynamicScope.Items as MeasuredValuePlaceholdersMenu).Refresh(this._host.Host.Widget, this._host.Host.Datasource.DataSource, this._editedMember as CalculatedMember, false);
                    (this._applyDynamicScopeOnNewCalculation.Items as MeasuredValuePlaceholdersMenu).Refresh(this._host.Host.Widget, this._host.Host.Datasource.DataSource, this._editedMember as CalculatedMember, true);
                }

                // A linked source widget takes precedence over the host's own V2 widget.
                var widgetV2 = this._host.Host._sourceLinkedWidget as IWidgetV2 ?? this._host.Host._widgetV2;
                if (widgetV2 != null)
                {
                    var dataitem = widgetV2.GetDataItem(member);
                    if (dataitem != null)
                    {
                        // Only chart documents set OverridenWidget on the formatting menu. Any
                        // other widget clears it, so a value from an earlier chart does not carry
                        // over.
                        if (this._host.Host.Widget is LanveRel.InformationSharing.Documents.ChartDocument)
                        {
                            this._format.OverridenWidget = this._host.Host.Widget;
                        }
                        else
                        {
                            this._format.OverridenWidget = null;
                        }

                        this._format.Visible = true;
                        this._format.Source = dataitem;
                    }
                }
            }

            // This is stored only after the tooltips are built, but before any callback can run,
            // since the menu is shown last.
            this._sourceMember = member;

            this._rename.Enabled = this._editedMember != null;
            this._edit.Enabled = this._editedMember != null;
            this._applyScope.Enabled = this._editedMember != null;
            this._addToRepository.Enabled = this._editedMember != null;
            this._removeMember.Enabled = this._editedMember != null;
            this._new.Enabled = this._host.Host.Datasource != null;
            this._clearTree.Enabled = !this._host.IsEmpty;
            // Both dynamic-scope items need a calculated member, a data source, and a host widget
            // that is a chart or grid document.
            this._applyDynamicScopeOnNewCalculation.Enabled = this._applyDynamicScope.Enabled = this._editedMember is CalculatedMember && this._host.Host.Datasource != null
                && (this._host.Host.Widget is LanveRel.InformationSharing.Documents.ChartDocument || this._host.Host.Widget is LanveRel.InformationSharing.Documents.GridDocument);

            this._host.Host.Environment.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(this, this._host, Cursor.Position);
        }

        /// <summary>
        /// A panel that accepts one element is cleared and then given the member. Otherwise the
        /// member replaces the clicked member, or is appended when the menu was opened without one,
        /// as happens with New on an empty area. The method always returns true.
        /// </summary>
        public bool UpdateFormula(CalculatedMember member)
        {
            if (!this._host.WidgetPanel.AcceptMultiElements)
            {
                this._host.ClearMembers(true, false);
                this._host.AddMember(member, true, true);
            }
            else
            {
                if (this._sourceMember != null)
                    this._host.ReplaceMember(this._sourceMember, member, true, true);
                else
                    this._host.AddMember(member, true, true);
            }

            return true;
        }

        private void PlaceholdersMenu_Update_Applied(CalculatedMember newMember)
        {
            if (this._editedMember == null || this._sourceMember == null)
                return;

            // This index only confirms the member is still in the tree; if it is missing, the
            // method does nothing.
            var idx = this._host.Members.Parameters[0].Value.IndexOf(this._sourceMember.UniqueID);
            if (idx < 0)
                return;

            this._host.ReplaceMember(this._sourceMember, newMember, true, true);
        }

        private void PlaceholdersMenu_Add_Applied(CalculatedMember newMember)
        {
            if (this._editedMember == null || this._sourceMember == null)
                return;

            var idx = this._host.Members.Parameters[0].Value.IndexOf(this._sourceMember.UniqueID);
            if (idx < 0)
                return;

            // The copy gets a caption that is unique among the existing member captions, and its
            // unique id is recomputed from the new member. For [A, B, C], duplicating B finds
            // index 1, so the copy is inserted at 2, giving [A, B, B*, C].
            newMember.Caption = StringTools.GetUnique(newMember.Caption, this._host.Members.Members.OfType<IMember>().Select(m => m.Caption));
            newMember.UniqueName = CMTools.GetUniqueId(newMember);
            this._host.InsertMember(idx + 1, newMember, true, true);
        }

        private void MVScope_AfterClosed(MeasuredValue mv, bool wasChanged)
        {
            // The handler unsubscribes before any guard, so an early return still detaches it.
            this._host.MVScope.AfterClosed -= MVScope_AfterClosed;

            if (this._editedMember == null || this._sourceMember == null)
                return;

            if (!wasChanged)
                return;

            var idx = this._host.Members.Parameters[0].Value.IndexOf(this._sourceMember.UniqueID);
            if (idx < 0)
                return;

            // The replacement is rebuilt from the returned measured value, together with the data
            // source's first measure dimension.
            var newCM = CMTools.CreateMeasuredValueCM(mv, this._host.Host.Datasource.DataSource.MeasureDimensions[0]);
            this._host.ReplaceMember(this._sourceMember, newCM, true, true);
        }
    }
}
