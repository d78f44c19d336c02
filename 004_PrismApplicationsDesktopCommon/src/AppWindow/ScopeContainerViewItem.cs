namespace Prism.Applications.Desktop.Common.AppWindow
{
    using LanveRel.InformationSharing.ViewModels.DimensionExplorer;
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Parameters;
    using LanveRel.IntelliAppServices.Tools;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Views.RenameView;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.InformationSourceManager.Documents;
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES.Documents;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using System.Text;
    using System;
    using Prism.Applications.Desktop.Common.Resources;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common;
    using System.Windows.Forms;
    using ScopeContainerResources = Prism.Applications.Desktop.Common.Resources.ScopeContainerResources;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The Scope container view item.
    /// </summary>
    public class ScopeContainerViewItem : BindableObject
    {
        /// <summary>
        /// The _is edit.
        /// </summary>
        private bool _isEditing;

        /// <summary>
        /// The _remove command.
        /// </summary>
        private GenericCommand _removeCommand;

        /// <summary>
        /// The _select all command.
        /// </summary>
        private GenericCommand _selectAllCommand;

        /// <summary>
        /// The _save set command.
        /// </summary>
        private GenericCommand _saveSetCommand;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScopeContainerViewItem"/> class.
        /// </summary>
        /// <param name="container">
        /// The container.
        /// </param>
        /// <param name="value">
        /// The value.
        /// </param>
        public ScopeContainerViewItem(ScopeContainerViewModel container, IntelliValue value)
            : base(container)
        {
            PrismNullArgumentException.VerifyNotNull(container, "container");
            PrismNullArgumentException.VerifyNotNull(value, "value");

            this.Value = value;
            this.Container = container;

            // The explorer is built for the same dimension as the set this item holds, so Set must
            // resolve before it runs; Value is assigned first for that reason.
            this.DimensionExplorer = new DimensionExplorerViewModel(container.Environment, this.Set.Dimensionality);

            this.DimensionExplorer.ViewModels.Add(new DimensionMemberListViewModel());
            this.DimensionExplorer.ViewModels.Add(new DimensionViewModel("Range"));
            this.DimensionExplorer.ViewModels.Add(new DimensionViewModel("Fav"));
            this.DimensionExplorer.ViewModels.Add(new DimensionViewModel("Recents"));

            // The member list added first becomes the active view; reordering the additions
            // changes which tab opens.
            this.DimensionExplorer.ActiveViewModel = this.DimensionExplorer.ViewModels[0];
        }

        public DimensionExplorerViewModel DimensionExplorer { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether is editing.
        /// </summary>
        public bool IsEditing
        {
            get
            {
                return this._isEditing;
            }

            set
            {
                if (value == this._isEditing)
                {
                    return;
                }

                this._isEditing = value;
                this.RaisePropertyChanged("IsEditing"); 
            }
        }

        /// <summary>
        /// Gets the caption.
        /// </summary>
        public string Caption
        {
            get
            {
                return this.Set.Caption;
            }
        }

        /// <summary>
        /// Gets the text description.
        /// </summary>
        public string TextDescription
        {
            get { return MetadataCaptions.Get(this.Set); }
        }

        /// <summary>
        /// Gets the datasource id.
        /// </summary>
        public string DatasourceId
        {
            get
            {
                return DataSourceDocument.GetDatasourceId(this.Set);
            }
        }

        /// <summary>
        /// Gets the dimensionality.
        /// </summary>
        public IDimension Dimensionality
        {
            get
            {
                return this.Set.Dimensionality;
            }
        }

        public IntelliValue Value { get; private set; }
        
        /// <summary>
        /// Gets the set.
        /// </summary>
        public Set Set
        {
            get
            {
                // The set is the first element of the value's tuple; an empty tuple makes every
                // set-based member fail.
                return this.Value.ValueAsTuple[0];
            }
        }

        /// <summary>
        /// Gets the environment.
        /// </summary>
        public Prism.Runtime.AES.Host.Environment Environment
        {
            get
            {
                return this.Container.Environment;
            }
        }

        /// <summary>
        /// Gets the container.
        /// </summary>
        public ScopeContainerViewModel Container { get; private set; }

        /// <summary>
        /// This method will try to get the source.
        /// </summary>
        /// <returns>
        /// the source.
        /// </returns>
        private object TryGetSource()
        {
            return TryGetSource(this.Environment, this.Value.SourceId);
        }

        /// <summary>
        /// The try get source.
        /// </summary>
        /// <param name="env">
        /// The env.
        /// </param>
        /// <param name="id">
        /// The id.
        /// </param>
        /// <returns>
        /// The <see cref="object"/>.
        /// </returns>
        internal static object TryGetSource(Prism.Runtime.AES.Host.Environment env, string id)
        {
            // A missing environment or an empty id yields null rather than a lookup.
            if (env == null || string.IsNullOrEmpty(id))
            {
                return null;
            }

            return env.RDT.FindDocument(id);
        }

        /// <summary>
        /// Arguments that can be passed to commands.
        /// </summary>
        public class RemoveCommandArgs
        {
            public bool Refresh { get; set; }
            public bool Prompt { get; set; }
        }

        /// <summary>
        /// This method handles command execution.
        /// </summary>
        /// <param name="param">command arguments</param>
        /// <returns>void</returns>
        private object Command_Remove_ExecutionBody(object param)
        {
            // Without RemoveCommandArgs, which includes a null parameter, removal both prompts and
            // refreshes.
            var args = param as RemoveCommandArgs;
            var refresh = true;
            var prompt = true;
            if (args != null)
            {
                refresh = args.Refresh;
                prompt = args.Prompt;
            }

            // get the app document
            IntelliAppManagerDocument app = this.Container.ScopeHost.Root.IntelliApp;
            
            // Confirm removal if set already has a widget binding of (manual/auto-refresh)
            var bindableWidgets = this.Container.ScopeHost.GetSelectionWidgets(this.Dimensionality)
                                                          .Where(swidget => (swidget.ScopeBinding & (ScopeBindings.AutoRefresh | ScopeBindings.ManualRefresh)) != 0).ToArray();
            // Only widgets bound with auto or manual refresh are unbound; widgets with other
            // bindings keep theirs.
            if (bindableWidgets.Length > 0)
            {
                // Refresh on property change is held off while bindings are cleared when refresh
                // is false, and turned back on afterwards.
                app.SuspendRefreshOnPropertyChange = !refresh;
                var originalBindings = bindableWidgets.Select(w => w.ScopeBinding).ToArray();
                foreach (ISelectionWidget swidget in bindableWidgets)
                {
                    if (prompt)
                    {
                        var sets = this.Container.Scope.GetSetsBy(((IDocument)swidget).DID);
                        // The question is asked only when the widget depends on more than one set,
                        // so the list names the other dimensions it uses.
                        if (sets.Count() > 1)
                        {
                            StringBuilder setsList = new StringBuilder();
                            foreach (Set set in sets)
                            {
                                if (set.Dimensionality != Dimensionality)
                                {
                                    setsList.Append('\'');
                                    setsList.Append(MetadataCaptions.ResolveDimensionCaption(set.Dimensionality));
                                    setsList.Append('\'');
                                    setsList.Append(", ");
                                }
                            }
                            // Drops the trailing ", " after the last name. If every set shares
                            // this dimension, nothing was appended and Remove gets a negative
                            // start.
                            setsList.Remove(setsList.Length - 2, 2);

                            var body = string.Format(ScopeContainerResources.RemoveMultiSets_Body, MetadataCaptions.ResolveDimensionCaption(Dimensionality), ((IDocument)swidget).Title, setsList);
                            var dlgResult = this.Environment.FrameManager.ShowQuestionMessageBox(body, ScopeContainerResources.RemoveMultiSets_Title, MessageBoxButtons.YesNo);
                            if (dlgResult == DialogResult.No)
                            {
                                // Answering No stops the whole removal; widgets already processed
                                // in this loop get their bindings back.
                                int done = Array.IndexOf(bindableWidgets, swidget);
                                for (int i = 0; i < done; i++)
                                {
                                    bindableWidgets[i].ScopeBinding = originalBindings[i];
                                }

                                app.SuspendRefreshOnPropertyChange = false;
                                return null;
                            }
                        }
                    }

                    // The binding is cleared before the value leaves the scope, so the widget no
                    // longer follows this dimension.
                    swidget.ScopeBinding = ScopeBindings.None;
                }
                app.SuspendRefreshOnPropertyChange = false;
            }

            this.Container.Scope.RemoveValueBy(this.Set.Dimensionality, refresh);

            return null;
        }

        /// <summary>
        /// Gets or sets the command remove.
        /// </summary>
        public GenericCommand RemoveCommand
        {
            get
            {
                if (this._removeCommand == null)
                {
                    GenericArgReturnCallback<object, object> body = this.Command_Remove_ExecutionBody;

                    // Removal is allowed only while the container reports it as supported.
                    this._removeCommand = new GenericCommand(body, o => this.Container.IsRemoveSupported);
                }

                return this._removeCommand;
            }
        }

        #region Select all command
        /// <summary>
        /// Arguments that are passed to the Select All command
        /// </summary>
        public class SelectAllArgs
        {
            public bool Refresh { get; set; }
            public bool Prompt { get; set; }
        }

        /// <summary>
        /// Handles the body of the Select All command.
        /// </summary>
        /// <param name="param">Command arguments</param>
        /// <returns>null</returns>
        private object Command_SelectAll_ExecutionBody(object param)
        {
            var args = param as SelectAllArgs;
            bool refresh = true;
            bool prompt = true;
            if (args != null)
            {
                refresh = args.Refresh;
                prompt = args.Prompt;
            }

            // get the app
            IntelliAppManagerDocument app = this.Container.ScopeHost.Root.IntelliApp;

            // Add all members of non-measure dimensions
            bool selectionMade = false;
            // Measure dimensions are never expanded to all members; for them nothing is selected
            // and no refresh follows.
            if (this.Set.Dimensionality.DimensionType != DimensionTypes.Measure)
            {
                // The all-members set is joined to the scope by union; the returned flag says
                // whether the scope changed.
                selectionMade = Container.Scope.AddSet(this.Set.Dimensionality.CreateAllMembersSet(), JoinBehavior.Union, true);
            }

            // This widget initiates refresh if a selection has been made
            if (selectionMade)
            {
                if (refresh)
                {
                    // Only widgets affected by this set's data source get their state updated, and
                    // only when refresh is requested.
                    RefreshCommand.ExecuteUpdateStateOnly(this.Container.ScopeHost, this.Container.Scope.GetAffectedWidgets(this.Set.ParentDataSource.Tag));
                }
            }
            
            return null;
        }

        /// <summary>
        /// Gets or sets the select all command.
        /// </summary>
        public GenericCommand SelectAllCommand
        {
            get
            {
                if (this._selectAllCommand == null)
                {
                    GenericArgReturnCallback<object, object> body = this.Command_SelectAll_ExecutionBody;

                    this._selectAllCommand = new GenericCommand(body);
                }

                return this._selectAllCommand;
            }
        }
        #endregion

        /// <summary>
        /// Gets the command save set.
        /// </summary>
        public GenericCommand SaveSetCommand
        {
            get
            {
                if (this._saveSetCommand == null)
                {
                    GenericArgReturnCallback<object, object> body = this.Command_SaveSet_ExecutionBody;

                    this._saveSetCommand = new GenericCommand(body);
                }

                return this._saveSetCommand;
            }
        }

        /// <summary>
        /// This method handles the command body.
        /// </summary>
        /// <param name="param">command arguments</param>
        /// <returns>null</returns>
        private object Command_SaveSet_ExecutionBody(object param)
        {
            // The rename dialog starts from the current caption and runs the duplicate-name check
            // before it accepts.
            var args = new RenameViewArgs(this.Caption, ScopeContainerResources.AddSetTitle, string.Format(ScopeContainerResources.AddSetTitle, this.Caption), this.Command_SaveSet_BeforeApplied);

            PrismDialogResultArgs e = this.Environment.FrameManager.ShowFloatingModal(typeof(RenameView), args);
            if (e.DialogResult == DialogResult.OK)
            {
                // A deep clone is saved so the scope's own set, its calculations and its caption
                // stay as they are.
                Set set = ((Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)this.Set).DeepClone(true) as Set;
                set.CalculationsAbove.Clear();
                set.CalculationsBelow.Clear();
                // The first return value is the new caption, and it goes on both the set and its
                // slicer.
                set.Caption = set.Slicer.Caption = (string)((object[])e.ReturnValues)[0];
                MetadataCache.Instance.UpdateSet(set);
            }

            return null;
        }

        /// <summary>
        /// This method handles the before applied checks the caption
        /// </summary>
        /// <param name="sender">window sender</param>
        /// <param name="e">before applied arguments</param>
        private void Command_SaveSet_BeforeApplied(RenameView sender, BeforeAppliedArgs e)
        {
            SetCollection sets = MetadataCache.Instance.GetSets(this.Set.Dimensionality);
            string uniqueID = this.Set.UniqueID;
            for (int i = 0; i < sets.Count; ++i)
            {
                // Names are compared ignoring case, and a set with this item's own UniqueID never
                // counts as a clash, so the current name can be kept.
                if (sets[i].Caption.Equals(e.NewCaption, StringComparison.OrdinalIgnoreCase) && !uniqueID.Equals(sets[i].UniqueID))
                {
                    e.Cancel = true;
                    e.ErrorMsg = string.Format(ScopeContainerResources.SetAlreadyExists, e.NewCaption);
                    break;
                }
            }
        }
    }
}
