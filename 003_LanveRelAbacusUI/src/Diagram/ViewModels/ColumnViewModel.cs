/*
 * Wraps a Column model for the diagram. It exposes search, highlight and edit flags, and finds the
 * column's connected columns, edges and merged columns by looking them up in collections on the
 * grandparent view model. AttachModel moves the event subscriptions from the old model to the new
 * one: it unhooks the old model's default-view dimension events and connected-columns observer,
 * calls the base attach, then hooks up the new model. Dimension events let the measures that were
 * visible survive when this column's dimension is removed and added again. The commands are built
 * on first use, and each one is enabled only when IsLoaded and certain model flags are true.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prism.Runtime.Base.ObjectModel;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Abacus.Model.Events;
using LanveRel.InformationSourceManager.Abacus.Model.Transformations;
using LanveRel.Abacus.UI.TableEditor.Commands;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows.Messaging;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    /// <summary>
    /// The view model implementation for the <see cref="Column"/> model class.
    /// </summary>
    public class ColumnViewModel : ViewModelHierarchyItem<AbacusEnvironment, TableViewModel, Column>, ISearchableViewModel
    {
        private bool _isEditing;
        /// <summary>
        /// Watches the attached model and reports changes to its ConnectedColumns. AttachModel
        /// replaces it whenever the model changes, and sets it to null when no model is attached.
        /// </summary>
        private InstanceObserver<Column> _observer;
        private bool _isHighlighted;
        private bool _isSearchResult = false;
        private bool _isSearchLastItem = false;
        private bool _isInSearchFocus = false;
        /// <summary>
        /// Holds the last dimension seen for this column. Removal stores it; the next add reads its
        /// visible measures and then overwrites it with the new dimension.
        /// </summary>
        private Dimension _prevDimension = null;

        /// <summary>
        /// Instantiates a new instance of <see cref="ColumnViewModel"/>.
        /// </summary>
        public ColumnViewModel() { }

        /// <summary>
        /// Instantiates a new instance of <see cref="ColumnViewModel"/> that is a child of the <paramref name="parent"/> given and contains the <paramref name="model"/> given.
        /// </summary>
        /// <param name="parent">The parent <see cref="TableViewModel"/>.</param>
        /// <param name="model">The <see cref="Column"/> model to contain.</param>
        public ColumnViewModel(TableViewModel parent, Column model)
            : base(parent, model)
        {
        }

        /// <summary>
        /// These three search flags raise a notification under their own names through
        /// UpdateOnChangeAndRaise.
        /// </summary>
        public bool IsInSearchFocus
        {
            get
            {
                return _isInSearchFocus;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isInSearchFocus, value, "IsInSearchFocus");
            }
        }
        public bool IsSearchGroupLastItem
        {
            get
            {
                return _isSearchLastItem;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isSearchLastItem, value, "IsSearchGroupLastItem");
            }
        }
        public bool IsSearchResult
        {
            get
            {
                return _isSearchResult;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isSearchResult, value, "IsSearchResult");
            }
        }

        public Dimension DefaultDimension
        {
            get
            {
                // With no model attached this returns null, so the binding does not walk the Table
                // and Cloud chain.
                if (Model == null)
                {
                    return null;
                }
                // The cloud's default view is indexed by the column model to get this column's
                // dimension.
                return Model.Table.Cloud.DefaultView.Dimensions[Model];
            }
        }

        public bool IsHighlighted
        {
            get { return _isHighlighted; }
            set
            {
                // Returning early when the value is the same avoids a second notification and
                // another pass over the edges.
                if (value == _isHighlighted) return;
                _isHighlighted = value;
                RaisePropertyChanged("IsHighlighted");

                // The highlight is passed on to every connected edge. An edge that already has the
                // value is not set again, which avoids extra change events on it.
                foreach (var edge in ConnectedEdges)
                {
                    if (edge.IsHighlighted != value)
                    {
                        edge.IsHighlighted = value;
                    }
                }
            }
        }

        public bool IsEditing
        {
            get { return _isEditing; }
            set
            {
                if (_isEditing == value)
                {
                    return;
                }

                _isEditing = value;
                RaisePropertyChanged("IsEditing");
            }
        }

        public virtual IEnumerable<ColumnViewModel> ConnectedColumns
        {
            get
            {
                // Before the view model is loaded it returns an empty list instead of querying the
                // parent chain.
                if (!IsLoaded)
                {
                    return new List<ColumnViewModel>(0);
                }

                // Each connected model column is turned into its view model: first the
                // grandparent's Tables indexer finds the column's table, then that table's Columns
                // indexer finds the column.
                return Model.ConnectedColumns.Select(column => ParentViewModel.ParentViewModel.Tables[column.Table].Columns[column]);
            }
        }

        public virtual IEnumerable<EdgeViewModel> ConnectedEdges
        {
            get
            {
                if (!IsLoaded)
                {
                    return new List<EdgeViewModel>(0);
                }

                // The grandparent's MergedColumnEdges is indexed by this view model itself, not by
                // the model.
                return ParentViewModel.ParentViewModel.MergedColumnEdges[this];
            }
        }

        public virtual IEnumerable<MergedColumnViewModel> ConnectedMergedColumns
        {
            get
            {
                if (!IsLoaded)
                {
                    return new List<MergedColumnViewModel>(0);
                }

                // The connected merged columns are cast to Column to look them up in the
                // merged-columns table. Only results that are MergedColumnViewModel instances are
                // kept.
                return ParentViewModel.ParentViewModel.MergedColumnsTable.Columns[Model.ConnectedMergedColumns.Cast<Column>()].OfType<MergedColumnViewModel>();
            }
        }

        #region Attach Model

        public override void AttachModel(Column model, bool attachOwningThread = true)
        {
            // Attaching the same model again does nothing, so its handlers are not added twice.
            if (model == Model)
            {
                return;
            }

            if (_observer != null)
            {
                _observer.UnregisterHandler("ConnectedColumns");
            }

            _observer = null;

            // This runs before base.AttachModel while Model still refers to the previous column,
            // so the handlers are taken off the cloud they were added to.
            if (Model != null)
            {
                Model.Table.Cloud.DefaultView.DimensionAdded -= DefaultView_DimensionAdded;
                Model.Table.Cloud.DefaultView.DimensionRemoved -= DefaultView_DimensionRemoved;
            }

            base.AttachModel(model, attachOwningThread);

            // Attaching null leaves the view model with no dimension handlers and no observer.
            if (model == null)
            {
                return;
            }

            model.Table.Cloud.DefaultView.DimensionAdded += DefaultView_DimensionAdded;
            model.Table.Cloud.DefaultView.DimensionRemoved += DefaultView_DimensionRemoved;

            _observer = new InstanceObserver<Column>(model);
            // Any change to the model's ConnectedColumns calls
            // HandleColumnConnectedColumnsChanged.
            _observer.RegisterHandler("ConnectedColumns", HandleColumnConnectedColumnsChanged);
        }

        private void DefaultView_DimensionRemoved(object sender, DimensionEventArgs e)
        {
            // The default view raises this for every column, so only a removal of this column's
            // own dimension is remembered.
            if (e.Dimension != null && e.Dimension.Column != null && e.Dimension.Column.Column == Model)
            {
                _prevDimension = e.Dimension;
            }
        }
        private void DefaultView_DimensionAdded(object sender, DimensionEventArgs e)
        {
            if (e.Dimension != null && e.Dimension.Column != null && e.Dimension.Column.Column == Model)
            {
                // When no dimension was removed before, or it had no measures, nothing is
                // restored.
                if (_prevDimension != null && _prevDimension.Measures != null)
                {
                    // Measures are matched by name. For example, if the old dimension had Sum
                    // visible and Count hidden, the new dimension's Sum is made visible. Count is
                    // left as it is, because this code only sets measures to visible and never
                    // hides one.
                    var prevChecked = _prevDimension.Measures.Where(m => m.Visible).Select(m => m.Name).ToList();
                    e.Dimension.Measures.Where(m => prevChecked.Any(pm => pm == m.Name)).ToList().ForEach(m => m.Visible = true);
                }
                _prevDimension = e.Dimension;
                // The dimension object is new, so anything bound to DefaultDimension is told to
                // read it again.
                RaisePropertyChanged("DefaultDimension");
            }
        }

        protected virtual void HandleColumnConnectedColumnsChanged(Column c)
        {
            // Edges, columns and merged columns are all computed from the model's connections, so
            // all three are raised together.
            RaisePropertiesChanged(new[] { "ConnectedEdges", "ConnectedColumns", "ConnectedMergedColumns" });
        }

        #endregion

        #region Remove Command

        private GenericCommand _removeCommand;
        public GenericCommand RemoveCommand
        {
            get
            {
                // The command is created once and the same instance is returned after that. It can
                // run only for a loaded custom column.
                return _removeCommand ??
                       (_removeCommand =
                        new GenericCommand(o =>
                                               {
                                                   // The confirmation dialog is shown only while the
                                                   // PromptCustomColumnRemoval setting is on.
                                                   if (AbacusSettings.Instance.PromptCustomColumnRemoval)
                                                   {
                                                       var dontShowAgain = new MessageCustomBoxArgs.DontShowMeAgainHandler(false);

                                                       var messageBoxArgs = new MessageCustomBoxArgs(Localized.Diagram.RemoveColumnConfirmationTitle,
                                                           string.Format(Localized.Diagram.RemoveColumnConfirmation, Model.Name),
                                                           ButtonsWrapper.DefaultButtons.YesNo,
                                                           dontShowAgain);

                                                       Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));

                                                       // If the chosen button is a cancel button, the
                                                       // command returns without removing the column or
                                                       // saving the setting.
                                                       if (messageBoxArgs.ResultButton.IsCancel)
                                                       {
                                                           return null;
                                                       }

                                                       // The "don't show again" choice is saved only after
                                                       // a confirmation that was not cancelled.
                                                       if (dontShowAgain.IsDontShow)
                                                       {
                                                           AbacusSettings.Instance.PromptCustomColumnRemoval = false;
                                                           AbacusSettings.Instance.Save();
                                                       }
                                                   }

                                                   // The column is removed from its table's Columns
                                                   // collection.
                                                   Model.Table.Columns.Remove(Model);

                                                   return null;
                                               },
                                                   o => IsLoaded && Model.IsCustom));
            }
        }

        #endregion

        #region SetIsEditing Command

        private PropertySetterCommand _setIsEditingCommand;
        public GenericCommand SetIsEditingCommand
        {
            get
            {
                // The field has the type PropertySetterCommand but is returned as GenericCommand.
                // The command sets this view model's IsEditing property.
                return _setIsEditingCommand ??
                       (_setIsEditingCommand =
                        new PropertySetterCommand(this, "IsEditing"));
            }
        }

        #endregion

        #region Copy Expression Command

        private GenericCommand _copyExpressionCommand;
        public GenericCommand CopyExpressionCommand
        {
            get
            {
                return _copyExpressionCommand ??
                       (_copyExpressionCommand =
                        new GenericCommand(
                            o =>
                                {
                                    // Copies the first transformation's expression to the
                                    // clipboard. The command can run only when the column is
                                    // custom and valid.
                                    Clipboard.SetText(Model.Transformations[0].Expression);
                                    return null;
                                },
                            o => IsLoaded && Model.IsCustom && Model.IsValid));
            }
        }

        #endregion

        #region Edit Expression Command

        private GenericCommand _editExpressionCommand;
        public GenericCommand EditExpressionCommand
        {
            get
            {
                return _editExpressionCommand ??
                       (_editExpressionCommand =
                        new GenericCommand(
                            o =>
                                {
                                    // Opens the SQL editor in expression mode on the column's
                                    // first transformation. The great-grandparent view model is
                                    // passed in as the cloud that can be used.
                                    Environment.EditSqlGeneratedTableCommand.Execute(new EditSqlGeneratedTableCommand.Args
                                                                                         {
                                                                                             AvailableCloud = ParentViewModel.ParentViewModel.ParentViewModel,
                                                                                             ColumnTransformation = Model.Transformations[0],
                                                                                             InitialMode = EditSqlGeneratedTableCommand.Args.Mode.Expression,
                                                                                             IsNameless = false
                                                                                         });
                                    return null;
                                },
                            o => IsLoaded && Model.IsCustom));
            }
        }

        #endregion

        #region Duplicate Command

        private GenericCommand _duplicateCommand;
        public GenericCommand DuplicateCommand
        {
            get
            {
                return _duplicateCommand ??
                       (_duplicateCommand = new GenericCommand(o =>
                        {
                            // Editing on this column is ended before the copy is created.
                            IsEditing = false;

                            // The parent's AddColumnCommand is given the source name and returns
                            // the new column, which is cast to Column.
                            var newColumn = (Column)ParentViewModel.AddColumnCommand.Execute(Model.Name);

                            newColumn.DataType = Model.DataType;

                            // Size, scale and precision are copied only where the new column's
                            // data type allows each one to be changed.
                            if (newColumn.CanModifyDataSize)
                            {
                                newColumn.DataSize = Model.DataSize;
                            }

                            if (newColumn.CanModifyNumericScale)
                            {
                                newColumn.NumericScale = Model.NumericScale;
                            }

                            if (newColumn.CanModifyNumericPrecision)
                            {
                                newColumn.NumericPrecision = Model.NumericPrecision;
                            }

                            // A custom column keeps its own expression. Any other column gets an
                            // expression that refers to the source by name in brackets, so a
                            // column named Price gives "[Price]".
                            if (Model.IsCustom)
                            {
                                newColumn.Transformations[0].Expression = Model.Transformations[0].Expression;                                
                            }
                            else
                            {
                                newColumn.Transformations[0].Expression = "[" + Model.Name + "]";
                            }

                            // The new column is returned as the command's result.
                            return newColumn;
                        },
                        DuplicateCommnand_CanExecute));
            }
        }
        protected virtual bool DuplicateCommnand_CanExecute(object o)
        {
            // Duplication is disabled for invalid columns and for tables whose transformation is a
            // TableSqlTransformation. The method is virtual, so subclasses can change this rule.
            return IsLoaded && Model.IsValid && !(Model.Table.Transformation is TableSqlTransformation);
        }

        #endregion
    }
}
