/*
 * Acts as the view model behind a sheet's scope list. It wraps the sheet document's scope
 * container, mirrors its values as ScopeContainerViewItem objects, and exposes lazily created
 * commands for the list. The constructor subscribes to the container's property events, and each
 * change of its Values rebuilds the item list on the environment's thread and raises change
 * notifications. Bulk commands run the per-item commands with refresh and prompting off, gather
 * the datasource ids involved, and refresh the affected widgets once at the end. Other commands
 * copy sets to another sheet, or copy a named sheet-visual property to the other sheets or to a
 * global default through reflection.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Prism.Applications.Desktop.Common.AppWindow.MainView;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Tools;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Dravovex;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Applications.Desktop.Common.AppWindow {
	/// <summary> This class is the view model class behind the Scope Control List on the Sheet 
	/// </summary>
	public class ScopeContainerViewModel : BindableObject {
		/// <summary>
		/// SyncItems replaces this list wholesale rather than editing it in place.
		/// </summary>
		private List<ScopeContainerViewItem> _items;

		private GenericCommand _removeAllCommand;
		private GenericCommand _clearSelectionCommand;
		private GenericCommand _switchToCommand;
		private GenericCommand _showDimensions;
		private GenericCommand _setAllSheets;
		private GenericCommand _setDefault;

		public ScopeContainerViewModel(SheetDocumentWinformsVisual vmsheet)
			: base(ThreadContextType.Full) {
			PrismNullArgumentException.VerifyNotNull(vmsheet, "vmsheet");

			// The environment, host sheet and scope container all come from the visual's document;
			// the cast requires that document to be a SheetDocument.
			Environment = vmsheet.Document.GetEnvironment();
			ScopeHost = (SheetDocument)vmsheet.Document;
			Scope = ScopeHost.ScopeContainer;
			SheetViewModel = vmsheet;

			// Subscribing before the first sync lets later Values changes reach SyncItems.
			Scope.PropertyChanging += HandleScopePropertyChanging;
			Scope.PropertyChanged += HandleScopePropertyChanged;

			SyncItems();
		}

		public SheetDocumentWinformsVisual SheetViewModel { get; private set; }

		public PrismDocument PrismDocument {
			get {
				return ScopeHost.Parent;
			}
		}

		/// <summary>
		/// Both this flag and IsSettingsChangable depend only on whether the environment is
		/// read-only.
		/// </summary>
		public bool IsRemoveSupported {
			get {
				return !Environment.ReadOnly;
			}
		}

		public bool IsSettingsChangable {
			get {
				return !Environment.ReadOnly;
			}
		}

		public IEnumerable<ScopeContainerViewItem> Items {
			get {
				return _items;
			}
		}

		public bool IsSheetScopeShared {
			get {
				return PrismDocument.Settings.IsSheetScopeShared;
			}
			set {
				// An unchanged value returns early, so no notification is raised.
				if(value == IsSheetScopeShared)
					return;

				PrismDocument.Settings.IsSheetScopeShared = value;

				RaisePropertyChanged("IsSheetScopeShared");
			}
		}

		/// <summary>
		/// True when the page root holds at least one SheetDocument other than this one;
		/// FirstOrDefault stops at the first match. SetAllSheets walks PrismDocument.Children
		/// instead of the root.
		/// </summary>
		public bool HasAvailableSwitchToSheets {
			get {
				var sheetWithScopes = ((PageDocument)ScopeHost).Root.Children.OfType<SheetDocument>().
					Where(sdoc => sdoc != ScopeHost);

				return sheetWithScopes.FirstOrDefault() != null;
			}
		}

		public IEnumerable<SheetDocument> AvailableSwitchToSheets {
			get {
				var sheetWithScopes = ((PageDocument)ScopeHost).Root.Children.OfType<SheetDocument>().
					Where(sdoc => sdoc != ScopeHost);

				// Each read builds a new list snapshot.
				return sheetWithScopes.ToList();
			}
		}

		public bool HasItems {
			get {
				return _items.Count > 0;
			}
		}

		public ScopeContainer Scope { get; private set; }

		public SheetDocument ScopeHost { get; private set; }

		public Environment Environment { get; private set; }

		/// <summary>
		/// When called off the environment's thread, this re-invokes itself there and returns. It
		/// then builds one item per scope value and raises change notifications.
		/// InvalidateRequerySuggested makes WPF re-check CanExecute, so commands gated on the item
		/// count update.
		/// </summary>
		private void SyncItems() {
			if(Environment.InvokeRequired) {
				Environment.Invoke(new NullHandler(SyncItems));
				return;
			}

			_items = new List<ScopeContainerViewItem>();
			_items.AddRange(Scope.Values.Select(ivalue => new ScopeContainerViewItem(this, ivalue)));

			RaisePropertyChanged("Items");
			RaisePropertyChanged("HasItems");
			RaisePropertyChanged("CanSwitchTo");

			CommandManager.InvalidateRequerySuggested();
		}

		/// <summary>
		/// Puts the set into the scope under its owner with overwrite behaviour. Widgets bound to
		/// the set's data source are refreshed only when Update reports a change.
		/// </summary>
		public void AddItem(Set set) {
			PrismNullArgumentException.VerifyNotNull(set, "set");

			var result = Scope.Update(set.Owner, new IntelliValue(Environment, IntelliValueType.Set, set, set.Owner), JoinBehavior.Overwrite, true);

			if(result) {
				RefreshCommand.ExecuteUpdateStateOnly(ScopeHost, Scope.GetAffectedWidgets(set.ParentDataSource.Tag));
			}
		}

		public static readonly Operation SwitchToOperation = Operations.Register("switchTo", typeof(ScopeContainerViewModel));

		#region ScopeContainer property changed handling

		private void HandleScopePropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e) {
		}

		private void HandleScopePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			switch(e.PropertyName) {
				case "Values":
					SyncItems();
					break;
			}
		}

		#endregion

		#region RemoveAllCommand

		/// <summary> Gets the command that will remove all scope members from the scope 
		/// </summary>
		/// <value>The <see cref="GenericCommand"/>.</value>
		public GenericCommand RemoveAllCommand {
			get {
				if(_removeAllCommand == null) {
					_removeAllCommand = new GenericCommand(Command_RemoveAll_ExecutionBody, Command_RemoveAll_BeforeExecution);
				}
				return _removeAllCommand;
			}
		}

		/// <summary>
		/// Each item removes itself without prompting or refreshing. The dictionary collects the
		/// distinct datasource ids, with duplicates collapsing to one key, so a single refresh
		/// afterwards covers every affected widget.
		/// </summary>
		private object Command_RemoveAll_ExecutionBody(object param) {
			var args = new ScopeContainerViewItem.RemoveCommandArgs();
			args.Refresh = false;
			args.Prompt = false;

			var widgets = new Dictionary<string, bool>();
			foreach(var item in _items.ToArray()) {
				widgets[item.DatasourceId] = true;
				item.RemoveCommand.Execute(args);
			}

			RefreshCommand.ExecuteUpdateStateOnly(ScopeHost, Scope.GetAffectedWidgets(widgets));

			return true;
		}

		/// <summary>
		/// The command is disabled in a read-only environment and when there are no items.
		/// </summary>
		private bool Command_RemoveAll_BeforeExecution(object param) {
			if(ScopeHost.GetEnvironment().ReadOnly)
				return false;

			//no items are there to delete so there is no point to execute this command
			if(_items.Count == 0)
				return false;

			return true;
		}

		#endregion

		#region ClearSelectionCommand

		/// <summary> Gets the command that will reset the selection of all scope members 
		/// </summary>
		/// <value>The <see cref="GenericCommand"/>.</value>
		public GenericCommand ClearSelectionCommand {
			get {
				if(_clearSelectionCommand == null) {
					_clearSelectionCommand = new GenericCommand(Command_ClearSelection_ExecutionBody, Command_ClearSelection_BeforeExecution);
				}
				return _clearSelectionCommand;
			}
		}

		/// <summary>
		/// This uses the same batching as RemoveAll but runs each item's SelectAllCommand. Unlike
		/// RemoveAll, it is not blocked in read-only mode, and it returns null.
		/// </summary>
		private object Command_ClearSelection_ExecutionBody(object param) {
			var args = new ScopeContainerViewItem.SelectAllArgs();
			args.Refresh = false;
			args.Prompt = false;

			var widgets = new Dictionary<string, bool>();
			foreach(var item in _items.ToArray()) {
				widgets[item.DatasourceId] = true;
				item.SelectAllCommand.Execute(args);
			}

			RefreshCommand.ExecuteUpdateStateOnly(ScopeHost, Scope.GetAffectedWidgets(widgets));

			return null;
		}

		private bool Command_ClearSelection_BeforeExecution(object param) {
			//no items are there to clear so there is no point to execute this command
			if(_items.Count == 0)
				return false;

			return true;
		}

		#endregion

		#region SwitchToCommand

		public GenericCommand SwitchToCommand {
			get {
				if(_switchToCommand == null) {
					_switchToCommand = new GenericCommand(Command_SwitchTo_ExecutionBody, Command_SwitchTo_BeforeExecution);
				}
				return _switchToCommand;
			}
		}

		/// <summary>
		/// Parameters that are not SheetDocuments do nothing. The target's visual elements are
		/// built first if it has children but none exist yet. Next, the missing sets are copied
		/// with overwrite and the target is put in context. Widgets refresh only when sets were
		/// copied and AddSets reports success.
		/// </summary>
		private object Command_SwitchTo_ExecutionBody(object param) {
			var sdoc = param as SheetDocument;
			if(sdoc == null)
				return null;

			SwitchToOperation.Run(this, delegate() {
				if(!((PageDocument)sdoc).Visual.HasElements && sdoc.Children.Count > 0)
					((PageDocument)sdoc).Visual.CreateElements();

				//only transfer the sets that are not yet part of the target scope
				var sets = Scope.Sets.Where(sourceSet => sdoc.ScopeContainer.Sets.Where(existingSet => existingSet.IsEqual(sourceSet)).Select(existingSet =>  sourceSet).Count() == 0).ToArray();

				var result = sdoc.ScopeContainer.AddSets(sets, JoinBehavior.Overwrite, true);

				SetChildrenInContextCommand.Execute(sdoc);

				if(result && sets.Length > 0) {
					// Affected widgets are computed from all of this scope's sets, not only the
					// copied ones.
					RefreshCommand.ExecuteUpdateStateOnly(sdoc, sdoc.ScopeContainer.GetAffectedWidgets(Scope.Sets));
				}
			});
			return null;
		}

		private bool Command_SwitchTo_BeforeExecution(object param) {
			return (param is SheetDocument);
		}


		#endregion

		#region ShowDimensionsCommand

		public GenericCommand ShowDimensionsCommand {
			get {
				if(_showDimensions == null) {
					_showDimensions = new GenericCommand(Command_ShowDimensions_ExecutionBody);
				}
				return _showDimensions;
			}
		}

		/// <summary>
		/// This only flips the sheet visual's flag; showing the items is left to that visual.
		/// </summary>
		private object Command_ShowDimensions_ExecutionBody(object param) {
			SheetViewModel.IsShowingAllDimensionItems = true;
			return null;
		}

		#endregion

		#region SetAllSheetsCommand

		public GenericCommand SetAllSheetsCommand {
			get {
				if(_setAllSheets == null) {
					_setAllSheets = new GenericCommand(Command_SetAllSheets_ExecutionBody);
				}
				return _setAllSheets;
			}
		}

		/// <summary>
		/// The parameter names a public property of SheetDocumentWinformsVisual, and this sheet's
		/// value is copied onto the visual of every other sheet under PrismDocument. An unknown
		/// name does nothing, and a non-string parameter fails the cast.
		/// </summary>
		private object Command_SetAllSheets_ExecutionBody(object param) {
			var propName = (string)param;
			var prop = typeof(SheetDocumentWinformsVisual).GetProperty(propName);

			if(prop == null)
				return null;

			var value = prop.GetValue(SheetViewModel, null);

			// Each other sheet's Visual must be a SheetDocumentWinformsVisual, or the cast throws
			// during the loop.
			var sheets = PrismDocument.Children.OfType<SheetDocument>().Where(sdoc => sdoc != ScopeHost).Select(sdoc => (SheetDocumentWinformsVisual)((PageDocument)sdoc).Visual);

			foreach(var sheet in sheets) {
				prop.SetValue(sheet, value, null);
			}

			return null;
		}

		#endregion

		#region SetDefaultCommand

		public GenericCommand SetDefaultCommand {
			get {
				if(_setDefault == null) {
					_setDefault = new GenericCommand(Command_SetDefault_ExecutionBody);
				}
				return _setDefault;
			}
		}

		/// <summary>
		/// Copies this sheet's value of the named property into the global setting named "Default_"
		/// plus that name, so property X is stored in Default_X. If either property does not exist,
		/// nothing is changed.
		/// </summary>
		private object Command_SetDefault_ExecutionBody(object param) {
			var propName = (string)param;
			var prop = typeof(SheetDocumentWinformsVisual).GetProperty(propName);

			if(prop == null)
				return null;

			var value = prop.GetValue(SheetViewModel, null);

			var defPropName = "Default_" + propName;
			var propTarget = typeof(Settings__GlobalScope).GetProperty(defPropName);

			if(propTarget == null)
				return null;

			propTarget.SetValue(Settings__GlobalScope.Instance, value, null);

			return null;
		}

		#endregion
	}
}
