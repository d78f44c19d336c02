namespace LanveRel.InformationSharing
{
	using Prism.Runtime.AES;
	using Prism.Runtime.AES.Commands;
	using Prism.Runtime.AES.Documents;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.Managers.EnvSettings;
	using Prism.Runtime.AES.Packages;
	using Prism.Runtime.Base;
	using Prism.Runtime.Common.Resources;
    

    using LanveRel.GridServices;
    
	using LanveRel.InformationSourceManager;
	using LanveRel.InformationSharing.Commands;
	using LanveRel.InformationSharing.Commands.Application;
	using LanveRel.InformationSharing.Commands.GlobalMessages;
	using LanveRel.InformationSharing.Commands.CanvasCommands;
	using LanveRel.InformationSharing.CanvasViews;
	using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
	using LanveRel.InformationSharing.CanvasViews.Sheet;
	using LanveRel.InformationSharing.Documents.Slicers;
	using LanveRel.InformationSharing.Views;
	using LanveRel.InformationSharing.Views.RenameView;
	using LanveRel.InformationSharing.Views.MetaDataView;
	using LanveRel.InformationSharing.Views.DatasourceReplacement;
	using LanveRel.InformationSharing.Views.IndicatorDataEditor;
	using LanveRel.InformationSharing.Views.ActionEditor;
	using LanveRel.InformationSharing.Views.Datasource;
	using LanveRel.InformationSharing.Views.SlicerView;
	using LanveRel.InformationSharing.Views.PageSettings;
	using LanveRel.InformationSharing.Views.WidgetDataEditor;
	using LanveRel.InformationSharing.Views.WidgetsView;
	using LanveRel.InformationSharing.Tools.PDF;
	using LanveRel.InformationSharing.Tools.ScheduledActions;
	using LanveRel.InformationSharing.Dialogs;
	using LanveRel.InformationSharing.Dialogs.QuestionComposition;
    using LanveRel.InformationSharing.ViewModels.DataFormatting;
using LanveRel.InformationSharing.DimensionColorMapper;

	// Prism Hosting environment
	using LanveRel.Visualization;
	using LanveRel.Visualization.Canvas.AES;
	using LanveRel.Visualization.Canvas.CanvasHeader;
    using LanveRel.InformationSharing.Tools.TemplateStyles;
    using LanveRel.InformationSharing.Documents;
/// <summary>
	/// The InformationSharing package holds all of this product application's functionality.
	/// </summary>
	[SupportedHostType(HostApplicationType.Office2007 |
										HostApplicationType.StandaloneApp |
										HostApplicationType.Unknown |
										HostApplicationType.Office2010 |
										HostApplicationType.Office2013) ]

	[NameAttribute("LanveRel.InformationSharing")]

	[PrimaryPackageAttribute()]

	// versions of this package
	[VersionAttribute("1.0.0")]

	//### DOCUMENTS DECLERATION
	[DocumentTypeAttribute(typeof(QuestionDocument))]
	[DocumentTypeAttribute(typeof(PrismDocument))]
	[DocumentTypeAttribute(typeof(PivotDocument))]
	// the grid documents the formula editor and the widget data editor attach to by name
	[DocumentTypeAttribute(typeof(GridDocument))]
	[DocumentTypeAttribute(typeof(QuestionHostDocument))]
	[DocumentTypeAttribute(typeof(SheetDocument))]
	[DocumentTypeAttribute(typeof(DateComboDocument))]
	[DocumentTypeAttribute(typeof(ChartDocument))]
	[DocumentTypeAttribute(typeof(ImageDocument))]
	[DocumentTypeAttribute(typeof(DateTimeDocument))]
	[DocumentTypeAttribute(typeof(IndicatorDocument))]
	[DocumentTypeAttribute(typeof(RectangleDocument))]
	[DocumentTypeAttribute(typeof(RTBElementDocument))]
	[DocumentTypeAttribute(typeof(TextButtonDocument))]
	[DocumentTypeAttribute(typeof(TextSearchDocument))]
	[DocumentTypeAttribute(typeof(MembersComboBoxDocument))]
	[DocumentTypeAttribute(typeof(SlicerDocument))]
	[DocumentTypeAttribute(typeof(ParameterDocument))]
	[DocumentTypeAttribute(typeof(FilterDocument))]
	[DocumentTypeAttribute(typeof(CriteriaDocument))]
	[DocumentTypeAttribute(typeof(CriteriaGroupDocument))]
	[ApplicationDocumentTypeAttribute(typeof(DimensionColorMapperDocument))]

	[DocumentTemplateTypeAttribute(typeof(PrismDocumentTemplate))]

	// FLOATING VIEW TYPES
	[FloatingViewTypeAttribute(typeof(DataHierarchyView))]
	[FloatingViewTypeAttribute(typeof(ActionEditorView))]
	[FloatingViewTypeAttribute(typeof(DatasourceReplacementView))]
    [FloatingViewTypeAttribute(typeof(UpdateDatasourceFromDiskView))]
    [FloatingViewTypeAttribute(typeof(StyleUpdateView))]
	[FloatingViewTypeAttribute(typeof(SlicerAESView))]
	[FloatingViewTypeAttribute(typeof(DefineDatasourceView))]
	[FloatingViewTypeAttribute(typeof(DateRangePreferences))]
	[FloatingViewTypeAttribute(typeof(DateTimeFormattingControl))]
	[FloatingViewTypeAttribute(typeof(IndicatorDataEditorView))]
	[FloatingViewTypeAttribute(typeof(WidgetDataEditorView))]
	[FloatingViewTypeAttribute(typeof(MarkupEditorView))]
	[FloatingViewTypeAttribute(typeof(RenameView))]
	[FloatingViewTypeAttribute(typeof(SchedulePickerView))]
	[FloatingViewTypeAttribute(typeof(DatasourceSyncView))]
	[FloatingViewTypeAttribute(typeof(OverloadingRelationshipView))]
	[FloatingViewTypeAttribute(typeof(PageSettingsView))]
	[FloatingViewTypeAttribute(typeof(ExportToPdfView))]

	[DeclareEnvSettingsAttribute(typeof(WidgetsViewSettings), PrismEnvironmentType.Application)]
	[DeclareEnvSettingsAttribute(typeof(DataViewSettings), PrismEnvironmentType.Application)]
	[DeclareEnvSettingsAttribute(typeof(ChartSettings), PrismEnvironmentType.Application)]
	[DeclareEnvSettingsAttribute(typeof(DLESettings), PrismEnvironmentType.Application)]
	[DeclareEnvSettingsAttribute(typeof(CanvasSettings), PrismEnvironmentType.Application)]
	
	// application commands
	[EnvironmentCommandAttribute(typeof(SetEnvironmentLockStateCommand))]
	
	// formula2 commands
	[EnvironmentCommandAttribute(typeof(NewFormula2Command))]
	[EnvironmentCommandAttribute(typeof(PreviewFormula2Command))]
	[EnvironmentCommandAttribute(typeof(ApplyFormulaEditCommand))]	
	[EnvironmentCommandAttribute(typeof(EditFormula2Command))]
	[EnvironmentCommandAttribute(typeof(UpdateFormulaWithUALExprssionCommand))]
	[EnvironmentCommandAttribute(typeof(PreviewUALExpressionCommand))]
	
	// data formatting editors commands
	[EnvironmentCommandAttribute(typeof(EditDataboundFormattingCommand))]
	
	// canvas envronment commands
	[EnvironmentCommandAttribute(typeof(UpdateSnap))]
	[EnvironmentCommandAttribute(typeof(DatasourceActivatedCommand))]
	
	// prism application messages
	[MessageTypeAttribute(typeof(ShowAboutPrismFormMessage))]
	[MessageTypeAttribute(typeof(ShowPrismErrorLogsMessage))]
	[MessageTypeAttribute(typeof(ExitPrismMessage))]

	[MessageTypeAttribute(typeof(PurchaseOnline))]
	[MessageTypeAttribute(typeof(RequestDemoMessage))]
	[MessageTypeAttribute(typeof(OpenSupportPageMessage))]

	// canvas header buttons
	[HeaderButtonAttribute(typeof(PreviousPageButton))]
	[HeaderButtonAttribute(typeof(NextPageButton))]
	[HeaderButtonAttribute(typeof(DrillUpButton))]
	[HeaderButtonAttribute(typeof(ManageDataFormattingButton))]
	[HeaderButtonAttribute(typeof(RefreshWidgetButton))]
	[HeaderButtonAttribute(typeof(ApplyScopeInputButton))]
	[HeaderButtonAttribute(typeof(SelectionOrientationButton))]
	[HeaderButtonAttribute(typeof(ClearSelectionButton))]
	[MessageTypeAttribute(typeof(JumpTo))]
	[MessageTypeAttribute(typeof(BeginUpdate))]
	[MessageTypeAttribute(typeof(EndUpdate))]
	public class InformationSharingPackage : Prism.Runtime.AES.Packages.Package
	{
		/// <summary>
		/// Construct a new package.
		/// </summary>
		public InformationSharingPackage()
		{
		}
	}
}
