/*
 * Presents one Table model on the diagram. It tracks the table's build behavior as four flag
 * properties, its visibility in the default view, its column view models and its position and size
 * box, and it exposes lazily created commands for removing, duplicating, editing and viewing the
 * table. AttachModel must run before most members are used, because it builds the column
 * collection, caches the default-view entry, subscribes to transformation and BuildBehavior
 * changes and sets up the layout box. BuildBehavior changes come back through the instance
 * observer, which re-raises all four flags so bound controls stay consistent.
 */
using Localized = LanveRel.Abacus.UI.Resources.Localized;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Dravovex;
using Prism.Dravovex.ViewModels;
using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using QuickGraph;
using LanveRel.Abacus.UI.Diagram.ViewModels;
using Prism.Libraries.QuestionComposition;
using LanveRel.Abacus.UI.Resources;
using LanveRel.Abacus.UI.TableEditor.Commands;
using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class TableViewModel : Prism.Dravovex.ViewModels.ViewModelHierarchyItem<AbacusEnvironment, DiagramViewModel, Table>, IDiagramElementViewModel, ISearchableViewModel
	{
		/// <summary>
		/// Watches the model's BuildBehavior property; it is rebuilt on every AttachModel and stays
		/// null when the model is null.
		/// </summary>
		private InstanceObserver<Table> _tableObserver = null;
		/// <summary>
		/// Layout box holding Top, Left, Width and Height; unlike the other cached state, it is not
		/// cleared when a new model is attached.
		/// </summary>
		private vmLmnt _diagramHostViewModel = null;
		private ColumnViewModels _columns = null;
		/// <summary>
		/// The model's entry in the cloud's default view, looked up once per AttachModel; the
		/// lookup can yield null.
		/// </summary>
		private LanveRel.InformationSourceManager.Abacus.Model.ViewTable _viewTable = null;
		private bool _isSearchResult;
		private bool _isSearchLastItem;
		private bool _isInSearchFocus;
		public TableViewModel()
		{

		}

		public TableViewModel(AbacusEnvironment env, DiagramViewModel parent, Table model)
			: base(env, parent, model)
		{
		}

		/// <summary>
		/// Search highlighting state; each setter raises its change notification through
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

		public LanveRel.InformationSourceManager.Abacus.Model.ViewTable ViewTableModel
		{
			get
			{
				return _viewTable;
			}
		}

		public ColumnViewModels Columns
		{
			get
			{
				return _columns;
			}
		}

		/// <summary>
		/// The four flags below all read one BuildBehavior value, so at most one reads true.
		/// Writing false does not restore a previous value: IsAccumulative, IsTemporary and
		/// IsIgnored fall back to Sync, while IsSync falls back to Ignore. A false write still
		/// overwrites a flag that is not current, so IsTemporary = false on an Ignore table makes
		/// it Sync.
		/// </summary>
		public bool IsAccumulative
		{
			get
			{
				return Model.BuildBehavior == TableBuildBehavior.AccumulativeSync;
			}
			set
			{
				if (value) Model.BuildBehavior = TableBuildBehavior.AccumulativeSync;
				else Model.BuildBehavior = TableBuildBehavior.Sync;
			}
		}

		public bool IsTemporary
		{
			get
			{
				return Model.BuildBehavior == TableBuildBehavior.Temporary;
			}
			set
			{
				if (value) Model.BuildBehavior = TableBuildBehavior.Temporary;
				else Model.BuildBehavior = TableBuildBehavior.Sync;
			}
		}

		public bool IsIgnored
		{
			get
			{
				return Model.BuildBehavior == TableBuildBehavior.Ignore;
			}
			set
			{
				if (value) Model.BuildBehavior = TableBuildBehavior.Ignore;
				else Model.BuildBehavior = TableBuildBehavior.Sync;
			}
		}

		public bool IsSync
		{
			get
			{
				return Model.BuildBehavior == TableBuildBehavior.Sync;
			}
			set
			{
				if (value) Model.BuildBehavior = TableBuildBehavior.Sync;
				else Model.BuildBehavior = TableBuildBehavior.Ignore;
			}
		}

		/// <summary>
		/// Reads and writes visibility on this table's entry in the default view. With no entry it
		/// reads false, and a write is dropped without raising a notification.
		/// </summary>
		public bool IsVisibleInDefaultView
		{
			get
			{
				ViewTable viewTable = Model.Cloud.DefaultView.Tables[Model];
				return viewTable != null && viewTable.IsVisible;
			}
			set
			{
				ViewTable viewTable = Model.Cloud.DefaultView.Tables[Model];
				if (viewTable == null) return;
				viewTable.IsVisible = value;
				RaisePropertyChanged("IsVisibleInDefaultView");
			}
		}

		/// <summary>
		/// Serialized as an XML element; if a box is already set when AttachModel runs, that box is
		/// kept instead of a default one being created.
		/// </summary>
		[System.Xml.Serialization.XmlElement]
		public Prism.Dravovex.ViewModels.vmLmnt DiagramHostViewModel
		{
			get
			{
				return _diagramHostViewModel;
			}
			set
			{
				if (_diagramHostViewModel == value) return;
				_diagramHostViewModel = value;
				RaisePropertyChanged("DiagramHostViewModel");
			}
		}

		/// <summary>
		/// Columns is null until a model is attached, so propagation only reaches column view
		/// models that already exist.
		/// </summary>
		public override void AttachEnvironment(AbacusEnvironment env, bool attachOwningThread = true)
		{
			base.AttachEnvironment(env, attachOwningThread);

			if (_columns != null) _columns.ForEach(c => c.AttachEnvironment(env, attachOwningThread));
		}

		public override void AttachModel(Table model, bool attachOwningThread = true)
		{
			// Cached state is cleared first, so attaching a null model leaves Columns, the
			// observer and ViewTableModel all null.
			_columns = null;
			_tableObserver = null;
			_viewTable = null;

			// Unsubscribe from the previous model's transformation before base.AttachModel
			// replaces Model; after that the old reference is gone and its handler would keep
			// firing on this view model.
			if (Model != null && Model.Transformation != null) Model.Transformation.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(HandleTableTransformationChanged);

			base.AttachModel(model, attachOwningThread);

			if (model == null) return;
			if (model.Transformation != null) Model.Transformation.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(HandleTableTransformationChanged);

			// Column view models come from CreateColumnViewModel, which derived classes override
			// to change the column view model type.
			_columns = new ColumnViewModels(model.Columns, CreateColumnViewModel);
			_viewTable = model.Cloud.DefaultView.Tables[model];

			_tableObserver = new InstanceObserver<Table>(model);
			_tableObserver.RegisterHandler("BuildBehavior", HandleTableBuildBehaviorChanged);

			if (_diagramHostViewModel == null)
			{
				_diagramHostViewModel = new vmLmnt();

				// Legacy position data in AttachedDataOld is parsed with the serialization
				// culture, then cleared so that a later attach does not read it again.
				if (model.AttachedDataOld != null && model.AttachedDataOld.Attribute("X") != null)
				{
					_diagramHostViewModel.Top = Double.Parse(model.AttachedDataOld.Attribute("Y").Value, CommonConstants.Serialization_Culture);
					_diagramHostViewModel.Left = Double.Parse(model.AttachedDataOld.Attribute("X").Value, CommonConstants.Serialization_Culture);
					_diagramHostViewModel.Width = Double.Parse(model.AttachedDataOld.Attribute("Width").Value, CommonConstants.Serialization_Culture);
					_diagramHostViewModel.Height = Double.Parse(model.AttachedDataOld.Attribute("Height").Value, CommonConstants.Serialization_Culture);

					model.AttachedDataOld = null;
				}
				else
				{
					_diagramHostViewModel.Top = 100;
					_diagramHostViewModel.Left = 100;
					_diagramHostViewModel.Width = 220;
					// Height allows 23 per column on a 45 base, with a floor of two rows: 5
					// columns give 5*23+45 = 160, while 0 or 1 column give 2*23+45 = 91.
					_diagramHostViewModel.Height = Math.Max(2, model.Columns.Count) * 23 + 45;
				}
			}
			
			// Raised after the new collection and view entry exist, so bindings reread the fresh
			// objects.
			RaisePropertyChanged("Columns");
			RaisePropertyChanged("ViewTableModel");
		}

		/// <summary>
		/// Reuses a ColumnViewModel already stored in the column's Attachment, or makes a new one.
		/// Model and parent are attached without taking the owning thread; only the environment
		/// call passes true. Throws on a null column.
		/// </summary>
		protected virtual ColumnViewModel CreateColumnViewModel(LanveRel.InformationSourceManager.Abacus.Model.Column c)
		{
			PrismNullArgumentException.VerifyNotNull(c, "c");

			ColumnViewModel cvm = null;

			if (c.Attachment is ColumnViewModel) cvm = (ColumnViewModel)(object)c.Attachment;
			else cvm = new ColumnViewModel();

			cvm.AttachModel(c, false);
			cvm.AttachParent(this, false);
			cvm.AttachEnvironment(Environment, true);

			return cvm;
		}

		/// <summary>
		/// Runs on each transformation property change and schedules FitToContent after 1 ms. The
		/// key, built from this instance's hash code, ties the scheduled run to this view model.
		/// </summary>
		private void HandleTableTransformationChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Using TimerService in order to avoid thread context changing, to give less irritating UI.
			TimerService.Run(TimeSpan.FromMilliseconds(1), (o) =>
				{
					FitToContent.Execute();

						return false;
					}
				, this.GetHashCode() + ".HandleTableTransformationChanged");
		}

		/// <summary>
		/// Registered with the observer for BuildBehavior. All four flags are raised because one
		/// change can flip two of them; for example, Sync to Temporary turns IsSync off and
		/// IsTemporary on.
		/// </summary>
		protected virtual void HandleTableBuildBehaviorChanged(LanveRel.InformationSourceManager.Abacus.Model.Table t)
		{
			RaisePropertyChanged("IsAccumulative");
			RaisePropertyChanged("IsTemporary");
			RaisePropertyChanged("IsSync");
			RaisePropertyChanged("IsIgnored");
		}

		private GenericCommand _removeCommand;
		public GenericCommand RemoveCommand
		{
			get
			{
				// Each command is created on first access and cached, so all bindings share one
				// instance.
				if (_removeCommand == null)
					_removeCommand = new GenericCommand((o) =>
					{
						// When prompting is enabled, the user confirms first. Cancelling returns
						// without removing, and ticking don't-show-again turns prompting off and
						// saves the setting so later removals skip the dialog.
						if (AbacusSettings.Instance.PromptCloudElementsRemoval)
						{
							MessageCustomBoxArgs.DontShowMeAgainHandler dontShowAgainHandler = new MessageCustomBoxArgs.DontShowMeAgainHandler(false);
							MessageCustomBoxArgs questionBoxArgs = new MessageCustomBoxArgs(Localized.Diagram.RemoveTablesConfirmationTitle, string.Format(Localized.Diagram.RemoveTableConfirmation, Model.Name), ButtonsWrapper.DefaultButtons.YesNo, dontShowAgainHandler);

							Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(questionBoxArgs));
							if (questionBoxArgs.ResultButton.IsCancel) return null;
							
							if (dontShowAgainHandler.IsDontShow)
							{
								AbacusSettings.Instance.PromptCloudElementsRemoval = false;
								AbacusSettings.Instance.Save();
							}
						}
						

						// Removal goes through the cloud's table collection, not through this view
						// model.
						Model.Cloud.Tables.Remove(Model);
						
						return null;
					});

				return _removeCommand;
			}
		}

		private GenericCommand _duplicateCommand;
		public GenericCommand DuplicateCommand
		{
			get
			{
				if (_duplicateCommand == null)
					_duplicateCommand = new GenericCommand((o) =>
					{
						// After Duplicate, the copy's view model is looked up in the parent's
						// table collection and placed one box width plus 16 to the right on the
						// same row: at x 100 with Width 220, it lands at x 336.
						Table copy = Model.Duplicate();
						TableViewModel copyVM = ParentViewModel.Tables[copy];
						copyVM.DiagramHostViewModel.Location = Points.Add(DiagramHostViewModel.Location, new Point(DiagramHostViewModel.Width + 16, 0));
						return null;
					});

				return _duplicateCommand;
			}
		}
		
		private GenericCommand _addColumnCommand;
		public GenericCommand AddColumnCommand
		{
			get
			{
				if (_addColumnCommand == null)
					_addColumnCommand = new GenericCommand((o) =>
				{
					// A string command parameter overrides the localized default name, and any
					// other parameter is ignored. The created column is returned as the result.
					// The command is disabled until loaded and for tables built by a
					// TableSqlTransformation.
					var columnName = Localized.Diagram.CustomFieldBaseName;
					if (o is string)
						columnName = o as string;

					return Model.CreateCustomColumn(columnName);
				}, (o) =>
				{ return IsLoaded && !(Model.Transformation is LanveRel.InformationSourceManager.Abacus.Model.Transformations.TableSqlTransformation); } );

				return _addColumnCommand;
			}
		}

		private GenericCommand _openTableViewerCommand;
		public GenericCommand OpenTableViewerCommand
		{
			get
			{
				if (_openTableViewerCommand == null)
					_openTableViewerCommand = new GenericCommand((o) =>
					{
						// Opens the shared SQL table editor in Table mode for this named table. It
						// is disabled while the cloud view model two levels up is processing.
						var args = new EditSqlGeneratedTableCommand.Args();
						args.AvailableCloud = ParentViewModel.ParentViewModel;
						args.Table = Model;
						args.InitialMode = LanveRel.Abacus.UI.TableEditor.Commands.EditSqlGeneratedTableCommand.Args.Mode.Table;
						args.IsNameless = false;
						Environment.EditSqlGeneratedTableCommand.Execute(args);

						return null;
					}, (o) =>
					{
						return IsLoaded && !ParentViewModel.ParentViewModel.IsProcessing;
					});

				return _openTableViewerCommand;
			}
		}

		private GenericCommand _openTableSqlEditorCommand;
		public GenericCommand OpenTableSqlEditorCommand
		{
			get
			{
				if (_openTableSqlEditorCommand == null)
					_openTableSqlEditorCommand = new GenericCommand((o) =>
					{
						// Opens the same editor in CustomTable mode, offered only for tables built
						// by a TableSqlTransformation.
						var args = new EditSqlGeneratedTableCommand.Args();
						args.AvailableCloud = ParentViewModel.ParentViewModel;
						args.Table = Model;
						args.InitialMode = LanveRel.Abacus.UI.TableEditor.Commands.EditSqlGeneratedTableCommand.Args.Mode.CustomTable;
						Environment.EditSqlGeneratedTableCommand.Execute(args);

						return null;
					}, (o) =>
					{
						return IsLoaded && Model.Transformation is LanveRel.InformationSourceManager.Abacus.Model.Transformations.TableSqlTransformation;
					});

				return _openTableSqlEditorCommand;
			}
		}

		private GenericCommand _openSourceFileCommand;
		public GenericCommand OpenSourceFileCommand
		{
			get
			{
				if (_openSourceFileCommand == null)
				{
					_openSourceFileCommand = new GenericCommand((o) =>
					{
						// The path is captured before being handed to ThreadTools.Run, whose error
						// callback reports any exception in an OK-only dialog showing the path and
						// message. The command is enabled only for file-backed tables with a
						// non-empty path.
						string path = (Model.ConnectionProperties as FileConnectionProperties).Path;

						ThreadTools.Run("TableViewModel_OpenSourceFile",
							() =>
							{
								System.Diagnostics.Process.Start(path);
							},
							() =>
							{
							},
							ex =>
							{
								Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(new MessageCustomBoxArgs(Localized.Diagram.Table_OpenFile_ErrorTitle, string.Format(Localized.Diagram.Table_OpenFile_ErrorMessage, path, ex.Message), new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK}))));
							});

						return null;
					}, (o) =>
					{
						return (Model.ConnectionProperties is FileConnectionProperties && !string.IsNullOrEmpty((Model.ConnectionProperties as FileConnectionProperties).Path));
					});
				}

				return _openSourceFileCommand;
			}
		}

		private GenericCommand _showAllCommand;
		public GenericCommand ShowAllCommand
		{
			get
			{
				if (_showAllCommand == null)
					_showAllCommand = new GenericCommand((o) =>
					{
						// ToList yields a List so that List.ForEach can set IsVisible on every
						// column; both show-all and hide-all are disabled for derived tables.
						Model.Columns.ToList().ForEach(c =>
						{
							c.IsVisible = true;
						});

						return null;
					}, (o) =>
					{
						return IsLoaded && !Model.IsDerived;
					});

				return _showAllCommand;
			}
		}

		private GenericCommand _hideAllCommand;
		public GenericCommand HideAllCommand
		{
			get
			{
				if (_hideAllCommand == null)
					_hideAllCommand = new GenericCommand((o) =>
					{
						// Mirror of ShowAll that hides every column instead.
						Model.Columns.ToList().ForEach(c =>
						{
							c.IsVisible = false;
						});

						return null;
					}, (o) =>
					{
						return IsLoaded && !Model.IsDerived;
					});

				return _hideAllCommand;
			}
		}

		private GenericCommand _fitToContentCommand;
		public GenericCommand FitToContent
		{
			get
			{
				if (_fitToContentCommand == null)
					_fitToContentCommand = new GenericCommand((o) =>
					{
						return null;
					});

				return _fitToContentCommand;
			}
		}
    }
}
